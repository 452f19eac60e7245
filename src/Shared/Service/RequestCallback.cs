using System;
using Math.Shared.Interface;

namespace Math.Shared.Service
{
    /// <summary>
    /// An IRequestCallback made of what to do on success and on failure (a code or an exception's text).
    /// </summary>
    public class RequestCallback : IRequestCallback
    {
        readonly Action<object> _success;
        readonly Action<string> _failure;

        public RequestCallback(Action<object> success, Action<string> failure)
        {
            _success = success;
            _failure = failure;
        }

        public void OnSuccess(object obj) => _success(obj);

        public void OnFailed(int code) => _failure(code.ToString());

        public void OnException(string ex) => _failure(ex);
    }
}
