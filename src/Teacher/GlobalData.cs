using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using PropertyChanged;



using System.Runtime.CompilerServices;
using Math.Shared;
using Math.Shared.Service;
using System.Collections.ObjectModel;
using Math.Shared.Interface;
using Math.Shared.Model;
using Xamarin.Forms;
namespace Math.Teacher
{
    /// <summary>
    /// Process-wide shared state, reached through Current. The constructor is private, so Init is
    /// the only place an instance is created.
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class GlobalData : INotifyPropertyChanged
    {
        private ObservableCollection<MessageListItem> _messageList = new ObservableCollection<MessageListItem>();

        public event Action<string> CommonMessageAdded;

        public ObservableCollection<MessageListItem> MessageList
        {
            get
            {
                return _messageList;
            }
            set
            {
                if (Equals(MessageList, value)) return;
                _messageList = value;
                RaisePropertyChanged("MessageList");
            }
        }

        private int _newMessageCount = 0;

        public int NewMessageCount
        {
            get => _newMessageCount;
            set
            {
                if (_newMessageCount == value) return;
                _newMessageCount = value;
                RaisePropertyChanged("NewMessageCount");
            }
        }

        /// <summary>
        /// Call this once at startup, before anything reads Current or DbHelper.DB. Both are null
        /// until this runs, and the message observer depends on them.
        /// </summary>
        public static void Init()
        {
            Current = new GlobalData();
            DbHelper.DB = new DbHelper();
            DependencyService.Get<IMessagingManager>().MessageObserver = new ServerMessageObserver();
        }


        public static GlobalData Current = null;
        private string _currentHeadImage = "default_avatar.png";
        /// <summary>
        /// The Unix epoch. Session FromTime values are milliseconds counted from this instant.
        /// </summary>
        private static readonly DateTime TimeStamp = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }


        public int CommonMessageBadge
        {
            get => _commonMessageBadge;
            set
            {
                if (_commonMessageBadge == value) return;
                _commonMessageBadge = value;
                RaisePropertyChanged("CommonMessageBadge");
            }
        }

        public string CurrentHeadImage
        {
            get => _currentHeadImage;
            set
            {
                if (string.Equals(_currentHeadImage, value, StringComparison.Ordinal)) return;
                _currentHeadImage = value;
                RaisePropertyChanged("CurrentHeadImage");
            }
        }

        private string _currentUserName = string.Empty;
        private int _commonMessageBadge;

        public string CurrentUserName
        {
            get => _currentUserName;
            set
            {
                if (string.Equals(_currentUserName, value, StringComparison.Ordinal)) return;
                _currentUserName = value;
                RaisePropertyChanged("CurrentUserName");
            }
        }

        private string _answerImageUrl = string.Empty;

        public string AnswerImageUrl
        {
            get => _answerImageUrl;
            set
            {
                if (string.Equals(_answerImageUrl, value, StringComparison.Ordinal)) return;
                _answerImageUrl = value;
                RaisePropertyChanged("AnswerImageUrl");
            }
        }

        private GlobalData()
        {

        }

        /// <summary>
        /// The badge is bumped before the event fires, so handlers already see the new count.
        /// </summary>
        public void RaiseCommonMessageAdded(string id)
        {
            CommonMessageBadge += 1;
            CommonMessageAdded?.Invoke(id);
        }


        /// <summary>
        /// This is async void, so the caller cannot await it or catch its errors. A non-success
        /// result keeps the previous URL. The server returns the address Base64-encoded, and it is
        /// decoded before it is stored.
        /// </summary>
        public static async void UpdateAnswerImageUrl()
        {
            var result = await RestService.SendRequest(null, "common", "answer_image_url", false, null, true);
            if (result.Code == RequestResultCode.Success)
            {
                Current.AnswerImageUrl = CommonConstant.DecodeBase64(result.Data.ToString());
            }
        }

        public event Action<MessageAttach> NotifyMessageComming;
        public void RaiseNotifyMessageComming(MessageAttach msg)
        {
            // One session exists per subtype and data pair. A repeat notification for the same
            // pair refreshes that row and marks it unread again, rather than adding a second row.
            var sessionId = msg.SubType.ToString() + msg.Data;

            var oldMessageInfo = MessageList.FirstOrDefault(x => x.SessionId == sessionId);
            if (oldMessageInfo != null)
            {
                oldMessageInfo.FromTime = (long)(DateTime.UtcNow - TimeStamp).TotalMilliseconds;
                oldMessageInfo.Outline = msg.Msg;
                oldMessageInfo.FromName = msg.Title;
                oldMessageInfo.IsUnread = true;
                DbHelper.DB.UpdateData(oldMessageInfo);

            }
            else
            {
                // AttachData is kept only for common and class-admin messages. All other subtypes
                // store an empty string.
                var item = new MessageListItem
                {
                    SessionId = sessionId,
                    Avatar = "talkie_only_icon.png",
                    FromName = msg.Title,
                    FromTime = (long)(DateTime.UtcNow - TimeStamp).TotalMilliseconds,
                    IsUnread = true,
                    MessageType = msg.SubType == ImMessageSubType.ClassAdmin ? SessionType.ClassAdmin : SessionType.System,
                    Outline = msg.Msg,
                    ToUserId = MathApp.LoginInfo.Id,
                    AttachData = msg.SubType == ImMessageSubType.CommonMessage ||
                    msg.SubType == ImMessageSubType.ClassAdmin ? msg.Data : string.Empty,
                    AppType = 0,
                };
                // New sessions go to the top of the list so the newest appears first.
                MessageList.Insert(0, item);
                DbHelper.DB.InsertOrUpdate(item);
            }
            // The count is recomputed from the whole list, not incremented. Refreshing a session
            // that was already unread therefore does not count it twice.
            NewMessageCount = MessageList.Count(x => x.IsUnread);
            NotifyMessageComming?.Invoke(msg);
        }


        /// <summary>
        /// Ids with no matching session are ignored, and neither the database nor the count
        /// changes.
        /// </summary>
        public void RaiseReadMessage(string id)
        {
            var item = MessageList.FirstOrDefault(x => x.SessionId == id);
            if (item != null)
            {
                item.IsUnread = false;
                DbHelper.DB.UpdateData(item);
                NewMessageCount = MessageList.Count(x => x.IsUnread);
            }
        }

        public void RaiseSessionRemoved(string id)
        {
            var item = MessageList.FirstOrDefault(x => x.SessionId == id);
            if (item != null)
            {
                MessageList.Remove(item);
                DbHelper.DB.DeleteData(item);
                NewMessageCount = MessageList.Count(x => x.IsUnread);
            }
        }

        /// <summary>
        /// Unread sessions are loaded first, newest first within each group. Sessions already in
        /// memory are skipped, so a repeat call or earlier live notifications do not create
        /// duplicates.
        /// </summary>
        public async void LoadMessageData()
        {
            var dbData = (await DbHelper.DB.GetUserMessageList(MathApp.LoginInfo.Id, 0)).OrderByDescending(x => x.IsUnread).ThenByDescending(x => x.FromTime);
            foreach (var item in dbData)
            {
                if (!MessageList.Any(x => x.SessionId == item.SessionId))
                    MessageList.Add(item);
            }
            NewMessageCount = MessageList.Count(x => x.IsUnread);
        }
    }


}
