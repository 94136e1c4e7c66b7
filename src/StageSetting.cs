/*
 * Holds per-stage settings: weather, stage id, lap count, background music and ambient sound.
 * Awake takes the music name from the assigned bgm object, or else from the sound manager's
 * default. UpdateWeather sets the ambient and main light colours on the LightControl singleton for
 * each listed weather, and uses default lighting for any other value. CreateWeatherEffect spawns
 * the weather's effect prefab under this object, and ConvertToString writes the settings as one
 * pipe-separated line.
 */
using UnityEngine;


// ステージに設定する天候や背景などを制御する
public class StageSetting : MonoBehaviour
{ 
    public TYPE_WEATHER weather; //天気
    public int stageId;
    public GameObject bgm;
    public int lapCount = 1; // 周回数
    public string bgmName = string.Empty;
    public AMBIENT_SOUND_TYPE ambientSoundType = AMBIENT_SOUND_TYPE.None;
    
	void Awake()
	{
        //bgmの有無で名前の登録を成否を決めている
        if ( null != bgm )
        {
            // Uses the name of the assigned GameObject itself as the music name.
            bgmName = bgm.name;
        }
        else
        {
            bgmName = SoundManager.GetDefaultBgmName ();
        }
    }



	public void UpdateWeather ()
	{
		switch ( this.weather )
		{

		case TYPE_WEATHER.night:
			SingletonMB<LightControl>.instance.SetAmbientLightColor ( ColorUtil.GetColor ( 30, 30, 30 ) );
			SingletonMB<LightControl>.instance.SetMainLightColor ( ColorUtil.GetColor ( 20, 20, 20 ) );
			break;

		case TYPE_WEATHER.sunset:
			SingletonMB<LightControl>.instance.SetAmbientLightColor ( ColorUtil.GetColor ( 124, 95, 87 ) );
			SingletonMB<LightControl>.instance.SetMainLightColor ( ColorUtil.GetColor ( 219, 150, 87 ) );
			break;
			
		case TYPE_WEATHER.rain:
			SingletonMB<LightControl>.instance.SetAmbientLightColor ( ColorUtil.GetColor ( 75, 75, 75 ) );
			SingletonMB<LightControl>.instance.SetMainLightColor ( ColorUtil.GetColor ( 166, 168 , 169 ) );
			break;
			
		case TYPE_WEATHER.snow:
			SingletonMB<LightControl>.instance.SetAmbientLightColor ( ColorUtil.GetColor ( 130, 130, 130 ) );
			SingletonMB<LightControl>.instance.SetMainLightColor ( ColorUtil.GetColor ( 255 ) );
			break;

		case TYPE_WEATHER.sand:
			SingletonMB<LightControl>.instance.SetAmbientLightColor ( ColorUtil.GetColor ( 118, 116, 128 ) );
			SingletonMB<LightControl>.instance.SetMainLightColor ( ColorUtil.GetColor ( 255, 242, 223 ) );
			break;

		case TYPE_WEATHER.fog:
			SingletonMB<LightControl>.instance.SetAmbientLightColor ( ColorUtil.GetColor ( 100, 100, 100 ) );
			SingletonMB<LightControl>.instance.SetMainLightColor ( ColorUtil.GetColor ( 100, 100, 100 ) );
			break;

		// Any weather value without its own case gets the default lighting instead of custom
		// colours.
		default:
			SingletonMB<LightControl>.instance.SetDefaultLight ();
			break;
		}
	}
	
	// 天気エフェクトを表示する
	public void CreateWeatherEffect()
	{
		string path = PrefabUtil.GetWeatherEffect ( this.weather );
		// A weather whose effect path is null or empty spawns nothing.
		if ( !string.IsNullOrEmpty ( path ) )
        {
            GameObject obj = ResourceAssetService.CreateGameObject ( transform, path );
            // Sets the world position, not the local one, so the effect sits at the world origin
            // wherever this object is.
            obj.transform.position = Vector3.zero;
            obj.transform.rotation = Quaternion.identity;
			obj.name = "_Weather";
			
			
			// スポット光源だったらポイント光源に変換する
			Light[] lights = obj.GetComponentsInChildren<Light>();
			// Only spot lights change, and other light types inside the effect keep their type.
			for (int i = 0; i < lights.Length; ++i) {
				if (lights[i].type == LightType.Spot) {
					lights[i].type = LightType.Point;
				}
			}

		}
	}



	//パラメータを区切り文字で結合して返す
	public string ConvertToString( string _stageName )
	{
		// Looks up the default again if bgmName is empty at this point, so the music field in the
		// output is filled whenever that default is.
		if (string.Empty == this.bgmName) 
		{
			this.bgmName = SoundManager.GetDefaultBgmName ();
        }


		// Writes seven fields in a fixed order, with the sixth always empty and the weather and
		// ambient type as integers. Stage "A", weather 2, 3 laps, music "m" and ambient 0 give the
		// STAGE marker followed by "|A|2|3|m||0".
		return string.Format ( "{0}|{1}|{2}|{3}|{4}|{5}|{6}",
                               Constants.STAGE_OBJ["STAGE"],
                               _stageName, (int)this.weather, this.lapCount, this.bgmName, string.Empty, (int)ambientSoundType );
	}
}
