/*
 * Shows a user's profile picture, applying a cached image at once or a fallback until a polling
 * coroutine requests the remote one. Set clears pending requests when the picture is cached.
 * Otherwise it shows the user's car image, or a default picture when there is no car, and queues
 * the URL. Once a second the coroutine applies only the newest queued URL and empties the queue,
 * so of several Set calls within one interval only the last is applied.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ProfilePictureSetter : MonoBehaviour {

	[SerializeField]
	private UITexture picture;
	[SerializeField]
	private UITexture defaultPicture;

	private bool init;
	private Coroutine requestChecker;
	private readonly int REQUEST_DELAY = 1;

	private List<string> imgUrlQueue = new List<string>();

	public void Set(DUser _pictureInfo) {
		if(RequestUtil.IsCached(_pictureInfo.faceRemoteUrl)) {
			ClearRequestQueue();
			SetPicture(_pictureInfo.faceRemoteUrl);
		} else {
			ShowDefaultPicture(_pictureInfo);
			imgUrlQueue.Add(_pictureInfo.faceRemoteUrl);
        }
	}

	private void Awake() {
		init = true;
        StartCheckRequest();
	}

	private void OnEnable() {
		if(init) {
			// Deactivating stops the coroutine, so once Awake has run each enable restarts the
			// once-a-second check.
			StopCoroutine(requestChecker);
            StartCheckRequest();
		}
	}

	private void ClearRequestQueue() {
		imgUrlQueue.Clear();
	}

	private void ShowDefaultPicture(DUser _info) {
		// A positive carMid loads that car's profile image into picture; otherwise only
		// defaultPicture shows.
		if(_info.carMid > 0){
			ResourceAssetService.SetTexture(picture, PrefabUtil.GetCarDefaultProfileImg(_info.carMid), "image/car");
			NGUITools.SetActive(picture.gameObject, true);
			NGUITools.SetActive(defaultPicture.gameObject, false);
		} else {
			NGUITools.SetActive(picture.gameObject, false);
			NGUITools.SetActive(defaultPicture.gameObject, true);
		}
	}

	private void SetPicture(string _imgUrl) {
		bool _isSuccess = RequestUtil.Profile(_imgUrl, picture);
		// On failure visibility is left as it was, so the fallback stays on screen.
		if(_isSuccess) {
			defaultPicture.gameObject.SetActive(!_isSuccess);
			picture.gameObject.SetActive(_isSuccess);
		}
	}

	private void StartCheckRequest() {
		requestChecker = StartCoroutine(CheckRequest());
	}

	private IEnumerator CheckRequest() {
		while(true) {
			if(0 < imgUrlQueue.Count) {
				string _imgUrl = imgUrlQueue[imgUrlQueue.Count-1];
				SetPicture(_imgUrl);
				ClearRequestQueue();
			}

			yield return new WaitForSeconds(REQUEST_DELAY);
		}
	}
}
