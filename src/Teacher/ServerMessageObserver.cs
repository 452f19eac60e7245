using Math.Shared.Interface;
using Math.Shared.Model;
using Xamarin.Forms;

namespace Math.Teacher
{
    /// <summary>
    /// Receives the messaging service's notifications, on its own thread, and hands the system ones
    /// to GlobalData on the main thread.
    /// </summary>
    public class ServerMessageObserver : IMessageObserver
    {
        public MessageType MessageType { get; set; } = MessageType.System;

        public void OnMessageReceived(Message message)
        {
        }

        public void OnSysNotificationReceived(MessageAttach attach)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                GlobalData.Current.RaiseNotifyMessageComming(attach);
                // A request or a message for the dean marks the 教务管理 button.
                if (attach.SubType == ImMessageSubType.ClassAdmin || attach.SubType == ImMessageSubType.CommonMessage)
                    GlobalData.Current.RaiseCommonMessageAdded(attach.Data);
                // A frozen account is signed out, and told why.
                if (attach.SubType == ImMessageSubType.AccountStop)
                {
                    App.ShowLogin();
                    Application.Current.MainPage.DisplayAlert("提示", attach.Msg, "确定");
                }
            });
        }
    }
}
