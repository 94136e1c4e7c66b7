/*
 * Shows a friend's icon over a stage block and opens that friend's info popup on click. Each frame
 * it projects the target from the map camera to the screen, then into the UI camera's world, and
 * moves only when the screen point has changed. Press and drag on the button are forwarded to the
 * drag panel.
 */
using UnityEngine;

/// <summary>
/// 스테이지맵 상의 친구 정보 표시
/// </summary>
/// 역할
/// - 스테이지맵 상의 친구 정보(알파, 썸네일, 이름 레벨 점수 표시)
/// 
/// 요구사항
/// - PanelMapStage에서 Btn_sight_all를 누르면 화살표 아이콘이 UI하단 목록에서 맵 위치에 표시된다.
public class StageMapFriendInfo : MonoBehaviour
{
    // field: private

    [SerializeField]
    private UIButton btn;
    private Transform target;
    private Camera targetCam;
    private DUser friendInfo;
    private ProfilePictureSetter pictureSetter;

    /// <summary>
    /// Starts with z 1000000, which no projected point has once its z is zeroed, so the first
    /// Update always positions the icon.
    /// </summary>
    private Vector3 targetScreenPos = new Vector3(0, 0, 1000000);

	public void Init(Transform _parent, DUser _friendInfo, Transform _target, Camera _targetCam)
	{
        friendInfo = _friendInfo;
		target = _target;
		targetCam = _targetCam;
		if (null != _parent)
		{
			this.transform.parent = _parent;
			this.transform.localScale = Vector3.one;
			this.transform.localPosition = Vector3.zero;
		}

		// pictureSetter is fetched in Awake, so Init must run after Awake.
		pictureSetter.Set(_friendInfo);
	}

    // Use this for initialization
    void Awake()
    {
        CheckField();
        EventDelegate.Set(btn.onClick, OnClick_Btn);

        // Forwarding press and drag lets the map still be dragged when the drag starts on the
        // icon.
        GameObject uiDragPanel = GameObject.Find("UI Root/DragPanel");
        var forwarder = btn.gameObject.AddComponent<UIForwardEvents>();
        forwarder.target = uiDragPanel;
        forwarder.onPress = true;
        forwarder.onDrag = true;

        pictureSetter = GetComponent<ProfilePictureSetter>();
    }

    void Update()
    {
        if (null == target)
        {
            return;
        }
        
        Vector3 screenPos = targetCam.WorldToScreenPoint(target.position);
        screenPos.z = 0;
        if (targetScreenPos == screenPos)
        {
            return;
        }
        targetScreenPos = screenPos;
        
        Vector3 worldPos = UICamera.mainCamera.ScreenToWorldPoint(screenPos);
        worldPos.z = 0;
        this.transform.position = worldPos;
    }

    private void CheckField()
    {
        if (null == btn)
        {
            Debug.LogError("btn is null");
        }
    }
    
    private void OnClick_Btn()
    {
        PanelFriendInfo popup = PopupControl.OpenPopup(TYPE_POPUP.friendInfo) as PanelFriendInfo;
        popup.Init(friendInfo);
    }
}
