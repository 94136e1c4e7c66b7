/*
 * Keeps score and coin totals for a game mode, fed by events from the global dispatcher. The
 * constructor subscribes the handlers. Init creates the SafeInt and SafeFloat counters, so it must
 * run before any event arrives, and calling it again zeroes every total. Most handlers look up a
 * base value in Game.scores by TYPE_SCORE, double it under doubleScore, add it to one of the seven
 * score buckets, spawn a floating message and dispatch a ScoreEvent with the new total and the
 * amount added. The score total is the sum of those buckets.
 */
using UnityEngine;

public class ScoreManager {
    public bool doubleScore;
    private GameModeBase ctlGame;
    private SafeInt baseScoreF;
    private SafeInt actionScoreF;
    private SafeInt comboScoreF;
    private SafeInt blockScoreF;
    private SafeInt coinScoreF;
    private SafeInt itemScoreF;
    private SafeInt bonusScoreF;
    private SafeInt coinF;
    private SafeFloat coinBonusF;
    private SafeInt comboF;
    private SafeInt comboMaxF;
    
    public ScoreManager(GameModeBase _ctlGame) {
        ctlGame                 = _ctlGame;
        
        G.ED.AddEventListener<EActionEvent>     (SolvonorEventType.TURN, this.OnEvent_ActionTurn);
        G.ED.AddEventListener<EActionEvent>     (SolvonorEventType.COMBO, this.OnEvent_ActionCombo);
        G.ED.AddEventListener<EHitItemEvent>    (SolvonorEventType.SCORE, this.OnEvent_GetScore);
        G.ED.AddEventListener<EHitItemEvent>    (SolvonorEventType.BIG_SCORE, this.OnEvent_GetScore);
        G.ED.AddEventListener<EHitItemEvent>    (SolvonorEventType.COIN, this.OnEvent_GetCoin);
        G.ED.AddEventListener<EHitItemEvent>    (SolvonorEventType.BIG_COIN, this.OnEvent_GetCoin);
        G.ED.AddEventListener<EHitItemEvent>    (SolvonorEventType.BATTERY, this.OnEvent_GetBattery);
        G.ED.AddEventListener<EHitItemEvent>    (SolvonorEventType.FIELD_ITEM, this.OnEvent_GetItem);
        G.ED.AddEventListener<EHitObstacleEvent>(SolvonorEventType.PRESS_OBSTACLE, this.OnEvent_PressObstacle);
        G.ED.AddEventListener<EGameEvent>       (SolvonorEventType.FIRE_SIGN_RESULT, this.OnFireSignResult);
    } // ScoreManager();
    
    public void Init() {
        baseScoreF              = new SafeInt();
        actionScoreF            = new SafeInt();
        comboScoreF             = new SafeInt();
        blockScoreF             = new SafeInt();
        coinScoreF              = new SafeInt();
        itemScoreF              = new SafeInt();
        bonusScoreF             = new SafeInt();
        coinF                   = new SafeInt();
        coinBonusF              = new SafeFloat();
        comboF                  = new SafeInt();
        comboMaxF               = new SafeInt();
    } // Init();
    
    // 점수
    public int score {
        get {
            return baseScoreF.Get() + actionScoreF.Get() + comboScoreF.Get() + blockScoreF.Get() + coinScoreF.Get() + itemScoreF.Get() + bonusScoreF.Get();
        }
    }
    
    // 코인
    public int coin {
        get {
            // Fractional bonus coins count only once they add up to whole coins, e.g. 7 coins plus
            // a bonus of 2.7 gives 9.
            return coinF.Get() + Mathf.FloorToInt(coinBonusF.Get());
        }
    }
    
    // 콤보
    public int combo {
        get {
            return comboF.Get();
        }
    }
    
