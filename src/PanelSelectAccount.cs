/*
 * Lists accounts as selectable items in a grid and reports the one picked. Init adds the current
 * account first, marked as current, then the accounts that are not new, then the new ones, each
 * group in reverse list order. It also removes the accounts that are not new from the list passed
 * in. Picking an item destroys the panel at once and then calls the callback with that account.
 */
using UnityEngine;

public class PanelSelectAccount : BasePanel {
	
	public UIGrid widGrid;
	
	private System.Action<DAccount> onSelect;

	///////////////////////////////////////////////////////////////////////////////////////////////
	/// UnityOverride
	///////////////////////////////////////////////////////////////////////////////////////////////
	
	protected override void InitPanel()
	{
		autoStartTween = false;
		
		base.InitPanel();
	}

	///////////////////////////////////////////////////////////////////////////////////////////////
	/// Public
	///////////////////////////////////////////////////////////////////////////////////////////////	

	public void Init (DAccount _current, System.Collections.Generic.List<DAccount> _accounts, System.Action<DAccount> _onSelect)
	{
		onSelect = _onSelect;
		
		if (_current != null)
		{
			CreateItem(_current, true);
		}

		// Example: accounts [A (new), B, C] with current B give items B, C, A, and the caller's
		// list becomes [A, B].
		for (int i = _accounts.Count - 1; i > -1; --i)
		{	
			if (_accounts[i] == _current)
				continue;
				
			if (_accounts[i].isNew)
				continue;
		
			CreateItem(_accounts[i], false);
			
			_accounts.RemoveAt(i);
		}

		// Only the skipped accounts remain here: new ones and the current one.
		for (int i = _accounts.Count - 1; i > -1; --i)
		{
			if (_accounts[i] == _current)
				continue;
				
			CreateItem(_accounts[i], false);
		}

		StartTweenDelay(() =>
		{

		});
	}

	private void CreateItem(DAccount _account, bool _isCurrent)
	{
		GameObject go = NGUITools.AddChild(widGrid.gameObject, Resources.Load<GameObject>("Scene/PanelItems/ItemAccount"));
		
		ItemAccount item = go.GetComponent<ItemAccount>();
		item.Init(_account, _isCurrent);
		
		// Each lambda captures the account passed to this call, so every item selects its own
		// account.
		EventDelegate.Set(item.btnSelect.onClick, () => OnSelect(_account));
	}

	private void OnSelect(DAccount _account) 
	{
		// The panel is destroyed before the callback runs.
		DestroyWithoutTween();
		
		onSelect(_account);
	}
}
