/*
 * Typed publish–subscribe events. Listeners are stored as delegates in lists keyed by the event
 * type's int value. DispatchEvent marks the event as in use, calls every listener registered for
 * its type in order, and then clears the event. EventDispatcherComponent wraps one dispatcher in a
 * MonoBehaviour that creates it in Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventBase
{
	public bool isUsing = false;
	/// <summary>
	/// -1 marks an event with no type; Clear restores it after each dispatch.
	/// </summary>
	public int type = -1;

	public virtual void Clear()
	{
		type = -1;
		isUsing = false;
	}
}

public class EventDispatcher
{
	public delegate void Listener<T>( T _event );

	/// <summary>
	/// A key exists only while its list holds at least one listener, which HasEventListener relies
	/// on.
	/// </summary>
	private Dictionary<int, List<System.Delegate>> listeners = new Dictionary<int, List<System.Delegate>>();

	public void Dispose()
	{
		listeners.Clear();
	}

	public void AddEventListener<T>( SolvonorEventType _type, Listener<T> _listener ) where T : EventBase
	{
		AddEventListener_Internal( (int)_type, _listener );
	}

	private void AddEventListener_Internal( int _type, System.Delegate _listener )
	{
		if ( !listeners.ContainsKey( _type ) )
		{
			listeners.Add( _type, new List<System.Delegate>() );
		}

		// Registering an equal delegate again is ignored, so a listener runs once per dispatch.
		if ( !listeners[_type].Contains( _listener ) )
		{
			listeners[_type].Add( _listener );	
		}
	}

	public void RemoveEventListener<T>( SolvonorEventType _type, Listener<T> _listener ) where T : EventBase
	{
		RemoveEventListener_Internal( (int)_type, _listener );
	}

	private void RemoveEventListener_Internal( int _type, System.Delegate _listener )
	{
		if ( !listeners.ContainsKey( _type ) )
		{
			return;
		}

		if ( listeners[_type].Contains( _listener ) )
		{
			listeners[_type].Remove( _listener );
		}

		if ( listeners[_type].Count == 0 )
		{
			listeners.Remove( _type );
		}
	}

	public void RemoveAllListeners( SolvonorEventType _type )
	{
		int type = (int)_type;

		if ( !listeners.ContainsKey( type ) )
		{
			return;
		}

		listeners[type].Clear();
		listeners.Remove( type );
	}

	public bool HasEventListener( SolvonorEventType _type )
	{
		return listeners.ContainsKey( (int)_type );
	}

	public void DispatchEvent<T>( T _e ) where T : EventBase
	{
		ExecuteListeners( _e );
	}
	
	protected void ExecuteListeners<T>( T _e ) where T :EventBase
	{
		_e.isUsing = true;
		
		if ( listeners.ContainsKey( _e.type ) )
		{
			List<System.Delegate> list = listeners[_e.type];

			if ( !list.IsNullOrEmpty() )
			{
				// The count is read again on each pass, so a listener added during dispatch also
				// runs in the same dispatch.
				for ( int i = 0; i < list.Count; ++i )
				{
					// The cast needs the T the listener was registered with to match the
					// dispatched event's static type; otherwise it yields null and the call
					// throws.
					Listener<T> listener = list[i] as Listener<T>;
					listener( _e );
				}
			}
		}

		// Runs after all listeners, so the event object no longer carries its type once dispatch
		// returns.
		_e.Clear();
	}
}

public class EventDispatcherComponent : MonoBehaviour
{
	protected EventDispatcher dispatcher;

	private void Awake()
	{
		// The dispatcher exists only after Awake; the wrappers below assume it has run.
		if ( dispatcher == null )
		{
			dispatcher = new EventDispatcher();
		}
	}

	public void AddEventListener<T>( SolvonorEventType _type, EventDispatcher.Listener<T> _listener ) where T : EventBase
	{
		dispatcher.AddEventListener( _type, _listener );
	}

	public void RemoveEventListener<T>( SolvonorEventType _type, EventDispatcher.Listener<T> _listener ) where T : EventBase
	{
		dispatcher.RemoveEventListener( _type, _listener );
	}

	public void RemoveAllListeners( SolvonorEventType _type )
	{
		dispatcher.RemoveAllListeners( _type );
	}

	public bool HasEventListener( SolvonorEventType _type )
	{
		return dispatcher.HasEventListener( _type );
	}
}
