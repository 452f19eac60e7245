/*
 * Lists the message sessions that GlobalData holds and opens or removes them. MessageList is the
 * GlobalData collection itself, so changes made through GlobalData show here. Opening a session
 * first raises it as read, then shows it in the system message popup. Removing one only raises the
 * removal on GlobalData.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using FreshMvvm;
using Math.Shared.Model;
using Math.Shared.Service;

namespace Math.Teacher
{
    /// <summary>
    /// The sessions of GlobalData.MessageList: opening one reads it, and one can be removed.
    /// </summary>
    public class MessageListPageViewModel : FreshBasePageModel
    {
        /// <summary>
        /// Returns GlobalData's instance on every read, not a copy.
        /// </summary>
        public ObservableCollection<MessageListItem> MessageList => GlobalData.Current.MessageList;

        MessageListItem _lastTappedMessage;
        public MessageListItem LastTappedMessage
        {
            set
            {
                if (Equals(_lastTappedMessage, value)) return;
                _lastTappedMessage = value;
                RaisePropertyChanged();
            }
            get { return _lastTappedMessage; }
        }

        public ICommand OpenCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            var session = LastTappedMessage;
            if (session != null)
            {
                // Raised before the popup opens, so the session counts as read even if the popup
                // is dismissed at once.
                GlobalData.Current.RaiseReadMessage(session.SessionId);
                await (CoreMethods as PopupablePageModelCoreMethods).PushPopupPageModel<SystemMessagePageViewModel>(session);
            }
            tcs.SetResult(true);
        });

        public ICommand RemoveCommand => new FreshAwaitCommand((obj, tcs) =>
        {
            // The parameter must be the MessageListItem. Only its SessionId is passed on.
            GlobalData.Current.RaiseSessionRemoved(((MessageListItem)obj).SessionId);
            tcs.SetResult(true);
        });

        public ICommand BackCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            await CoreMethods.PopPageModel();
            tcs.SetResult(true);
        });
    }
}
