/*
 * Takes in-game snapshots with one child camera at game start, checkpoints, obstacle hits and new
 * max combos, and later turns them into textures. Init creates the single instance from a prefab
 * under a parent. Awake reads the photo and video settings, builds one square render texture and
 * flag pair per SnapShotType, collects the camera presets under "CamInfos", and subscribes to game
 * events. Each handler renders into its type's slot from a randomly picked preset, so a later
 * event of the same type overwrites that slot. GetPictureList reads each taken slot into a
 * Texture2D once and returns the non-null results.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


// スナップショットカメラ
public class SnapShotCamera : MonoBehaviour
{
    /// <summary>
    /// Set by Init and cleared in OnDestroy, and the static GetPictureList dereferences it, so Init
    /// must run before it and the object must still exist.
    /// </summary>
    private static SnapShotCamera instance = null;

    // 何用なのか、どういう方法で撮影されるか
    private enum SnapShotType
    {
        // チェックポイントカメラ
        CheckPoint  = 0,
        
        // マックスコンボ
        MaxCombo,
        
        // 障害物ヒット
        Hit,        
        
        // スタート
        GameStart,

        // 写真の種類
        Count,
    };


    // 画面の高さに対する写真サイズの比率（%）
    public float pictureRate = 50f;
    

    public int pictureWidth = 200;
    public int pictureHeight = 200;


    private Camera cam;
    

    // レンダーテクスチャ
    private List<RenderTexture> renderTextureList = new List<RenderTexture> ();

    // 写真の情報
    private List<SnapShotCamInfo> camInfoList = null;
    
    // まだ選択されてないカメラ情報の番号一覧
    private List<int> unusedCamInfoIndexList = null;
    
    // 現在選択中のカメラ番号
    private int selectedCamIndex = 0;


    // 許可可否
    private bool canTake = false;

    // マックスコンボ数
    private int maxCombo = 0;

    // 今回のゲーム回数
    private int gameNum = 0;


    /// <summary>
    /// Both lists are indexed by (int)SnapShotType: the first is set once a slot has been rendered,
    /// the second once it has been read into texList.
    /// </summary>
    private List<bool> takeCheckList = new List<bool> ();
    private List<bool> exportCheckList = new List<bool> ();

    private List<Texture2D> texList = new List<Texture2D>();




    /// <summary>
    /// When an instance already exists, nothing is created and the first one stays in use.
    /// </summary>
    public static void Init(Transform _parent )
    {
		if (null == instance) 
        {
            GameObject obj = ResourceAssetService.CreateGameObject ( _parent, "Game/SnapShotCamera" );
            obj.name = "SnapShotCamera";
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localRotation = Quaternion.identity;
            instance = obj.GetComponent<SnapShotCamera>();
        }
    }

    public static List<Texture2D> GetPictureList()
    {
        // Types that were never taken keep a null entry and are filtered out below, so the list
        // can be shorter than the number of types or empty.
        instance.ExportAllPicture();

        List<Texture2D> list = new List<Texture2D> ();
        foreach ( Texture2D tex in instance.texList )
        {
            if ( null != tex ) 
            {
                list.Add (tex);
            }
        }

        return list;
    }

    void Awake ()
    {
        
        // Read only once, so a settings change takes effect only for a newly created instance.
        canTake = (UserStorage.Setting.photo || UserStorage.Setting.video); 

        
        cam = GetComponentInChildren<Camera> ();
        cam.gameObject.SetActive ( false );

        // Pre-filled with one null per type so that ExportPicture can assign by index.
        for ( int i = 0; i < (int)SnapShotType.Count; i++ )
        {
            texList.Add( null );
        }

        InitRenderTextures ();
        
        camInfoList = new List<SnapShotCamInfo> 
            ( transform.Find("CamInfos").GetComponentsInChildren<SnapShotCamInfo> () );
        // An empty preset list is only logged, and Awake goes on.
        if ( 0 == camInfoList.Count ) 
        {
            Debug.LogError ( "0 == camInfoList.Count" );
        }

        
        // Starts with every preset index, and SelectCameraRandomly removes each one as it is used.
        unusedCamInfoIndexList = new List<int> ();
        
        for ( int i = 0; i < camInfoList.Count; i++ )
        {
            unusedCamInfoIndexList.Add( i );
        }


        AddEvent ();


        // GetInt returns 0 when the key is missing, and OnDestroy saves this value plus one.
        gameNum = PlayerPrefs.GetInt ( "Game Num" );
    }

    void OnDestroy ()
    {
        for ( int i = 0; i < renderTextureList.Count; i++ )
        {
            if ( null != renderTextureList [i] )
            {
                Destroy ( renderTextureList[i] );
            }
        }

        RenderTexture.active = null;
        
        cam.targetTexture = null;


        PlayerPrefs.SetInt ( "Game Num", gameNum + 1 );

        instance = null;

        if ( null != G.ED )
        {
            G.ED.RemoveEventListener<EActionEvent> ( SolvonorEventType.CHECK_POINT , OnCheckPoint );
            G.ED.RemoveEventListener<EHitObstacleEvent> ( SolvonorEventType.HIT_OBSTACLE , OnHitObstacle );
            G.ED.RemoveEventListener<EActionEvent> ( SolvonorEventType.COMBO , OnCombo );
            G.ED.RemoveEventListener<EGameEvent> ( SolvonorEventType.INGAME_CLEAR , OnInGameClear );
            G.ED.RemoveEventListener<EGameEvent> ( SolvonorEventType.GAME_START , OnGameStart );
        }
    }


    private void InitRenderTextures ()
    {
        // The size is a percentage of the screen height: at 1080 pixels and pictureRate 50 each
        // snapshot is 540 by 540.
        int bufTexSize = GetTextureSize ();
        RenderTexture bufRT = null;

        for ( int i = 0; i < (int)SnapShotType.Count; i++ )
        {
            bufRT = new RenderTexture ( bufTexSize, bufTexSize, 16, RenderTextureFormat.ARGB32 );
            renderTextureList.Add( bufRT );

            takeCheckList.Add( false );
            exportCheckList.Add( false );
        }
    }


    private void AddEvent()
    {
        G.ED.AddEventListener<EActionEvent> ( SolvonorEventType.CHECK_POINT , OnCheckPoint );
        G.ED.AddEventListener<EHitObstacleEvent> ( SolvonorEventType.HIT_OBSTACLE , OnHitObstacle );
        G.ED.AddEventListener<EActionEvent> ( SolvonorEventType.COMBO , OnCombo );
        G.ED.AddEventListener<EGameEvent> ( SolvonorEventType.INGAME_CLEAR , OnInGameClear );
        G.ED.AddEventListener<EGameEvent> ( SolvonorEventType.GAME_START , OnGameStart );
    }
    

    private void SelectCameraRandomly()
    {
        // Presets are drawn without repeats until all are used. With 3 presets, the first three
        // picks cover each once in random order, and after that any preset may come up again.
        if ( 0 != unusedCamInfoIndexList.Count )
        {
            // The integer overload of Random.Range excludes the upper bound, so rndIndex is always
            // a valid position in the list.
            int rndIndex = UnityEngine.Random.Range( 0, unusedCamInfoIndexList.Count );
            selectedCamIndex = unusedCamInfoIndexList[ rndIndex ];
            unusedCamInfoIndexList.RemoveAt ( rndIndex );
        }
        else
        {
            selectedCamIndex = UnityEngine.Random.Range( 0, camInfoList.Count );
        }


        // Copies the chosen preset's pose, field of view and clip planes onto the shared camera
        // before it renders.
        camInfoList[selectedCamIndex].Apply ( cam );
    }
    

    // 撮影
    private void Take( RenderTexture _rt )
    {
        cam.gameObject.SetActive ( true );
        
        SelectCameraRandomly ();

        cam.targetTexture = _rt;
        cam.Render();
        cam.gameObject.SetActive ( false );
        cam.targetTexture = null;
        RenderTexture.active = null;
    }


    // 撮影（引数 撮影方法
    private void Take( SnapShotType _snapShotType )
    {
        cam.gameObject.SetActive ( true );

        SelectCameraRandomly ();

        cam.targetTexture = GetRenderTexture ( _snapShotType );
        cam.Render();
        this.Take ( GetRenderTexture ( _snapShotType ) );
        
        takeCheckList[(int)_snapShotType] = true;
    }
    
	private void ExportPicture( SnapShotType _snapShotType )
	{
		if ( !takeCheckList [(int)_snapShotType] ) 
		{
			return;
		}
        
        // Each type is read back at most once, so a retake after the first GetPictureList does not
        // reach texList.
        if ( exportCheckList[(int)_snapShotType] ) 
        {
            return;
        }
        
		// ReadPixels reads from the active render texture, so the slot for this type is made
		// active first.
		RenderTexture.active = renderTextureList [(int)_snapShotType];

        int texSize = GetTextureSize ();
		Texture2D tex = new Texture2D( texSize, texSize, TextureFormat.RGB24, false );
		tex.ReadPixels( new Rect(0, 0, texSize, texSize), 0, 0, false );
		tex.Apply ();

        texList[(int)_snapShotType] = tex;

        exportCheckList[(int)_snapShotType] = true;
    }

    private void ExportAllPicture()
    {
        for ( int i = 0; i < (int)SnapShotType.Count; i++ )
        {
            ExportPicture ( (SnapShotType)i );
        }
    }


	private RenderTexture GetRenderTexture( SnapShotType _snapShotType )
	{
		return this.renderTextureList [(int)_snapShotType];
	}


	private int GetTextureSize()
	{
		return (int)(Screen.height * this.pictureRate / 100.0f);
	}


	private void OnCheckPoint( EActionEvent _e )
	{
		if ( !canTake ) 
		{
			return;
		}

        Take ( SnapShotType.CheckPoint );
 	}

    private void OnHitObstacle( EHitObstacleEvent _e )
	{
		if ( !canTake ) 
		{
			return;
		}

        Take ( SnapShotType.Hit );
    }
	
    private void OnCombo( EActionEvent _e )
	{
		if ( !canTake ) 
		{
			return;
		}

        // A combo equal to the current maximum still retakes. After a max of 5, another 5 takes a
        // new picture and 4 is ignored, and because maxCombo starts at 0 the first combo event
        // always qualifies.
        if ( _e.combo < maxCombo )
        {
            return;
        }
        maxCombo = _e.combo;

        Take ( SnapShotType.MaxCombo );
    }

    private void OnInGameClear( EGameEvent _e )
    {
        // Once it is detached, destroying the former parent no longer destroys this object and its
        // snapshots.
        transform.parent = null;
    }

    private void OnGameStart( EGameEvent _e )
    {
        if ( !canTake ) 
		{
			return;
		}

        Take ( SnapShotType.GameStart );
    }
    
}
