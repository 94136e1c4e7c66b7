/*
 * Parses stack-trace text into per-frame dictionaries and readable lines, and declares analytics
 * event names and overridable tracking hooks. AnalyticService builds its static impl as
 * AnalyticServiceJallaVex and defines user and purchase record types. ParseStackTrace splits the
 * trace into lines, picks a frame pattern from the first line, and runs ParseFrameString with that
 * pattern on every line; ParseStackTraceToString formats the resulting frames. AnalyticServiceImpl
 * is the base class, and every one of its tracking methods has an empty body.
 */
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.Linq;
using System.Collections.Generic;
using System.IO;

public sealed class AnalyticService
{
    public class DAnalyticUser
    {
        public bool isNew;
        public string uid;
    }

    public class DAnalyticPurchase
    {
        public string productId;
        public string payload;
        public string orderId;
        public string store;
        public string currency;
        public float price;
    }

    /// <summary>
    /// Created once in the static constructor; callers reach the tracking methods through this
    /// field.
    /// </summary>
    public static readonly AnalyticServiceImpl impl;

    /// <summary>
    /// Frames are split only on Environment.NewLine, so a trace whose lines end differently (for
    /// example \n where NewLine is \r\n) stays a single line.
    /// </summary>
    private static readonly string[] StringDelimiters = { System.Environment.NewLine };
    /// <summary>
    /// Matches an optional space and a parenthesised argument list; the greedy .* runs to the last
    /// closing parenthesis it can still match.
    /// </summary>
    private static readonly string FrameArgsRegex = "\\s?\\(.*\\)";
    /// <summary>
    /// class takes the non-space run before the last dot that is followed by a dot-free method
    /// name: for "Game.Player.Move (int)" class is "Game.Player" and method is "Move".
    /// </summary>
    private static readonly string FrameRegexWithoutFileInfo = "(?<class>[^\\s]+)\\.(?<method>[^\\s\\.]+)" + FrameArgsRegex;
    /// <summary>
    /// Appends a space, anything, a last / or | or \ separator, then the file name, a colon and
    /// digits: for "Game.Player.Move () (at Assets/Scripts/Player.cs:42)" the args part is "()",
    /// file is "Player.cs" and line is "42".
    /// </summary>
    private static readonly string FrameRegexWithFileInfo = FrameRegexWithoutFileInfo + " .*[/|\\\\](?<file>.+):(?<line>\\d+)";
    private static readonly string MonoFilenameUnknownString = "<filename unknown>";

    static AnalyticService()
    {
        impl = new AnalyticServiceJallaVex();
    }

    /// <summary>
    /// Split is called on the argument directly, so a null trace throws; any text whose first line
    /// fits neither pattern yields an empty array.
    /// </summary>
    public static Dictionary<string,string>[] ParseStackTrace(string stackTrace) 
    {
        List<Dictionary<string,string>> list = new List<Dictionary<string, string>>();
        string[] frameArr = stackTrace.Split(StringDelimiters, System.StringSplitOptions.None);
        if (frameArr.Length < 1) {
            return list.ToArray();
        }

        string regexStr = null;
        // Only the first line decides the format, and it must match exactly once; an empty trace
        // splits into one empty string, matches neither pattern and returns no frames even if
        // later lines would match.
        if (Regex.Matches(frameArr[0], FrameRegexWithFileInfo).Count == 1) { // We're on iOS or Android
            regexStr = FrameRegexWithFileInfo;
        } else if (Regex.Matches(frameArr[0], FrameRegexWithoutFileInfo).Count == 1) { // This is the default for Mono
            regexStr = FrameRegexWithoutFileInfo;            
        } else {
            return list.ToArray();
        }

        // Lines that don't match the chosen pattern, such as blank trailing lines, are skipped and
        // the loop continues.
        foreach (string frame in frameArr) {
            Dictionary<string,string> frameInfo = ParseFrameString(regexStr, frame);
            if (frameInfo == null) {
                continue;
            }
            list.Add(frameInfo);
        }               

        return list.ToArray();
    }

