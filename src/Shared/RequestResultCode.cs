/*
 * Request outcome codes. Several reuse HTTP status numbers, and ErrorLoginState and Offline are
 * negative.
 */
using System;

namespace Math.Shared
{
    public enum RequestResultCode
    {
        Success = 200,
        AccountStop = 301,
        Unauthorized = 401,
        NotFound = 404,
        ErrorVersion = 201,
        ErrorParam=414,//请求参数或者数据格式不正确
        ErrorServer=500,//服务器错误
        ErrorIm=503,
        NeeConfirm=801,
        ErrorLoginState=-100,
        Offline=-200
    }
}
