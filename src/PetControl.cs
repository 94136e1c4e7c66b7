/*
 * Makes a pet trail a car. Init caches the car's body and tail, subscribes to quality changes,
 * places the pet with Reset, adds a shadow projector and, for ghosts, visibility callbacks. Update
 * does nothing until Init sets isReady. After that, each frame scales the run animation by car
 * speed and eases the pet toward a point behind the car body. When height calculation is allowed,
 * it raycasts to the floor to settle the height and turns the pet to face the car, tilted to the
 * ground; invisible ghost pets skip this step but still move.
 */
using UnityEngine;

public class PetControl : MonoBehaviour {
    public float heightOffset;              // 위치 오프셋
	public float bodyAnimationSpeed = 1.0f;	// 뛰는 애니메이션 속도
    [System.NonSerialized]
	public Transform compTransform;         // 컨포넌트 캐쉬

    private float moveSpeed = 4;            // 이동 속도
    private float rotateSpeed = 0.16f;      // 로테이트 속도
    private Vector3 nextPos = Vector3.zero;
	private WELVANIXAnimation anim;              // 애니메이션
	private Quaternion groundRotation = Quaternion.identity;
    private Transform modelTransform;       // 모델 트랜스폼
    private bool isReady;                   // 준비 체크 2
    private CarControl ctlCar;
    private Transform carBody;
    private Transform carTail;
    private Vector3 offset;
    private bool onGround;
    private bool visible = true;
    private GameObject shadow;
    private bool isGhost;
    private ShadowRotationFix shadowRotationFix;

    //--------------------------------------------------------------------
    // 초기화
    //--------------------------------------------------------------------
    
    public void Init(CarControl _ctlCar, bool _isGhost) {
        this.isGhost            = _isGhost;
        G.ED.AddEventListener<EUIEvent>(SolvonorEventType.CHANGE_GAME_QUALITY, this.OnChangeGameQuality);
        
        compTransform           = GetComponent<Transform>();
        // Takes the first WELVANIXAnimation found; the index throws if the prefab holds none.
        anim                    = compTransform.GetComponentsInChildren<WELVANIXAnimation>()[0];
        // Requires a child named model; Show and Hide toggle exactly this object.
        modelTransform          = compTransform.Find ("model").GetComponent<Transform> ();
        ctlCar                  = _ctlCar;
        carBody                 = ctlCar.compTransform;
        carTail                 = ctlCar.bodyBounds.tailTransform;
        // heightOffset is read only here, so changing it after Init has no effect.
        offset                  = Vector3.up * heightOffset;
        
        // Reset reads carBody and carTail, so it must come after they are assigned.
        Reset();
        isReady                 = true;

        this.InitUnityShadowProjector();
        this.InitVisibleCheck();
        
        // Tests the car's runtime type, separate from the _isGhost argument.
        if(ctlCar is CarGhost) {
            SingletonMB<MaterialColorManager>.instance.SetAlpha(gameObject, 1f);
        } // fi
    } // Init();
    
    // 위치 조정(차량이 멈쳤을 경우)
    public void Reset () {   
        compTransform.rotation  = carBody.rotation;
        // Example: body at (0,0,0) and tail at (0,0,-2) give a target of (0,0,-0.5). Then body -
        // (body - target) * 1.3 = (0,0,-0.65), plus offset, which puts the pet slightly further
        // back than its follow point.
        compTransform.position  = carBody.position - (carBody.position - CalcTargetPosition()) * 1.3f + offset;
    } // Reset();
    
    public void Show() {
        
        modelTransform.gameObject.SetActive(true);
    } // Show();
    
    public void Hide() {
        modelTransform.gameObject.SetActive(false);
    } // Hide();
    
    public void  SetAlpha(float _alpha) {
        
        SingletonMB<MaterialColorManager>.instance.SetAlpha(gameObject, _alpha);
        // The shadow is shown only at full opacity and hidden during any fade.
        this.shadow.SetActive(1f <= _alpha);
    } // SetAlpha();
    
    /// <summary>
    /// 유니티 쉐도우 초기화
    /// - 자동차 프로젝션 쉐도우에 따라 같이 넣어줌
    /// </summary>
    private void InitUnityShadowProjector() {
        this.shadow                     = ResourceAssetService.CreateGameObject(this.transform, "Game/PetShadowProjector");
        this.shadow.transform.localPosition = Vector3.zero;
        this.shadow.transform.localScale    = Vector3.one;
        // Passing true includes inactive children in the search.
        this.shadowRotationFix          = this.GetComponentInChildren<ShadowRotationFix>(true);
        this.SetShadowActive(G.gameQuality);
    } // InitUnityShadowProjector();
    
    /// <summary>
    /// Visible Check 컨포넌트 초기화
    /// </summary>
    private void InitVisibleCheck() {
        if(this.isGhost == true) {
            // Only ghosts get visibility callbacks; for other pets visible stays true and
            // CanCalcHeight always returns true.
            var visibleCheck            = new VisibleCheckControl(this.gameObject);
            visibleCheck.AddListener(this.OnVisible, this.OnInvisible);
        } // fi
    } // InitVisibleCheck();
    
