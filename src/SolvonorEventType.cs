/// <summary>
/// Every member has an explicit value, so inserting a line renumbers nothing. A new member needs
/// its own unused number.
/// </summary>
public enum SolvonorEventType
{
	/// <summary>
	/// None is -1, so default(SolvonorEventType), which is 0, equals OPEN_POPUP rather than None.
	/// </summary>
	None								= -1,
	OPEN_POPUP							= 0,
	CLOSE_POPUP							= 1,
	END_OPENING_WHOLE_POPUP				= 2,
	START_CLOSING_WHOLE_POPUP			= 3,
	START_POPUP_OPENING_TWEEN			= 4,
	END_POPUP_OPENING_TWEEN				= 5,
	START_POPUP_CLOSING_TWEEN			= 6,
    ITEM_INFO_OPEN                      = 7,
    ITEM_INFO_CLOSE                     = 8,
    CHANGE_BGM_VOLUME					= 9,
	CHANGE_GAME_QUALITY					= 10,
	CHANGE_GAME_QUALITY_BAR				= 11,
	CHANGE_LANGUAGE						= 12,
	CHANGE_SFX_VOLUME					= 13,

	START_MOVE_TO_WORLD					= 14,
	
	CHANGE_MY_SOLVONOR_ON_UI				= 15,
	CHANGE_MY_SOLVONOR_ON_STAGE_MAP		= 16,
	CHANGE_MY_PET_ON_UI					= 17,
	
	CHANGED_CPE							= 18,
	COMPLETE_GATCHA_SOLVONOR				= 19,
	COMPLETE_GATCHA_PET					= 20,
	
	MOVE_CHARACTER_ON_STAGE_MAP			= 21,
	MOVE_CHARACTER_ON_STAGE_MAP_TO		= 22,
	
	MOVE_END_CHARACTER_ON_STAGE_MAP		= 23,
	MOVE_END_PET_ON_STAGE_MAP			= 24,
	COMPLETE_STAGE_MAP_CREATION			= 25,
	
	TOUCH_BEGIN							= 26,
	
	CLICK_LOBBY_NAVIGATION				= 27,
	CLICK_PREV_LOBBY_SCENE				= 28,
	CLICK_NEXT_LOBBY_SCENE				= 29,
	CHANGE_LOBBY_SCENE					= 30,
	COMPLETE_LOBBY_INIT					= 31,
	COMPLETE_LOBBY_INIT_ALL				= 32,
	
	PLAY_SFX_UI							= 33,
	CLICK_LOBBY_ADV_STAGE				= 34,
	
	HIT_SPIN_ARROW						= 35,
	CLICK_STAGE_CHAPTER					= 36,
	CLICK_CRAZY_CHAPTER					= 37,
	
	CLICK_COLLECTION_ITEM				= 38,
	REMOVE_ALL_COLLECTION_OBJ			= 39,
	CREATE_OBJ_ON_COLLECTION_STAGE		= 40,
	
	RECEIVE_COLLECTION_REWARD			= 41,
	
	TOGGLE_KEY_SEND_TARGET				= 42,
	TOGGLE_KEY_SEND_ALL					= 43,	// KeySendPage에서 모두 선택 버튼 클릭했을 때
	CAN_KEY_SEND_TARGET_ADD				= 44,
	CAN_NOT_KEY_SEND_TARGET_ADD			= 45,
	
	CLICK_ITEM_INVITATION_VIEW			= 46,
	CLICK_SELECT_ALL_ITEM_INVITATION_VIEW	= 47,
	CAN_INVITATION_TARGET_ADD			= 48,
	CAN_NOT_INVITATION_TARGET_ADD		= 49,
	
	CLICK_ITEM_KEY_ASK_LIST				= 50,
	CLICK_SELECT_ALL_ITEM_KEY_ASK		= 51,
	CAN_KEY_ASK_TARGET_ADD				= 52,
	CAN_NOT_KEY_ASK_TARGET_ADD			= 53,
	
	ERROR_ACHIEVEMENT_REWARD			= 54,
	SUCCESS_ACHIEVEMENT_REWARD			= 55,
	
	ERROR_MSG_READ						= 56,
	SUCCESS_MSG_READ					= 57,
	CLICK_MSG_CONFIRM					= 58,

	CLICK_RETRY_IN_PAUSE_PANEL			= 59,
	CLICK_EXIT_INGAME					= 60,

	CLICK_CHARACTER_ON_CRAZY_MAP		= 61,
	
	REQUEST_CREATING_CRAZY_MAP			= 62,
	CREATE_CRAZY_MAP					= 63,

