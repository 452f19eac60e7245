/*
 * Platform messaging contract covering setup and release, login and logout, push and notification
 * switches, and avatar and name updates. Login and the updates report their outcome through
 * IRequestCallback, and the manager holds an IMessageObserver.
 */
using System;

namespace Math.Shared.Interface
{
    public interface IMessagingManager
    {
        IMessageObserver MessageObserver { set; get; }

        void Init();
        void Release();
        void Login(IRequestCallback callback);
        void Logout();
        void SetPushNotificationEnable(bool enable);
        void UpdateAvatar(string avatarPath,IRequestCallback callback);
        void UpdateUserName(string name,IRequestCallback callback);
        void BackApplication();
        void RequestEnableNotify();
    }
}
