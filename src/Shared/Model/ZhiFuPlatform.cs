/*
 * Lists Alipay, WechatPay and iOSIap as platforms, with None as the zero default.
 */
using System;

namespace Math.Shared.Model
{
    public enum ZhiFuPlatform
    {
        None = 0,
        Alipay = 1,
        WechatPay = 2,
        iOSIap = 3
    }
}