    public static string ParseStackTraceToString(string stackTrace) 
    {
        StringWriter str = new StringWriter();
        Dictionary<string,string>[] framesArr = ParseStackTrace(stackTrace);

        foreach(Dictionary<string,string> framesInfo in framesArr) 
        {
            // Every dictionary from ParseFrameString has all four keys, so these lookups don't
            // throw; the frame above prints as "<Player.cs, L42> Game.Player:: Move" followed by
            // \n.
            str.Write("<{0}, L{1}> {2}:: {3}\n", framesInfo["file"],framesInfo["line"],framesInfo["class"],framesInfo["method"]);
        }

        return str.ToString();
    }

    public static string ParseStackTraceToString(string name, string reason, string stackTrace) 
    {
        return ParseStackTraceToString(stackTrace);
    }

    private static Dictionary<string,string> ParseFrameString(string regex, string frame) 
    {
        // Only the first match in the line is used.
        MatchCollection matches = Regex.Matches(frame, regex);
        if (matches.Count < 1) {
            return null;
        }

        Match match = matches[0];

        if( !match.Groups["class"].Success ||
            !match.Groups["method"].Success )
        {
            return null;
        }

        // Try to see if this frame line has a ": filepath.ext:line" part. 
        // IF NOT then use the type name as the file name instead and set the line=0
        string file = match.Groups["file"].Success ? match.Groups["file"].Value : match.Groups["class"].Value;
        // With the file-less pattern, "Game.Player.Move ()" has no file or line groups, so file
        // becomes "Game.Player" and line "0".
        string line = match.Groups["line"].Success ? match.Groups["line"].Value : "0";

        // Mono in Editor workaround
        if(file == MonoFilenameUnknownString)
        {
            file = match.Groups["class"].Value;
            line = "0";
        }

        // Always holds the keys class, method, file and line, which ParseStackTraceToString reads.
        Dictionary<string,string> frameInfo = new Dictionary<string,string>();
        frameInfo.Add("class", match.Groups["class"].Value);
        frameInfo.Add("method", match.Groups["method"].Value);
        frameInfo.Add("file", file);
        frameInfo.Add("line", line);
        return frameInfo;
    }
}

public class AnalyticServiceImpl
{
    //custom event
    public static readonly string EVENT_ERROR_CLIENT     = "ERROR_CLIENT";
    public static readonly string EVENT_ERROR_SEREVR     = "ERROR_SEREVR";
    public static readonly string EVENT_CUSTOM_EXCEPTION = "CUSTOM_EXCEPTION";

    public static readonly string EVENT_LOGIN            = "LOGIN";
    public static readonly string EVENT_PAGE_VIEW        = "PAGE_VIEW";

    public static readonly string EVENT_PROMOTION_CLICK     = "PROMOTION_CLICK";
    public static readonly string EVENT_PROMOTION_INSTALLED = "PROMOTION_INSTALLED";

    public static readonly string EVENT_SOCIAL           = "SOCIAL";
    public static readonly string EVENT_WATCH            = "WATCH";
    public static readonly string EVENT_WATCH_COMPLETE   = "WATCH_COMPLETE";
    public static readonly string EVENT_BUY              = "BUY";
    public static readonly string EVENT_BUY_COMPLETE     = "BUY_COMPLETE";
    public static readonly string EVENT_USE              = "USE";
    public static readonly string EVENT_PURCHASING       = "PURCHASING";

    public static readonly string EVENT_TUTORIAL_COMPLETE = "TUTORIAL_COMPLETE";

    public static readonly string EVENT_GAME_PLAYING     = "GAME_PLAYING";
    public static readonly string EVENT_GAME_CLEAR       = "GAME_CLEAR";

    public static readonly string EVENT_ADV_PLAYING      = "ADV_PLAYING";
    public static readonly string EVENT_ADV_CLEAR        = "ADV_CLEAR";

    public static readonly string EVENT_CRA_PLAYING      = "CRA_PLAYING";
    public static readonly string EVENT_CRA_CLEAR        = "CRA_CLEAR";

