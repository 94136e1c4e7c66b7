/*
 * Defines the data types exchanged with the Android side, the integer result codes it sends, and
 * two receivers that turn those codes into IY2GameDelegate calls. On Android, a Java-interface
 * proxy gets onMessage(code, message) and maps each known code to a delegate method and state
 * value. On iOS, a MonoBehaviour gets the code as text, handles only ad events, and sends a fixed
 * ad type string in place of a message. Codes neither receiver matches are ignored.
 */
using UnityEngine;

namespace LanroNor
{
	/// <summary>
	/// 订单信息：CP订单号、游戏服订单号、渠道订单号。
	/// </summary>
	public class OrderInfo{
		/// <summary>
		/// JallaVexControl.OnPayment sets this from the cpOrder JSON value; chOrderId below comes
		/// from sTradeOrder.
		/// </summary>
		public string cpOrderId;
		public string y2OrderId;
		public string chOrderId;
		public string extendInfo;
	}
	
    /// <summary>
    /// 商品信息。
    /// </summary>
    public class ProductInfo
    {
        /// <summary>
        /// money and count are strings, and _Pay sends them as-is, so number formatting is up to
        /// the caller.
        /// </summary>
        public string money;
        public string productId;
        public string productName;
        public string productDesc;
        public string count;     
        public string productUnit;
        public string orderNo;
        public string extendInfo;
    }

    /// <summary>
    /// 玩家账号信息：Y2Game账号ID、访问令牌。
    /// </summary>
    public class UserInfo
    {
        /// <summary>
        /// Set from the uid and token keys of a successful login's JSON.
        /// </summary>
        public string uid;
        public string token;
    }

    /// <summary>
    /// 回调业务代码
    /// </summary>
    public class ResponseCode
    {
        /// <summary>
        ///  方法不支持
        /// </summary>
        public const int METHOD_NOT_SUPPORTED = -2;
        /// <summary>
        ///  参数错误
        /// </summary>
        public const int PARAM_ERROR = -1;
        /// <summary>
        ///  初始化成功
        /// </summary>
        public const int INIT_SUCCESS = 1;
        /// <summary>
        ///  初始化失败
        /// </summary>
        public const int INIT_FAIL = 2;
        /// <summary>
        ///  登录成功
        /// </summary>
        public const int LOGIN_SUCCESS = 11;
        /// <summary>
        ///  登录失败
        /// </summary>
        public const int LOGIN_FAIL = 12;
        /// <summary>
        ///  登录取消
        /// </summary>
        public const int LOGIN_CANCEL = 13;
        /// <summary>
        ///  支付完成
        /// </summary>
        public const int PAYMENT_SUCCESS = 31;
        /// <summary>
        ///  已购商品重复购买
        /// </summary>
        public const int REPLACEMENT_SUCCESS = 32;
        /// <summary>
        ///  支付失败
        /// </summary>
        public const int PAYMENT_FAIL = 33;
        /// <summary>
        ///  查询订单号失败
        /// </summary>
        public const int PAYMENT_FAIL_GET_ORDERNO = 34;
        /// <summary>
        ///  重复购买商品
        /// </summary>
        public const int PAYMENT_FAIL_REPEAT = 35;
        /// <summary>
        ///  支付结果未知
        /// </summary>
        public const int PAYMENT_FAIL_UNKNOWN = 36;
        /// <summary>
        ///  支付中
        /// </summary>
        public const int PAYMENT_WAITING = 41;
        /// <summary>
        ///  支付取消
        /// </summary>
        public const int PAYMENT_CANCEL = 42;
        
        /// <summary>
        ///  玩家信息验证通过（验证蜂蛛Token）
        /// </summary>
        public const int USERINFO_VALID = 61;

        /// <summary>
        ///  切换账号成功
        /// </summary>
        public const int ACCOUNTSWITCH_SUCCESS = 81;
        /// <summary>
        ///  切换账号失败
        /// </summary>
        public const int ACCOUNTSWITCH_FAIL = 82;
        /// <summary>
        ///  切换账号取消
        /// </summary>
        public const int ACCOUNTSWITCH_CANCEL = 83;