    /// <summary>
    /// 점수에 따른 증가된 수치 처리 
    /// </summary>
    public void IncrScore(int _n, bool _isBig = false) {
        int n                   = _n;
        
        // Only gains are doubled; a negative n is applied as it is.
        if(0 < n && doubleScore) {
            n                   *= 2;
        }
        
        baseScoreF.Incr(n);
        
        // Base score is clamped at zero and n becomes the amount actually removed. Example: base 5
        // and n of -8 give base -3, so n = -8 - (-3) = -5 and base resets to 0.
        if(baseScoreF.Get() < 0) {
            n                   -= baseScoreF.Get();
            baseScoreF.Reset(0);
        }
        
        if(_isBig == false) {
            ctlGame.SpawnNormalScoreMessage(n, ctlGame.ctlCar.pos);
        } else {
            ctlGame.SpawnBigScoreMessage(n, ctlGame.ctlCar.pos);
        }
        
        G.ED.DispatchEvent(EventCreator.ScoreEvent(ctlGame.ctlCar.pos, score, n));
    } // IncrScore();
    
    // 턴 제어
    void OnEvent_ActionTurn(EActionEvent _e) {
        DScore score            = null;
        
        // 액션 결과에 따른 점수 추가
        switch((ACTION_RESULT)_e.result) {
        case ACTION_RESULT.good:
            score               = Game.scores[(int)TYPE_SCORE.turn2];
            break;
        case ACTION_RESULT.great:
            score               = Game.scores[(int)TYPE_SCORE.turn3];
            break;
        default:
            score               = Game.scores[(int)TYPE_SCORE.turn1];
            break;
        }
        
        int n       = score.score;
        
        if(doubleScore) {
            n       *= 2;
        }
        
        // result10 is added after doubling, so it is never doubled; a total of zero or less is not
        // recorded.
        n           += _e.result10;
        
        if(0 < n) {
            actionScoreF.Incr(n);
            ctlGame.SpawnNormalScoreMessage(n, ctlGame.ctlCar.pos);
            G.ED.DispatchEvent(EventCreator.ScoreEvent(ctlGame.ctlCar.pos, score: this.score, addScore: n));
        }
    } // OnEvent_ActionTurn();

    // 콤보 제어
    void OnEvent_ActionCombo(EActionEvent _e) {
        // The combo message is shown even when the combo is 0.
        ctlGame.SpawnComboMessage(_e.combo);
        
        // The combo is set to the event's value rather than added to; the maximum seen is also
        // written to Game.result.comboMax.
        comboF.Reset(_e.combo);
        comboMaxF.Reset(Mathf.Max( comboMaxF.Get(), _e.combo ));
        Game.result.comboMax    = comboMaxF.Get();
        
        // 콤보에 따른 점수 처리
        int n       = 0 < _e.combo ? Game.scores[(int)TYPE_SCORE.combo].score * _e.combo : 0;
        
        if(Game.scores[(int)TYPE_SCORE.comboLimit].score < n) {
            n       = Game.scores[(int)TYPE_SCORE.comboLimit].score;
        }
        
        if(doubleScore) {
            n       *= 2;
        }
        
        if(0 < n) {
            comboScoreF.Incr(n);
            ctlGame.SpawnComboScoreMessage(n, ctlGame.ctlCar.pos);
            G.ED.DispatchEvent(EventCreator.ScoreEvent(ctlGame.ctlCar.pos, score: this.score, addScore: n));
        }
    } // OnEvent_ActionCombo();

    /// <summary>
    /// 점수 획득시
    /// </summary>
    void OnEvent_GetScore(EHitItemEvent _e) {
        // isBig: 크리스탈 점수 대폭 증가
        var n               = _e.isBig ? Game.scores[(int)TYPE_SCORE.itemScore2].score : Game.scores[(int)TYPE_SCORE.itemScore1].score;
        
        if (doubleScore) {
            n               *= 2;
        }
        
        // 점수 증가
        itemScoreF.Incr(n);
        ctlGame.SpawnNormalScoreMessage(n, ctlGame.ctlCar.pos);
        G.ED.DispatchEvent(EventCreator.ScoreEvent(ctlGame.ctlCar.pos, score: this.score, addScore: n));
    } // OnEvent_GetScore();