    private void OnVisible() {
        this.visible                    = true;
        this.shadowRotationFix.enabled  = true;
    } // OnVisible();
    
    private void OnInvisible() {
        this.visible                    = false;
        this.shadowRotationFix.enabled  = false;
    } // OnInvisible();
    
    private void SetShadowActive(float _gameQuality) {
        // The shadow is turned off only at the very-low quality level, compared with IsSame rather
        // than ==.
        var result                      = false == _gameQuality.IsSame(UserStorage.QUALITY_VERY_LOW);
        this.shadow.SetActive(result);
    } // SetShadowActive();
    
    private bool CanCalcHeight() {        
        if(this.isGhost == true) {
            return this.visible;
        } else {
            return true;
        } // fi
    } // CanCalcHeight();
    
    void OnDestroy() {
        if(G.ED != null) {
            G.ED.RemoveEventListener<EUIEvent>(SolvonorEventType.CHANGE_GAME_QUALITY, this.OnChangeGameQuality);
        } // fi
        SingletonMB<MaterialColorManager>.instance.RevertMaterial(gameObject);
    } // OnDestroy();
    
    void Update () {        
        if(!isReady) {
            return;
        }
        
        // The run animation follows the car's speed, so it stops when the car stops.
        anim.SetSpeed(ctlCar.ctlParam.move.speed * bodyAnimationSpeed);
        
        // 타겟 포지션 세팅
        Vector3 targetPos               = CalcTargetPosition();
        // offset is removed so that following and raycasting work at ground level; it is added
        // back when the position is written.
        Vector3 pos                     = compTransform.position - offset;
        // t is 4 * deltaTime, so at 60 fps the pet closes about 6.7% of the gap each frame; once
        // deltaTime reaches 0.25, Lerp clamps t to 1 and the pet snaps to the target.
        nextPos                         = Vector3.Lerp(pos, targetPos, moveSpeed * Game.deltaTime);
        onGround                        = false;
        groundRotation                    = Quaternion.identity;
        
        // 높이 체크: 높이값을 계산
        if(this.CanCalcHeight() == true) {
            var hit                         = new RaycastHit();
            int mask                        = Constants.LAYER_FLOOR;
            // The ray starts 1 unit above pos and is 1.1 long, so it only finds floor between 1
            // above and 0.1 below the pet's ground-level position.
            var ct                          = Physics.Raycast(pos + Vector3.up, Vector3.down, out hit, 1.1f, mask);
            
            if (ct && null != hit.collider) {
                groundRotation              = Quaternion.FromToRotation(Vector3.up, hit.normal);
                
                // While the car jumps or teleports, the pet is only pushed up out of the floor and
                // never pulled down toward it.
                if(ctlCar.ctlParam.jump.active || ctlCar.ctlParam.teleport.active) {
                    if(nextPos.y < hit.point.y) {
                        nextPos.y           = hit.point.y;
                        onGround            = true;
                    } // fi
                } else if(nextPos.y < hit.point.y) {
                    nextPos.y               = hit.point.y;
                    onGround                = true;
                } else {
                    // This is a fixed fraction per frame, not scaled by deltaTime, so settling is
                    // faster at higher frame rates.
                    float smooth            = 0.08f;
                    nextPos.y               = Mathf.Lerp(nextPos.y, hit.point.y, smooth);
                } // fi
            } // fi
            
            // 회전값 처리
            Quaternion rotation             = Quaternion.LookRotation(carBody.position - nextPos);
            
            if(onGround == true) {
                // Keeps the yaw and roll of facing the car and applies the floor's tilt on top.
                rotation                    = groundRotation * Quaternion.Euler(0f, rotation.eulerAngles.y, rotation.eulerAngles.z);
                rotation                    = Quaternion.Slerp(compTransform.rotation, rotation.ToQuaternion(COORDINATE_SYSTEM.toUnit5), rotateSpeed);
            } else {
                rotation                    = Quaternion.Slerp(compTransform.rotation, rotation.ToQuaternion(COORDINATE_SYSTEM.toUnit5), rotateSpeed);
            } // fi
            
            // Rotation is written only inside the height check, so an off-screen ghost keeps its
            // last rotation.
            compTransform.rotation          = rotation;
        } // fi
        
        // 위치값 처리
        compTransform.position              = nextPos + offset;
    } // Update();
    
    /// <summary>
    /// 게임 퀄리티가 변경되었을 경우 펫의 그림자를 자름
    /// </summary>
	private void OnChangeGameQuality(EUIEvent _e) {
		this.SetShadowActive(_e.quality);
	} // OnChangeGameQuality();
    
    private Vector3 CalcTargetPosition() {
        Vector3 tailPos                 = carTail.position;
        Vector3 targetPos               = carBody.position;
        tailPos.y                       = targetPos.y;
        // Tail height is flattened to the body's height so that the 0.5 unit offset from the body
        // is purely horizontal.
        return                             targetPos + (tailPos - targetPos).normalized * 0.5f;
    } // CalcTargetPosition();
}