	SUCCESS_EVENT_SHOP_PURCHASE			= 64,
	EVENT_SHOP_ITEM_ENABLED				= 65,
	CUBE_SHOP_AD_ITEM_ENABLED			= 66,
	
	CHANGE_NEW_ACHIEVEMENT_NUM			= 67,
	CHANGE_NEW_COMPLETED_COLLECTION_NUM	= 68,
	CHANGE_NEW_COMPLETED_COLLECTION_NUM_SOLVONOR	= 69,
	CHANGE_NEW_COMPLETED_COLLECTION_NUM_PET		= 70,
	CHANGE_LUCKY_SPIN_NUM				= 71,
	CHANGE_NEW_FREE_EVENT_SHOP_ITEM_NUM	= 72,
	CHANGE_RACE_CHALLENGE_NUM			= 73,
	NOTICE_AD_CUBISTAL_NUM				= 74,

	COMPLETE_NETWORK_REQUEST			= 75,
	OPEN_RACE_READY_POPUP				= 76,

	CREATE_LOBBY_SOLVONOR					= 77,
	CREATE_LOBBY_PET					= 78,

	MOVE_END_NEW_CLEARED_MISSION_ICON	= 79,

	CLICK_SOLVONOR_SHOP_ITEM				= 80,
	FOCUS_SOLVONOR_SHOP_ITEM				= 81,
	CLICK_PET_SHOP_ITEM					= 82,
	FOCUS_PET_SHOP_ITEM					= 83,
	
	CLICK_COLLECTION_THUMBNAIL			= 84,
	CLICK_COLLECTION_PREV				= 85,
	CLICK_COLLECTION_NEXT				= 86,

	COMPLETE_AGREEMENT					= 87,
	
	ADD_COIN							= 88,
	ADD_CUBE							= 89,

	CLOSE_PANEL_CRAZY_WORLD				= 90,
	START_CRAZY_TUTORIAL				= 91,

	MOVE_END_CHARACTER_ON_CRAZY_MAP		= 92,
	
    COMPLETE_STAGE_WORLD_INIT           = 93,

    COMPLETE_SOLVONOR_STONE_SEND_TO_BOSS   = 94,

	HIDE_PUMPKIN_AFTER_SEND_SOLVONOR_STONE	= 95,

    CLICK_GROUP_BTN                     = 96,
	CLICK_GROUP_LIST_ITEM               = 97,
	CLICK_GROUP_DETAIL_LIST_ITEM        = 98,
	FOCUS_GROUP_DETAIL_LIST_ITEM        = 99,


	/// <summary>
	/// The blank lines here skip no numbers; 100 follows 99 directly.
	/// </summary>
	COMPLETE_INVEN_REWARD               = 100,

	CLICK_INVEN_CLOSE_BY_TUTORIAL       = 101,
	CLICK_GATCHA_RESULT_CLOSE_BY_TUTORIAL = 102,


	CLICK_COLLECTION_REWARD_BTN         = 103,

	// 승강기 공통 튜토리얼
	CLOSE_TUTORIAL_POPUP				= 104,		// 내부에 TYPE_POPUP: GAME_ELEVATOR_TUTORIAL, CRAZY_ELEVATOR_TUTORIAL

	//승강기 튜토리얼1
	GET_SUCCESS_STAR_1					= 105,		// 도전1(게임종료 성공1),
	/// <summary>
	/// Together with the line above, star n maps to 104 + n: star 1 is 105 and star 3 is 107.
	/// </summary>
	GET_SUCCESS_STAR_2					= 106,		// 도전2(게임종료 성공2),
	GET_SUCCESS_STAR_3					= 107,		// 도전3(게임종료 성공3),

	//튜토리얼 랭킹패스
	UPDATE_ADV_CLEAR_SCORE				= 108,		// 도전4(랭킹패스 성공)

	CLICK_OBJECT_BUTTON					= 109,		// 도전5(게임오브젝트 버튼 클릭)

	CLICK_STAGE_WORLD_ITEM				= 110,		// 도전6(스테이지월드 아이템 클릭)
	CLICK_STAGE_WORLD_ITEM_LOCK			= 111,		// 도전7(스테이지월드 아이템 잠금 클릭)

	CHANGE_CHAPTER_FOCUS				= 112,		// 도전8(챕터 포커싱 이동)

	CLICK_CRAZY_WORLD_ITEM				= 113,		// 도전9(크레이지월드 아이템 클릭)
	CLICK_CRAZY_WORLD_ITEM_LOCK			= 114,		// 도전10(크레이지월드 아이템 잠금 클릭)


	// 공통사항 시작
	ENABLE_TUTORIAL_FOCUS				= 115,		// 튜토리얼 포커스 활성화
	DISABLE_TUTORIAL_FOCUS				= 116,		// 튜토리얼 포커스 비활성화
	CLICK_ANDROID_BACK_BUTTON			= 117,		// 안드로이드 Back 버튼 클릭
	// 공통사항 끝


