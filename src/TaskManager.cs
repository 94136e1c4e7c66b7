using System.Collections;
using UnityEngine;

/// <summary>
/// Runs the coroutines behind Task (Task.cs) on one MonoBehaviour, made on first use. The object
/// belongs to the scene, so its coroutines end with the scene.
/// </summary>
public class TaskManager : MonoBehaviour {
	/// <summary>
	/// One coroutine that can be paused, resumed and stopped. Finished is raised once when it ends,
	/// with manual true when Stop ended it and false when it ran out.
	/// </summary>
	public class TaskState {
		public delegate void FinishedHandler(bool manual);
		public event FinishedHandler Finished;

		private IEnumerator coroutine;
		private bool running;
		private bool paused;
		private bool stopped;

		public TaskState(IEnumerator _coroutine) {
			coroutine = _coroutine;
		}

		public bool Running {
			get { return running; }
		}

		public bool Paused {
			get { return paused; }
		}

		public void Pause() {
			paused = true;
		}

		public void Unpause() {
			paused = false;
		}

		/// <summary>
		/// As with StartCoroutine, the first step runs at once.
		/// </summary>
		public void Start() {
			running = true;
			runner.StartCoroutine(CallWrapper());
		}

		/// <summary>
		/// Takes effect at the coroutine's next yield.
		/// </summary>
		public void Stop() {
			stopped = true;
			running = false;
		}

		private IEnumerator CallWrapper() {
			while (running) {
				if (paused) {
					yield return null;
				} else if (coroutine != null && coroutine.MoveNext()) {
					yield return coroutine.Current;
				} else {
					running = false;
				}
			}

			FinishedHandler handler = Finished;
			if (handler != null) {
				handler(stopped);
			}
		}
	}

	private static TaskManager singleton;

	private static TaskManager runner {
		get {
			if (singleton == null) {
				singleton = new GameObject("TaskManager").AddComponent<TaskManager>();
			}
			return singleton;
		}
	}

	public static TaskState CreateTask(IEnumerator _coroutine) {
		return new TaskState(_coroutine);
	}
}
