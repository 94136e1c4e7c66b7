/*
 * Asks for storage permission before a photo share. An existing grant completes true at once. If
 * the user was never asked, or the platform says a rationale should be shown, a confirm popup
 * explains the request first and the request starts when the popup closes; otherwise the request
 * starts directly.
 */
using System;
using UnityEngine;

public sealed class PermissionServiceHelper
{
	public PermissionServiceHelper()
	{
	}

	public static void RequestPermissionForPhotoShare(GameObject owner, Action<bool> onComplete)
	{
		if (PermissionService.impl.HavePermission(PermissionService.PermissionType.Storage) == true)
		{
			onComplete(true);
		}
		else if (UserStorage.User.didStoragePermissionRequest == false || PermissionService.impl.ShouldShowPermissionRationale(PermissionService.PermissionType.Storage) == true)	// 한 번이라도 권한 요청을 해봤는가? or 최근에 권한 요청에 거부를 했는가?
		{
			var popup = (PopupControl.OpenPopup(TYPE_POPUP.normalConfirm) as PanelNormalConfirm);
			popup.OnClosePanel = () =>
			{
				PermissionService.impl.RequestPermission(PermissionService.PermissionType.Storage, onComplete);
			};
			popup.Init(Localization2.Get("@AD_0227"), Localization2.Get("@AD_0228"));
		}
		else
		{
			PermissionService.impl.RequestPermission(PermissionService.PermissionType.Storage, onComplete);
		}
	}
}