	// 가챠튜토리얼 시작
	CLICK_CLOSE_GATCHA_RESULT_SOLVONOR		= 118,		// 가챠결과 Close
	CLICK_CLOSE_GATCHA_RESULT_PET		= 119,		// 가챠결과 Close
	// 가챠튜토리얼  끝

	// 레이스
	RECEIVE_TOTAL_RACE_USER_COUNT_FROM_SERVER	= 120,			// 서버로부터 전체 경쟁자수 받음 및 UI 출력

	// 가챠튜토리얼 시작
	CLICK_TUTORIAL						= 121,		// 튜토리얼 시작
	// 가챠튜토리얼  끝

	CLICK_GAME_START_BTN				= 122,		// 게임시작 준비페이지 - 레이스 도전하기(모든유저):업적도전 및 미션도전(모든유저), 업적도전(모든유저), 미션도전(모든유저)
	
	CLICK_GAME_READY_BTN_CLOSE			= 123,		// 게임시작 준비페이지 - 도전취소 버튼(모든유저)

	/// <summary>
	/// The booster buttons run from 124 to 126, so booster n is 123 + n.
	/// </summary>
	CLICK_GAME_READY_BTN_BOOSTER_1		= 124,		// 게임시작 준비페이지 - 부스터 버튼
	CLICK_GAME_READY_BTN_BOOSTER_2		= 125,		// 게임시작 준비페이지 - 부스터 버튼
	CLICK_GAME_READY_BTN_BOOSTER_3		= 126,		// 게임시작 준비페이지 - 부스터 버튼
	CLICK_GAME_READY_BTN_RACE_BRONZE	= 127,		// 게임시작 준비페이지 - 레이스 부스터-하늘66의 비기 구매 버튼

	// 가챠
	CLICK_GATCHA_BTN					= 128,		// 가챠페이지 - 싱글픽 돌리기(튜토리얼 아닌 유저들), 10연 뽑기(모든유저), 큐비형가챠 뽑기(모든유저)

	// 가챠튜토리얼 시작
	CLICK_GATCHA_BTN_SOLVONOR				= 129,		// 큐비형 가챠 돌리기(튜토리얼 유저)
	CLICK_GATCHA_BTN_PET				= 130,		// 펫형 가챠 돌리기(튜토리얼 유저)

	/// <summary>
	/// The solvonor and pet tutorial variants sit next to each other, solvonor first, both here and in
	/// the select-button pair below.
	/// </summary>
	CLICK_GATCHA_TUTORIAL_RESULT_SOLVONOR	= 131,		// 큐비형 가챠튜토리얼 - 가챠결과팝업(Solvonor 5단계)
	CLICK_GATCHA_TUTORIAL_RESULT_PET	= 132,		// 펫형 가챠튜토리얼 - 가챠결과팝업(Pet 1단계&2단계)

	CLICK_INVEN_TUTORIAL_BTN_SELECT_SOLVONOR	= 133,	// 큐비형 인벤튜토리얼 - 큐비형 선택 버튼(Solvonor 6단계)
	CLICK_INVEN_TUTORIAL_BTN_SELECT_PET		= 134,	// 펫형 인벤튜토리얼 - 펫형 선택 버튼(Pet 3단계)
	// 가챠튜토리얼  끝


	// 스킬 보상
	START_SKILL_REWARD_ACT				= 135,		// 스킬 보상 사용
	END_SKILL_REWARD_ACT_GEM			= 136,		// 스킬 보상 사용
	END_SKILL_REWARD_ACT_COIN			= 137,		// 스킬 보상 사용

	// 상점
	OPEN_SHOP_CUBE						= 138,		// 큐브 상점 열림
	CLOSE_SHOP_CUBE						= 139,		// 큐브 상점 닫힘
	OPEN_SHOP_COIN						= 140,		// 코인 상점 열림
	CLOSE_SHOP_COIN						= 141,		// 코인 상점 닫힘

	// 기타
	TAKE_SHARE_IMAGE					= 142,		// 스크린샷 촬영 완료. 파일 이미지로서 생성됨

	/// <summary>
	/// The UI and tutorial block ends at 142 and in-game events start at 300, leaving 143 to 299
	/// unused. Item effects come as start/end pairs, with the start even and the end odd, from
	/// 302/303 through 308/309.
	/// </summary>
	PARAM_START							= 300,
	PARAM_END							= 301,
	START_SHIELD						= 302,
	END_SHIELD							= 303,
	START_GIANT							= 304,
	END_GIANT							= 305,
	START_SCORE2x						= 306,
	END_SCORE2x							= 307,
	START_MAGNET						= 308,
	END_MAGNET							= 309,
	
