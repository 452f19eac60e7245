/*
 * Receiver contract for incoming Message objects and MessageAttach system notifications, with a
 * settable MessageType property.
 */
using System;
using Math.Shared.Model;

namespace Math.Shared.Interface
{
    public interface IMessageObserver
    {
        MessageType MessageType { set; get; }
        
        void OnMessageReceived(Message message);
        void OnSysNotificationReceived(MessageAttach attach);
    }
}
