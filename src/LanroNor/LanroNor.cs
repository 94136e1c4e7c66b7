using UnityEngine;

namespace LanroNor
{
    /// <summary>
    /// 初始化状态
    /// </summary>
    public enum InitState {
        /// <summary>
        /// 初始化成功
        /// </summary>
        SUCCESS,

        /// <summary>
        /// 初始化失败
        /// </summary>
        FAIL,
    }

    /// <summary>
    /// 登录状态
    /// </summary>
	public enum LoginState {
        /// <summary>
        /// 登录成功
        /// </summary>
        SUCCESS,

        /// <summary>
		/// 登录失敗
		/// </summary>
        FAIL,

        /// <summary>
        /// 取消登录
        /// </summary>
        CANCEL,

        /// <summary>
        /// 异地登陆的情况下，提示用户重新登录
        /// </summary>
		RELOGIN,
    }

    /// <summary>
    /// 支付状态
    /// </summary>
    public enum PaymentState {
        /// <summary>
        /// 购买成功
        /// </summary>
        SUCCESS,

        /// <summary>
        /// 购买成功，平台发生错误，使用替代的订单提交
        /// </summary>
        SUCCESS_REPLACEMENT,

        /// <summary>
        /// 购买失败，由平台报错所返回的错误
        /// </summary>
        FAIL,

        /// <summary>
        /// 购买失败，获取订单号失败
        /// </summary>
        FAIL_GET_ORDERNO,

        /// <summary>
        /// 购买失败，订单号重复
        /// </summary>
        FAIL_REPEAT,

        /// <summary>
        /// 购买失败，原因未知
        /// </summary>
        FAIL_UNKNOWN,

        /// <summary>
        /// 取消购买
        /// </summary>
        CANCEL,

        /// <summary>
        /// 等待支付, 在某些支付情况下無法立刻取得結果
        /// </summary>
        WAITING,
    }

    /// <summary>
    /// 查询状态
    /// </summary>
    public enum QueryOrderState {
        /// <summary>
        /// 查询成功
        /// </summary>
        SUCCESS,

        /// <summary>
        /// 查询失败
        /// </summary>
        FAIL,

        /// <summary>
        /// 交易处理中
        /// </summary>
        DEALING,

        /// <summary>
        /// 交易状态未知
        /// </summary>
        UNKNOWN
    }

    /// <summary>
    /// 切换账号状态
    /// </summary>
    public enum SwitchAccountState {
        /// <summary>
        /// 切换账号成功
        /// </summary>
        SUCCESS,
        /// <summary>
        /// 切换账号失败
        /// </summary>
        FAIL,
        /// <summary>
        /// 取消切换账号
        /// </summary>
        CANCEL
    }

    /// <summary>
    /// 广告播放状态
    /// </summary>
    public enum AdState {
        /// <summary>
        /// 播放失败
        /// </summary>
        FAIL,
        /// <summary>
        /// 可播放，但是还没开始加载
        /// </summary>
        SHOW,
        /// <summary>
        /// 广告点击
        /// </summary>
        CLICK,
        /// <summary>
        /// 关闭按钮可用，用户可跳过广告
        /// </summary>
        CLOSE,
        /// <summary>
        /// 至少播放了一部分
        /// </summary>
        FINISH,
        /// <summary>
        /// 短时期内没有广告策略
        /// </summary>
        NO_PLAYABLE_AD,
        /// <summary>
        /// 加载好廣告，可用 HasAdLoad() 判定是否已經加載好
        /// </summary>
        LOADED
    }

    /// <summary>
    /// 回调接口
    /// </summary>
    public interface IY2GameDelegate
    {
        /// <summary>
        /// 平台不支持该方法
        /// </summary>
        /// <param name="message">消息</param>
        void OnNotSupported(string message);

        /// <summary>
        /// 调用方法失败
        /// </summary>
        /// <param name="message">消息</param>
        void OnError(string message);

        /// <summary>
        /// 初始化SDK的回调
        /// </summary>
        /// <param name="state">初始化SDK的状态</param>
        void OnInit(InitState state);

        /// <summary>
        /// 登录帐号的结果回调
        /// </summary>
        /// <param name="state">登录账号的状态</param>
        /// <param name="message">消息</param>
        void OnLogin(LoginState state, string message);

        /// <summary>
        /// 支付返回结果
        /// </summary>
        /// <param name="state">支付状态</param>
        /// <param name="message">消息</param>
        void OnPayment(PaymentState state, string message);

        /// <summary>
        /// 切换账号返回结果
        /// </summary>
        /// <param name="state">切换账号状态</param>
        /// <param name="message">消息</param>
        void OnSwitchAccount(SwitchAccountState state, string message);

        /// <summary>
        /// 查询订单返回结果
        /// </summary>
        /// <param name="state">查询订单状态</param>
        /// <param name="message">消息</param>
        void OnQueryOrder(QueryOrderState state, string message);


        /// <summary>
        /// 广告播放返回结果
        /// </summary>
        /// <param name="state">广告状态</param>
        /// <param name="message">消息</param>
        void OnAd(AdState state, string message);
    }
}