        /// <summary>
        ///  游戏内退出
        /// </summary>
        public const int EXIT_GAME = 91;

        /// <summary>
        ///  查询订单状态成功（已支付）
        /// </summary>
        public const int QUERY_ORDER_STATUS_SUCCESS = 101;
        /// <summary>
        ///  查询订单状态失败（不存在订单号）
        /// </summary>
        public const int QUERY_ORDER_STATUS_FAIL = 102;
        /// <summary>
        ///  查询订单状态处理中（订单还未付款）
        /// </summary>
        public const int QUERY_ORDER_STATUS_DEALING = 103;
        /// <summary>
        ///  未知错误
        /// </summary>
        public const int QUERY_ORDER_STATUS_UNKNOWN = 104;

		/// <summary>
		/// 兑换码记过与描述信息
		/// </summary>
		public const int ONGIFT_RESULT = 112;
        
        /// <summary>
        ///  广告播出
        /// </summary>
        public const int AD_EVENT_SHOW = 371;
        /// <summary>
        ///  广告关闭
        /// </summary>
        public const int AD_EVENT_CLOSE = 372;
        /// <summary>
        ///  广告被点击
        /// </summary>
        public const int AD_EVENT_CLICK = 373;
        /// <summary>
        ///  广告加载失败
        /// </summary>
        public const int AD_EVENT_FAIL = 374;
        /// <summary>
        ///  视频广告播出完毕
        /// </summary>
        public const int AD_EVENT_FINISH = 375;
        /// <summary>
        ///  当前无广告
        /// </summary>
        public const int AD_EVENT_NO_PLAYABLE_AD = 376;
        /// <summary>
        ///  当前广告已加载完成
        /// </summary>
        public const int AD_EVENT_LOADED = 377;

        /// <summary>
        /// Ad type strings. The iOS receiver sends the VIDEOAD value as the message for every ad
        /// event it handles.
        /// </summary>
        public const string AD_TYPE_BANNER = "BANNER";
        public const string AD_TYPE_INTERSTITIALAD = "INTERSTITIALAD";
        public const string AD_TYPE_VIDEOAD = "VIDEOAD";
    }

    /// <summary>
    /// Android回调实现接口
    /// </summary>
    public class JallaVexCallbackImpl_Android : AndroidJavaProxy
    {
        /// <summary>
        /// Receives every translated result; the constructor sets it once.
        /// </summary>
        private IY2GameDelegate jallaVexDelegate;

        /// <summary>
        /// AndroidJavaProxy implements the Java interface named here, and the Java side calls
        /// onMessage on this object through that interface.
        /// </summary>
        public JallaVexCallbackImpl_Android(IY2GameDelegate jallaVexDelegate) : base("com.nordatec.cubieadventure.jallavex.JallaVexCallback")
        {
            this.jallaVexDelegate = jallaVexDelegate;
        }