    void OnEvent_GetCoin(EHitItemEvent _e) {
        // Every coin also awards item score through OnEvent_GetScore, using the same isBig choice.
        OnEvent_GetScore(_e);
        
        // Captured before the increments so that the reported delta includes bonus coins. Example:
        // with coinGetScale 0.5 and a bonus of 0.5, a single coin takes the bonus to 1.0 and the
        // delta is 2.
        var oldCoin             = coin;
        var n                   = _e.isBig ? 10 : 1;
        
        // 코인 증가
        coinF.Incr(n);
        
        // 코인 추가 확률에 따른 처리
        if(0 < ctlGame.ctlCarParam.setting.coinGetScale) {
            coinBonusF.Incr(n * ctlGame.ctlCarParam.setting.coinGetScale);
        }
        
        G.ED.DispatchEvent(EventCreator.CoinEvent(ctlGame.ctlCar.pos, this.coin, this.coin - oldCoin));
    } // OnEvent_GetCoin();

    void OnEvent_GetBattery(EHitItemEvent _e) {

        var n                   = 2;

        if(_e.isBig) {
			// A big battery tops energy up to energyMax, but never grants less than 4 in that
			// case; e.g. energyMax 10 with 5 remaining grants 5, and with 9 remaining it grants 4.
			var remains			= ctlGame.ctlCarParam.setting.energyMax - ctlGame.ctlCarParam.energy.remains;
			if (remains <= 2) {				
				remains			= 4;
			}
            n                   = remains;
        } // fi

        // 여기서 더블 에너지를 적용시켜줌
        if(ctlGame.ctlCarParam.setting.IsDoubleEnergy() == true) {
            n                        *= 2;
        } // fi

        var incr                = ctlGame.ctlCarParam.energy.Incr(n);
        
        G.ED.DispatchEvent(EventCreator.BatteryChargeEvent(incr));
        
        // incr is treated as the energy actually applied, and whatever did not fit becomes score.
        if(n != incr) {
            // Integer division: n 4 and incr 1 give 3 / 2 = 1 heart's worth, so a single unit of
            // overflow scores nothing.
            var n2              = ((n - incr) / 2) * Game.scores[(int)TYPE_SCORE.heart].score;
            
            if(doubleScore) {
                n2              *= 2;
            }
            
            if(0 < n2) {
                itemScoreF.Incr(n2);
                ctlGame.SpawnBigScoreMessage(n2, ctlGame.ctlCar.pos);
                G.ED.DispatchEvent(EventCreator.ScoreEvent(ctlGame.ctlCar.pos, score: this.score, addScore: n2));
            }
        }
    } // OnEvent_GetBattery();

    void OnEvent_GetItem(EHitItemEvent _e) {
        // The alert appears only for a real item type, but itemRandom score is awarded either way.
        if(_e.itemType != TYPE_ITEM.none) {
            ctlGame.ShowItemAlert(_e.itemType, _e.effDuration);
        }
        
        var n                   = Game.scores[(int)TYPE_SCORE.itemRandom].score;
        
        if(doubleScore) {
            n *= 2;
        }
        
        itemScoreF.Incr(n);
        ctlGame.SpawnNormalScoreMessage(n, ctlGame.ctlCar.pos);
        G.ED.DispatchEvent(EventCreator.ScoreEvent(ctlGame.ctlCar.pos, score: this.score, addScore: n));
    } // OnEvent_GetItem();

    /// <summary>
    /// 장애물을 터치했을 경우
    /// </summary>
    void OnEvent_PressObstacle(EHitObstacleEvent _e) {
        int n                   = Game.scores[(int)TYPE_SCORE.npcPress].score;
        
        if(doubleScore) {
            n                   *= 2;
        }
        
        bonusScoreF.Incr(n);
        ctlGame.SpawnNormalScoreMessage(n, ctlGame.ctlCar.pos);
        G.ED.DispatchEvent(EventCreator.ScoreEvent(ctlGame.ctlCar.pos, score: this.score, addScore: n));
    } // OnEvent_PressObstacle();
    
    /// <summary>
    /// 보스에게 점수를 부여함
    /// </summary>
    private void OnFireSignResult(EGameEvent _e) {
        // Boss-attack score is not doubled and spawns no floating message; BonusScoreEvent carries
        // the bonus bucket's total, not the overall score.
        var n                   = Game.scores[(int)TYPE_SCORE.bossAttack].score;
        bonusScoreF.Incr(n);
        G.ED.DispatchEvent(EventCreator.BonusScoreEvent(this.bonusScoreF.Get(), n, _e.isFirst, _e.isFinal));
    } // OnFireSignResult();
} // class : ScoreManager
