/*
 * Hands a data string and a ZhiFuPlatform to an implementation, which answers through
 * IZhifuCallback.
 */
using System;
using Math.Shared.Model;

namespace Math.Shared.Interface
{
    public interface IZhiFuManager
    {
        void OnPay(String data, ZhiFuPlatform platform, IZhifuCallback callback);
    }
}