        /// <summary>
        /// Maps codes to delegate calls: -2 goes to OnNotSupported, -1 to OnError, 1 and 2 to
        /// OnInit, 11 to 13 and 61 to OnLogin, 31 to 36 and 41 to 42 to OnPayment, 81 to 83 to
        /// OnSwitchAccount, 101 to 104 to OnQueryOrder, and 371 to 377 to OnAd. For example, code
        /// 32 becomes OnPayment(SUCCESS_REPLACEMENT, message). The init codes drop the message.
        /// </summary>
        public void onMessage(int code, string message)
        {
            switch(code)
            {
                // 不支持的方法
                case ResponseCode.METHOD_NOT_SUPPORTED:
                    jallaVexDelegate.OnNotSupported(message);
                    break;
                // 参数错误
                case ResponseCode.PARAM_ERROR:
                    jallaVexDelegate.OnError(message);
                    break;
                // 初始化成功
                case ResponseCode.INIT_SUCCESS:
                    jallaVexDelegate.OnInit(InitState.SUCCESS);
                    break;
                // 初始化失败
                case ResponseCode.INIT_FAIL:
                    jallaVexDelegate.OnInit(InitState.FAIL);
                    break;
                // 登录成功
                case ResponseCode.LOGIN_SUCCESS:
                    jallaVexDelegate.OnLogin(LoginState.SUCCESS, message);
                    break;
                // 登录失败
                case ResponseCode.LOGIN_FAIL:
                    jallaVexDelegate.OnLogin(LoginState.FAIL, message);
                    break;
                // 登录取消
                case ResponseCode.LOGIN_CANCEL:
                    jallaVexDelegate.OnLogin(LoginState.CANCEL, message);
                    break;

				// 玩家信息验证通过
				case ResponseCode.USERINFO_VALID:
					// Code 61 is reported as a login with state RELOGIN, so
					// JallaVexControl.OnLogin sets isLoggedIn false and does not parse user info
					// for it.
					jallaVexDelegate.OnLogin(LoginState.RELOGIN, message);
					break;

                // 支付完成
                case ResponseCode.PAYMENT_SUCCESS:
                    jallaVexDelegate.OnPayment(PaymentState.SUCCESS, message);
                    break;
                // 已购商品重复购买
                case ResponseCode.REPLACEMENT_SUCCESS:
                    jallaVexDelegate.OnPayment(PaymentState.SUCCESS_REPLACEMENT, message);
                    break;
                // 支付失败
                case ResponseCode.PAYMENT_FAIL:
                    jallaVexDelegate.OnPayment(PaymentState.FAIL, message);
                    break;
                // 查询订单号失败
                case ResponseCode.PAYMENT_FAIL_GET_ORDERNO:
                    jallaVexDelegate.OnPayment(PaymentState.FAIL_GET_ORDERNO, message);
                    break;
                // 重复购买商品
                case ResponseCode.PAYMENT_FAIL_REPEAT:
                    jallaVexDelegate.OnPayment(PaymentState.FAIL_REPEAT, message);
                    break;
                // 支付结果未知
                case ResponseCode.PAYMENT_FAIL_UNKNOWN:
                    jallaVexDelegate.OnPayment(PaymentState.FAIL_UNKNOWN, message);
                    break;
                // 支付取消
                case ResponseCode.PAYMENT_CANCEL:
                    jallaVexDelegate.OnPayment(PaymentState.CANCEL, message);
                    break;
                // 支付中
                case ResponseCode.PAYMENT_WAITING:
                    jallaVexDelegate.OnPayment(PaymentState.WAITING, message);
                    break;

                // 切换账号成功
                case ResponseCode.ACCOUNTSWITCH_SUCCESS:
                    jallaVexDelegate.OnSwitchAccount(SwitchAccountState.SUCCESS, message);
                    break;
                // 切换账号失败
                case ResponseCode.ACCOUNTSWITCH_FAIL:
                    jallaVexDelegate.OnSwitchAccount(SwitchAccountState.FAIL, message);
                    break;
                // 切换账号取消
                case ResponseCode.ACCOUNTSWITCH_CANCEL:
                    jallaVexDelegate.OnSwitchAccount(SwitchAccountState.CANCEL, message);
                    break;

                // Exit code 91 is matched but forwards nothing to the delegate.
                case ResponseCode.EXIT_GAME:
                    break;
                        
                // 查询订单状态成功
                case ResponseCode.QUERY_ORDER_STATUS_SUCCESS:
                    jallaVexDelegate.OnQueryOrder(QueryOrderState.SUCCESS, message);
                    break;
                // 查询订单状态失败
                case ResponseCode.QUERY_ORDER_STATUS_FAIL:
                    jallaVexDelegate.OnQueryOrder(QueryOrderState.FAIL, message);
                    break;
                // 查询订单状态处理中
                case ResponseCode.QUERY_ORDER_STATUS_DEALING:
                    jallaVexDelegate.OnQueryOrder(QueryOrderState.DEALING, message);
                    break;
                // 查询订单状态未知
                case ResponseCode.QUERY_ORDER_STATUS_UNKNOWN:
                    jallaVexDelegate.OnQueryOrder(QueryOrderState.UNKNOWN, message);
                    break;

                // 广告播出
                case ResponseCode.AD_EVENT_SHOW:
                    jallaVexDelegate.OnAd(AdState.SHOW, message);
                    break;
                // 广告关闭
                case ResponseCode.AD_EVENT_CLOSE:
                    jallaVexDelegate.OnAd(AdState.CLOSE, message);
                    break;
                // 广告被点击
                case ResponseCode.AD_EVENT_CLICK:
                    jallaVexDelegate.OnAd(AdState.CLICK, message);
                    break;
                // 广告加载失败
                case ResponseCode.AD_EVENT_FAIL:
                    jallaVexDelegate.OnAd(AdState.FAIL, message);
                    break;
                // 视频广告播出完毕
                case ResponseCode.AD_EVENT_FINISH:
                    jallaVexDelegate.OnAd(AdState.FINISH, message);
                    break;
                // 当前无广告
                case ResponseCode.AD_EVENT_NO_PLAYABLE_AD:
                    jallaVexDelegate.OnAd(AdState.NO_PLAYABLE_AD, message);
                    break;
                // 当前广告已加载完成
                case ResponseCode.AD_EVENT_LOADED:
                    jallaVexDelegate.OnAd(AdState.LOADED, message);
                    break;
                // Any other code, such as ONGIFT_RESULT 112, is dropped without notice.
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// iOS回调实现接口
    /// </summary>
    public class JallaVexCallbackImpl_iOS : MonoBehaviour
    {
        /// <summary>
        /// Init must run before any onMessage that matches a handled code, since those calls go
        /// through this field.
        /// </summary>
        private IY2GameDelegate jallaVexDelegate;

        public void Init(IY2GameDelegate jallaVexDelegate)
        {
            this.jallaVexDelegate = jallaVexDelegate;
        }

        /// <summary>
        /// The code arrives as text and is parsed with int.Parse, which throws on anything that is
        /// not a whole number. Only ad codes 371 to 375 and 377 are handled, and every one sends
        /// the video ad type instead of a message.
        /// </summary>
        public void onMessage(string code)
        {
            switch(int.Parse(code))
            {
                // 广告播出
                case ResponseCode.AD_EVENT_SHOW:
                    jallaVexDelegate.OnAd(AdState.SHOW, ResponseCode.AD_TYPE_VIDEOAD);
                    break;
                // 广告关闭
                case ResponseCode.AD_EVENT_CLOSE:
                    jallaVexDelegate.OnAd(AdState.CLOSE, ResponseCode.AD_TYPE_VIDEOAD);
                    break;
                // 广告被点击
                case ResponseCode.AD_EVENT_CLICK:
                    jallaVexDelegate.OnAd(AdState.CLICK, ResponseCode.AD_TYPE_VIDEOAD);
                    break;
                // 广告加载失败
                case ResponseCode.AD_EVENT_FAIL:
                    jallaVexDelegate.OnAd(AdState.FAIL, ResponseCode.AD_TYPE_VIDEOAD);
                    break;
                 // 视频广告播出完毕
                case ResponseCode.AD_EVENT_FINISH:
                     jallaVexDelegate.OnAd(AdState.FINISH, "VIDEOAD");
                     break;
                 // 当前广告已加载完成
                case ResponseCode.AD_EVENT_LOADED:
                     jallaVexDelegate.OnAd(AdState.LOADED, "VIDEOAD");
                     break;
                // Non-ad codes, including init and payment results, are ignored on iOS.
                default:
                    break;
            }
        }
    }
}
