/*
 * Three-way result callback: success with an object, failure with an int code, or exception text.
 */
using System;

namespace Math.Shared.Interface
{
    public interface IRequestCallback
    {
        void OnSuccess(System.Object obj);
        void OnFailed(int code);
        void OnException(String ex);
    }
}
