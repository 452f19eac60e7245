/*
 * Lists the signed-in dean's academic messages and acts on the one last tapped. Init clears the
 * message badge and loads the list. Tapping an item marks it read here, in the shared message list
 * and on the server. The detail view then approves, refuses or deletes it. Each server call after
 * loading builds its fields from LastTappedNews, so a message must be tapped first.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using FreshMvvm;
using Math.Shared;
using Math.Shared.Service;

namespace Math.Teacher
{
    /// <summary>
    /// The dean's academic messages: the teachers' requests, to approve or refuse, and the decided
    /// ones, to delete.
    /// </summary>
    public class CommonMessageListPageViewModel : FreshBasePageModel
    {
        string _title = "教务信息";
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

        ObservableCollection<EducationalNews> _news;
        public ObservableCollection<EducationalNews> News
        {
            set
            {
                if (Equals(_news, value)) return;
                _news = value;
                RaisePropertyChanged();
            }
            get { return _news; }
        }

        EducationalNews _lastTappedNews;
        public EducationalNews LastTappedNews
        {
            set
            {
                if (Equals(_lastTappedNews, value)) return;
                _lastTappedNews = value;
                RaisePropertyChanged();
            }
            get { return _lastTappedNews; }
        }

        bool _isDetail;
        public bool IsDetail
        {
            set
            {
                if (_isDetail == value) return;
                _isDetail = value;
                RaisePropertyChanged();
            }
            get { return _isDetail; }
        }

        public override void Init(object initData)
        {
            base.Init(initData);
            GlobalData.Current.CommonMessageBadge = 0;
            // Not awaited: Init returns at once, and News stays null until the list arrives.
            LoadNews();
        }

        async void LoadNews()
        {
            // A null field set is sent as empty; on failure the alert shows and News keeps its
            // last value.
            var result = await RestService.SendRequest(null, "news", "list");
            if (result.Code == RequestResultCode.Success)
                News = new ObservableCollection<EducationalNews>(result.Data.ToObject<List<EducationalNews>>());
        }

        /// <summary>
        /// The request's entry in the message list, which the notification named by the request's
        /// id; a decided request comes with its id negated.
        /// </summary>
        static string SessionIdOf(EducationalNews news) => news.MessageId.Replace("-", string.Empty);

        /// <summary>
        /// Reads LastTappedNews.Id, so it needs a tapped message.
        /// </summary>
        Dictionary<string, string> NewsFields() => new Dictionary<string, string> { { "id", LastTappedNews.Id.ToString() } };

        /// <summary>
        /// Shows the message and marks it read, here and in the message list.
        /// </summary>
        public ICommand ItemTappedCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            if (LastTappedNews != null)
            {
                IsDetail = true;
                if (!LastTappedNews.IsRead)
                {
                    // Marked read before the server call, whose result is not checked, so the item
                    // shows as read even if the call fails.
                    LastTappedNews.IsRead = true;
                    // The session id drops the minus sign, so message ids -42 and 42 both name
                    // session 42.
                    GlobalData.Current.RaiseReadMessage(SessionIdOf(LastTappedNews));
                    await RestService.SendRequest(NewsFields(), "news", "read");
                }
            }
            tcs.SetResult(true);
        });

        public ICommand BackCommand => new FreshAwaitCommand((obj, tcs) =>
        {
            // Only leaves the detail view; LastTappedNews stays set.
            IsDetail = false;
            tcs.SetResult(true);
        });

        /// <summary>
        /// The dean's decision: on approval the server applies the request.
        /// </summary>
        async System.Threading.Tasks.Task Decide(bool approve)
        {
            var para = NewsFields();
            para.Add("approve", approve ? "1" : "0");
            // The approve field is "1" or "0"; a failed call alerts and leaves the detail view
            // open.
            var result = await RestService.SendRequest(para, "class", "decide");
            if (result.Code == RequestResultCode.Success)
            {
                await CoreMethods.DisplayAlert("提示", approve ? "已同意该申请" : "已拒绝该申请", "确定");
                IsDetail = false;
                // After a decision the list is reloaded from the server rather than edited, so it
                // shows whatever the server now returns.
                LoadNews();
            }
        }

        public ICommand YesCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            await Decide(true);
            tcs.SetResult(true);
        });

        public ICommand NoCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            await Decide(false);
            tcs.SetResult(true);
        });

        public ICommand DeleteCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            // Kept before the await, so the item removed is the one sent for deletion even if
            // another tap changes LastTappedNews in the meantime.
            var news = LastTappedNews;
            var result = await RestService.SendRequest(NewsFields(), "news", "delete");
            if (result.Code == RequestResultCode.Success)
            {
                News.Remove(news);
                // Tells the shared message list to drop the matching session as well.
                GlobalData.Current.RaiseSessionRemoved(SessionIdOf(news));
                IsDetail = false;
            }
            tcs.SetResult(true);
        });

        public ICommand ClosedCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            await (CoreMethods as PopupablePageModelCoreMethods).PopPopupPageModel();
            tcs.SetResult(true);
        });
    }
}