    public static readonly string EVENT_RAC5_PLAYING     = "RAC5_PLAYING";
    public static readonly string EVENT_RAC5_CLEAR       = "RAC5_CLEAR";

    public static readonly string EVENT_RAC2_PLAYING     = "RAC2_PLAYING";
    public static readonly string EVENT_RAC2_CLEAR       = "RAC2_CLEAR";

    /// <summary>
    /// No initializer, so both stay null until something assigns them.
    /// </summary>
    public AnalyticService.DAnalyticUser        user;
    public AnalyticService.DAnalyticPurchase    purchase;

    public virtual void Init()
    {
        
    }

    public virtual void SetUserId(string uid, string name = null)
    {
    }

    // 페이지 추적
    public virtual void TrackPage(string page)
    {
        
    }

    // 에러
    public virtual void TrackClientError( string code, string where, string desc = "" )
    {
    }

    // 에러
    public virtual void TrackServerError( string code, string where, string desc = "" )
    {
    }

    /// <summary>
    /// Two overloads take the trace either as text, the form AnalyticService.ParseStackTrace
    /// accepts, or as a System.Diagnostics.StackTrace object.
    /// </summary>
    public virtual void RecordCustomException(string name, string reason, string stackTrace)
    {
    }

    public virtual void RecordCustomException(string name, string reason, StackTrace stackTrace)
    {
    }

    // 로그인
    public virtual void TrackLogin(string platformType, string gameId)
    {
    }

    // 홍보 배너
    public virtual void TrackPromotionClickDownload( string appId )
    {
    }

    public virtual void TrackPromotionInstalled( string appId )
    {
    }

    // UI 튜토리얼
    public virtual void TrackUIFlowTutorial( int tutorialId )
    {
    }

    // 스테이지 튜토리얼
    public virtual void TrackUIStageTutorial( int stageId )
    {
    }

    // 인게임 튜토리얼
    public virtual void TrackInGameTutorial( int stageId, int tutorialId )
    {

    }

    // 인게임 튜토리얼 시작
    public virtual void TrackInGameTutorialStart( int stageId, int tutorialId )
    {
        
    }

    // 인게임 튜토리얼 종료
    public virtual void TrackInGameTutorialEnd( int stageId, int tutorialId )
    {
        
    }

    // 모험
    public virtual void TrackAdventurePlaying( int stageId )
    {
        
    }

    public virtual void TrackAdventureClear( int stageId, bool clear, int score, int time, int star, string mission )
    {
        
    }

    // 광란
    public virtual void TrackCrazyPlaying( int crazyId, int step )
    {
        
    }

    public virtual void TrackCrazyClear( int crazyId, int step, bool clear, int score, int time )
    {
        
    }

    // 대회
    public virtual void TrackRace5Playing( int leagueId, int stageId )
    {
        
    }

    public virtual void TrackRace5Clear( int leagueId, int stageId, bool clear, int score, int time, int rank )
    {
        
    }

    // 대전
    public virtual void TrackRace2Playing( TYPE_PVP type, int stageId )
    {
        
    }

    public virtual void TrackRace2Clear( TYPE_PVP type, int stageId, bool clear, int score, int time, int rank, int turn )
    {
        
    }

    // 소셜
    public virtual void TrackSocial( string action, int amount = 1 )
    {
        
    }

    // 광고, 동영상 보여주기
    public virtual void TrackWatch( string scene, string code = "" )
    {
        
    }

    // 광고, 동영상 보여주기 완료
    public virtual void TrackWatchComplete( string scene, string code = "" )
    {
        
    }

    // 구입
    public virtual void TrackBuy( string name, int amount = 1, string where = "" )
    {
        
    }

    // 구입 완료
    public virtual void TrackBuyComplete( string name, int amount = 1, string where = "" )
    {
        
    }

    // 사용
    public virtual void TrackUse( string name, int amount = 1, string where = "" )
    {
        
    }

    // 구매 요청
    public virtual void TrackPurchasing( string productId, float price, string payload )
    {
        
    }

    // 구매 완료
    public virtual void TrackPurchaseComplete( string productId, float price)
    {
        
    }
}
