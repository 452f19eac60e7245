/*
 * Sharing contract that takes a picture URL, returns a bool and exposes an IShareManager property.
 */
using System;

namespace Math.Shared.Interface
{
    public interface IShareManager
    {
        IShareManager ShareManager { set; get; }
        bool ShareMessage(string PicUrl);
    }
}
