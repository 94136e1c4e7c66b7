using System.Collections.Generic;
using UnityEngine;

public class ObstacleAniEventListener : AniEventListenerBase {
    /// <summary>
    /// Values start at 1000 so a cast straight to SoundType lands on the matching entry;
    /// renumbering here breaks ConvertToSoundType.
    /// </summary>
    public enum BossSoundType {
        BossIdle    = 1000,
        BossAttackReady = 1001,
        BossAttack  = 1002,
        BossCrash   = 1003,
        BossDead    = 1004
    }
    
    /// <summary>
    /// Values start at 2000 and map one to one onto SoundType by cast, so keep them in step with
    /// SoundType.
    /// </summary>
    public enum ObstacleSoundType {
        ObstacleSpikePoleMoving = 2000,
        ObstacleCannon = 2001,
        ObstaclePressS = 2002,
        ObstaclePressL = 2003,
        ObstacleSpikePollRoll = 2004,
        ObstacleSnowBroken = 2005,
        ObstacleGearOpen = 2006,
        ObstacleFireBall = 2007,
        ObstacleSwingS = 2008,
        ObstacleSwingL = 2009,
        ObstacleCubeMove = 2010,
        ObstacleWaterUp = 2011,
        ObstacleLighting = 2012,
    }
    
    
    /// <summary>
    /// Sound types this layout uses, handed to ObstacleSfxRepository in Awake so they can be
    /// prepared up front.
    /// </summary>
    public List<SoundType> soundTypeList;
    public Transform soundPivot;
    /// <summary>
    /// Each prefab is keyed by its GameObject name, so two entries with the same name make Awake
    /// throw on the duplicate key.
    /// </summary>
    public GameObject[] eventSoundList;
    
    // string에 대한 Audio Source를 담는 Dictionary
    private Dictionary<string, GameObject> sounds       = new Dictionary<string, GameObject>();
    
    // Sound 재생을 On, Off 하는 bool(각 Obstacle 별로 켜고 끌 수 있음)
    private bool turnOn                                 = true;
    
    //--------------------------------------------------------------------
    // Turn
    //--------------------------------------------------------------------
    
    // 사운드를 재생할 수 있도록 함
    public void TurnOn() {
        this.turnOn                 = true;
    }
    
    // 사운드 재생을 막음
    public void TurnOff() {
        this.turnOn                 = false;
    }
    
    //--------------------------------------------------------------------
    // Event
    //--------------------------------------------------------------------
    
    protected override void Awake() {
        base.Awake();
        
        // Repository에 Layout에서 사용될 이펙트를 리스트로 전송
        SingletonMB2<ObstacleSfxRepository>.instance.AddSfx(soundTypeList);
        
        // Pools two instances per sound so a clip can overlap with itself once before the pool has
        // to grow.
        for(int i = 0; i < eventSoundList.Length; i++) {
            string soundName    = eventSoundList[i].name;
            
            eventSoundList[i].CreatePool(2);
            sounds.Add(soundName, eventSoundList[i]);
        } // for: i
    }
    
    //--------------------------------------------------------------------
    // Play Sound
    //--------------------------------------------------------------------
    
    /// <summary>
    /// 보스 설정 사운드(SoundType) 설정을 실행함.
    /// - 보스 Enum 데이터를 SoundType으로 변경하여 재생함
    /// </summary>
    private void PlayBossSound(BossSoundType _soundType) {
        PlaySound(this.ConvertToSoundType(_soundType));
    } // PlayBossSound();
    
    /// <summary>
    /// 장애물 설정 사운드(SoundType) 설정을 실행함.
    /// - 장애물 Enum 데이터를 SoundType으로 변경하여 재생함
    /// </summary>
    private void PlayObstacleSound(ObstacleSoundType _soundType) {
        PlaySound(this.ConvertToSoundType(_soundType));
    } // PlayObstacleSound();
    
    /// <summary>
    /// SoundType 데이터 파라미터로 받아서 직접 사운드를 플레이 함.
    /// </summary>
    private void PlaySound(SoundType _soundType) {
        // Sound가 제어가 막혀 있는 경우 재생 되지 않음
        if(this.turnOn == false) {
            return;
        } // fi

        G.DispatchEvent(EventCreator.PlayAniSoundObstacle(_soundType, this.soundPivot));
    } // PlaySound();
    
    /// <summary>
    /// 오디오 소스의 이름으로 사운드를 실행함.
    /// - Animation 설정 창에 스트링 값을 넣어주면 실현됨.
    /// </summary>
    private void PlaySoundByName(string _soundName) {
        // Sound가 제어가 막혀 있는 경우 재생들이 되지 않음
        if(this.turnOn == false) {
            return;
        } // fi
        
        if(sounds.ContainsKey (_soundName) == false) {
            UnityEngine.Debug.LogError(string.Format("There is no sound: {0}", _soundName));
            return;
        }

        SingletonMB<SoundManager>.instance.PlaySound(this.sounds[_soundName], soundPivot);
    } // PlaySoundByName();
    
    //--------------------------------------------------------------------
    // Sound Type Convert
    //--------------------------------------------------------------------
    
    /// <summary>
    /// Boss Sound Type을 Sound Type으로 변환시킴
    /// </summary>
    private SoundType ConvertToSoundType(BossSoundType _soundType) {
        return   (SoundType)_soundType;
    } // ConvertToSoundType();
    
    /// <summary>
    /// Obstacle Sound Type을 Sound Type으로 변환시킴
    /// </summary>
    private SoundType ConvertToSoundType(ObstacleSoundType _soundType) {
        return     (SoundType)_soundType;
    } // ConvertToSoundType();
} // class : ObstacleAniEventListener