	/// <summary>
	/// Fever keeps the same pairing of an even start and an odd end.
	/// </summary>
	FEVER_START							= 400,
	FEVER_END							= 401,
	
	/// <summary>
	/// Start/end pairs in this band do not share one parity (504/505 but 511/512), so an end value
	/// cannot be derived from its start by parity.
	/// </summary>
	TURN								= 500,
	TURN_NOT_FIRST						= 501,
	COMBO								= 502,
	COMBO_FAIL							= 503,
	PAUSE_START							= 504,
	PAUSE_END							= 505,
	TELEPORT_START						= 506,
	TELEPORT_END						= 507,
	CHECK_POINT							= 508,
	CHECK_POINT_LEFT_ON					= 509,
	CHECK_POINT_RIGHT_ON				= 510,
	START_UNBEATABLE_SOLVONOR				= 511,
	END_UNBEATABLE_SOLVONOR				= 512,
	
	/// <summary>
	/// The game flow band is contiguous from 600 to 640 with no gaps.
	/// </summary>
	SETTING_CHANGED						= 600,
	GAME_READY							= 601,
	GAME_START							= 602,
	GAME_PAUSE							= 603,
	GAME_RESUME							= 604,
	ENERGY_EMPTY						= 605,
	GAME_OVER							= 606,
	GAME_OVER_FX						= 607,
	LAP_END								= 608,
	BATTERY_REVIVE						= 609,
	BATTERY_REVIVE_SHOW					= 610,
	REVIVE								= 611,
	REVIVE_GHOST						= 612,
	GAME_END							= 613,
	CHANGE_STAGE						= 614,
	CAR_INIT							= 615,
	GHOST_INIT							= 616,
	ROAD_PATH_INIT						= 617,
	ARRIVE_TO_ROAD_PATH					= 618,
	PLAY_ANI_SOUND						= 619,
	PLAY_ANI_SOUND_OBSTACLE				= 620,
	PLAY_FOOT_STEP_SOUND				= 621,
	PLAY_FOOT_STEP_LEFT_SOUND			= 622,
	PLAY_FOOT_STEP_RIGHT_SOUND			= 623,
	FIRE_SIGN_RESULT					= 624,
	FIRE_SIGN_RESULT_FANFARE			= 625,
	
	INGAME_CLEAR						= 626,
	INGAME_FAIL							= 627,

	COMPLETE_INGAME_STAGE_LOAD			= 628,

	START_FLYING_BY_OBSTACLE			= 629,

	INIT_OBSTACLE						= 630,
	INIT_OBSTACLE_CONTROL				= 631,

	INIT_GIMMICK						= 632,

	CREATE_BULLET_CONTROL				= 633,

	START_FINISH_ATTACK_TO_BOSS			= 634,
	CRASH_FINISH_ATTACK_TO_BOSS			= 635,

	END_BOSS_CLEAR_ACT					= 636,

	CHANGE_GAME_TIME_SCALE				= 637,
	CHANGE_GAME_PAUSE_STATE				= 638,
	CREATE_ACTION_TUTORIAL				= 639,
	
	TUTORIAL_ACTION						= 640,

	BATTERY_CHARGE						= 700,
	BATTERY_DAMAGE						= 701,
	ENERGY_ONE_REMAIN					= 702,
	
	IGNORE_OBSTACLE						= 800,
	HIT_OBSTACLE						= 801,
	EXPLOSION_OBSTACLE					= 802,
	CRASH_OBSTACLE						= 803,
	PRESS_OBSTACLE						= 804,
	CHANGE_OBSTACLE_INTO_ITEM			= 805,
	END_CHANGING_OBSTACLE_INTO_ITEM		= 806,
	
	INCR_SCORE							= 900,
	INCR_COIN							= 901,
	INCR_BONUS_SCORE					= 902,
	
	/// <summary>
	/// Pickup kinds fill 1000 to 1007. JUMP, STAR and SCENE_CHANGE each open their own hundred.
	/// </summary>
	SCORE								= 1000,
	BIG_SCORE							= 1001,
	COIN								= 1002,
	BIG_COIN							= 1003,
	BATTERY								= 1004,
	REWARD_BOX							= 1005,
	FIELD_ITEM							= 1006,
	PICKABLE							= 1007,
	JUMP								= 1100,
	STAR								= 1200,
	
	/// <summary>
	/// The trailing comma is valid C#. Values stay in ascending order only if later members go
	/// above 1300.
	/// </summary>
	SCENE_CHANGE						= 1300,
}
