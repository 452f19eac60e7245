/*
 * Shows one system-message session in a popup. Init copies the list item's sender name, time and
 * outline into display properties, and sets CanNavigate only for class-admin sessions.
 * OperateCommand always closes this popup first; for class-admin sessions it then opens the common
 * message list from the page beneath, through PreviousPageModel's core methods. ClosedCommand only
 * closes.
 */
using System;
using System.Windows.Input;
using FreshMvvm;
using Math.Shared.Model;
using Math.Shared.Service;

namespace Math.Teacher
{
    /// <summary>
    /// A system session: its message, and for a request to the dean the way to the requests page.
    /// </summary>
    public class SystemMessagePageViewModel : FreshBasePageModel
    {
        string _title = string.Empty;
        public string Title
        {
            set
            {
                if (string.Equals(_title, value, System.StringComparison.Ordinal)) return;
                _title = value;
                RaisePropertyChanged();
            }
            get { return _title; }
        }

        string _fromAccount = string.Empty;
        public string FromAccount
        {
            set
            {
                if (string.Equals(_fromAccount, value, System.StringComparison.Ordinal)) return;
                _fromAccount = value;
                RaisePropertyChanged();
            }
            get { return _fromAccount; }
        }

        string _displayTime = string.Empty;
        public string DisplayTime
        {
            set
            {
                if (string.Equals(_displayTime, value, System.StringComparison.Ordinal)) return;
                _displayTime = value;
                RaisePropertyChanged();
            }
            get { return _displayTime; }
        }

        string _content = string.Empty;
        public string Content
        {
            set
            {
                if (string.Equals(_content, value, System.StringComparison.Ordinal)) return;
                _content = value;
                RaisePropertyChanged();
            }
            get { return _content; }
        }

        bool _needChoose;
        public bool NeedChoose
        {
            set
            {
                if (_needChoose == value) return;
                _needChoose = value;
                RaisePropertyChanged();
            }
            get { return _needChoose; }
        }

        bool _canNavigate;
        public bool CanNavigate
        {
            set
            {
                if (_canNavigate == value) return;
                _canNavigate = value;
                RaisePropertyChanged();
            }
            get { return _canNavigate; }
        }

        bool _isLoading;
        public bool IsLoading
        {
            set
            {
                if (_isLoading == value) return;
                _isLoading = value;
                RaisePropertyChanged();
            }
            get { return _isLoading; }
        }

        /// <summary>
        /// CoreMethods must be a PopupablePageModelCoreMethods; otherwise this property is null and
        /// the commands below cannot close the popup.
        /// </summary>
        PopupablePageModelCoreMethods Popups => CoreMethods as PopupablePageModelCoreMethods;

        public override void Init(object initData)
        {
            base.Init(initData);
            var session = (MessageListItem)initData;
            Title = session.FromName;
            // The sender line shows a fixed label, not an account taken from the session.
            FromAccount = "系统通知";
            // FromTime is in Unix milliseconds and is shown in the device's local time. For
            // example, 0 shows 1970-01-01 00:00 on a device set to UTC, and that instant shifted
            // by the local offset elsewhere.
            DisplayTime = DateTimeOffset.FromUnixTimeMilliseconds(session.FromTime).LocalDateTime.ToString("yyyy-MM-dd HH:mm");
            Content = session.Outline;
            // Only class-admin sessions offer the way to the request list; every other session
            // type just closes.
            CanNavigate = session.MessageType == SessionType.ClassAdmin;
        }

        /// <summary>
        /// 去看看 opens the requests page; 确定 closes.
        /// </summary>
        public ICommand OperateCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            // The popup closes before the push, so the new list opens from PreviousPageModel, the
            // page that opened this one, and not from this page.
            await Popups.PopPopupPageModel();
            if (CanNavigate)
                await (PreviousPageModel.CoreMethods as PopupablePageModelCoreMethods).PushPopupPageModel<CommonMessageListPageViewModel>();
            tcs.SetResult(true);
        });

        public ICommand ClosedCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            await Popups.PopPopupPageModel();
            tcs.SetResult(true);
        });
    }
}
