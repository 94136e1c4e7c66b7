/*
 * After the panel's lazy start, waits two seconds and then switches to the title scene without any
 * user input.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class PanelUnregistDone : BasePanel
{
	public override void LazyStart()
	{
		base.LazyStart();

        ProcAutoClose();
	}

	public void ProcAutoClose()
	{
		StartCoroutine(ProcAutoClose_Internal());
	}

	IEnumerator ProcAutoClose_Internal()
	{
		yield return new WaitForSeconds(2.0f);

		SceneChanger.ChangeToTitle();
	}
}
