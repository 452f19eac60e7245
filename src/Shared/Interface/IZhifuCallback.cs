/*
 * Callback that receives a result string together with the ZhiFuPlatform it belongs to.
 */
using System;
using Math.Shared.Model;

namespace Math.Shared.Interface
{
    public interface IZhifuCallback
    {
        void OnResult(String result,ZhiFuPlatform platform);
    }
}
