/*
 * Backs the teacher's home page: a list of the teacher's classes with one of them shown at Pos,
 * plus commands that open settings, the profile, messages, the dean's pages, class creation and a
 * class's detail. The list comes from the server's class list request each time the view appears.
 * It is requested again whenever a pushed message reports a change to a class's students or a
 * dean's decision. Before each reload the id of the class at Pos is read, so the same class stays
 * shown. Messages are only listened for between appearing and disappearing.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using FreshMvvm;
using Math.Shared;
using Math.Shared.Model;
using Math.Shared.Service;

namespace Math.Teacher
{
    public class ToClassPageViewModel : FreshBasePageModel
    {
        /// <summary>
        /// Starts as an empty collection rather than null, so ReloadClassList can index it before
        /// the first load has finished.
        /// </summary>
        ObservableCollection<ClassInfo> _classList = new ObservableCollection<ClassInfo>();
        public ObservableCollection<ClassInfo> ClassList
        {
            set
            {
                if (Equals(_classList, value)) return;
                _classList = value;
                RaisePropertyChanged();
            }
            get { return _classList; }
        }

        /// <summary>
        /// Index into ClassList of the class on show; LoadClassList keeps it at 0 or above, even
        /// when the list is empty.
        /// </summary>
        int _pos;
        public int Pos
        {
            set
            {
                if (_pos == value) return;
                _pos = value;
                RaisePropertyChanged();
            }
            get { return _pos; }
        }

        /// <summary>
        /// Set after each successful load: true when the server returned no classes, which also
        /// decides TextMessage.
        /// </summary>
        bool _noClass;
        public bool NoClass
        {
            set
            {
                if (_noClass == value) return;
                _noClass = value;
                RaisePropertyChanged();
            }
            get { return _noClass; }
        }

        string _textMessage = string.Empty;
        public string TextMessage
        {
            set
            {
                if (string.Equals(_textMessage, value, System.StringComparison.Ordinal)) return;
                _textMessage = value;
                RaisePropertyChanged();
            }
            get { return _textMessage; }
        }

        /// <summary>
        /// False when nobody is logged in, since the null-conditional yields null and null never
        /// equals Dean.
        /// </summary>
        public bool IsDean => MathApp.LoginInfo?.Role == RoleType.Dean;

        /// <summary>
        /// The list is loaded each time it comes into view, keeping the class shown.
        /// </summary>
        protected override void ViewIsAppearing(object sender, System.EventArgs e)
        {
            base.ViewIsAppearing(sender, e);
            // Pairs with the removal in ViewIsDisappearing; without it each appearance would add
            // one more handler, and every message would trigger one more reload.
            GlobalData.Current.NotifyMessageComming += OnMessageComming;
            ReloadClassList();
        }

        /// <summary>
        /// Loads the list again, keeping the class shown.
        /// </summary>
        void ReloadClassList() => LoadClassList(ClassList.ElementAtOrDefault(Pos)?.Id ?? 0);

        protected override void ViewIsDisappearing(object sender, System.EventArgs e)
        {
            GlobalData.Current.NotifyMessageComming -= OnMessageComming;
            base.ViewIsDisappearing(sender, e);
        }

        /// <summary>
        /// A student joined or left a class, or the dean decided a request: the list is loaded again.
        /// </summary>
        void OnMessageComming(MessageAttach msg)
        {
            // Other message sub-types are ignored; only these two lead to a reload.
            if (msg.SubType == ImMessageSubType.ClassStudentUpdate || msg.SubType == ImMessageSubType.ClassAdminResult)
                ReloadClassList();
        }

        /// <summary>
        /// Like every command here, a new FreshAwaitCommand is built on each read of the property;
        /// tcs.SetResult is what ends each run.
        /// </summary>
        public ICommand SettingCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            await (CoreMethods as PopupablePageModelCoreMethods).PushPopupPageModel<SettingPageViewModel>();
            tcs.SetResult(true);
        });

        public ICommand UserInfoCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            await (CoreMethods as PopupablePageModelCoreMethods).PushPopupPageModel<UserInformationsPageViewModel>();
            tcs.SetResult(true);
        });

        public ICommand MessageCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            await CoreMethods.PushPageModel<MessageListPageViewModel>();
            tcs.SetResult(true);
        });

        /// <summary>
        /// The dean's pages, offered in a list.
        /// </summary>
        public ICommand DeanCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            var popups = CoreMethods as PopupablePageModelCoreMethods;
            // DisplayActionSheet returns the tapped button's text; cancelling or dismissing gives
            // a value matching no case, so the switch does nothing and the command still
            // completes.
            switch (await CoreMethods.DisplayActionSheet("教务管理", "取消", null, "教务信息", "教师管理", "教务组名称", "教师账号延期"))
            {
                case "教务信息":
                    await popups.PushPopupPageModel<CommonMessageListPageViewModel>();
                    break;
                case "教师管理":
                    await CoreMethods.PushPageModel<TeacherListPageViewModel>();
                    break;
                case "教务组名称":
                    await popups.PushPopupPageModel<SetTeacherTeamNamePageViewModel>();
                    break;
                case "教师账号延期":
                    await popups.PushPopupPageModel<ResubscribeTeacherListPageViewModel>();
                    break;
            }
            tcs.SetResult(true);
        });

        public ICommand AddClassCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            await (CoreMethods as PopupablePageModelCoreMethods).PushPopupPageModel<CreateClassPageViewModel>();
            tcs.SetResult(true);
        });

        public ICommand OpenClassManagerCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            // obj is the tapped ClassInfo from the view; only its Id is passed on as the detail
            // page's init data.
            await CoreMethods.PushPageModel<DetailedClassPageViewModel>(((ClassInfo)obj).Id);
            tcs.SetResult(true);
        });

        /// <summary>
        /// A class that was created comes back as its id, and the list shows it selected.
        /// </summary>
        public override void ReverseInit(object returnedData)
        {
            base.ReverseInit(returnedData);
            // Any other returned value is ignored, and nothing happens when CurrentPage is not a
            // ToClassPage; selecting the class is left to the page's UpdateClass.
            if (returnedData is int id)
                (CurrentPage as ToClassPage)?.UpdateClass(id);
        }

        /// <summary>
        /// Loads the teacher's classes and shows the one with selId, or the first.
        /// </summary>
        public async void LoadClassList(int selId = 0)
        {
            // Being async void, callers cannot await it: ClassList, NoClass, TextMessage and Pos
            // change later, when the answer arrives, and a failed request leaves them all as they
            // were.
            var result = await RestService.SendRequest(null, "class", "list");
            if (result.Code != RequestResultCode.Success) return;
            var list = result.Data.ToObject<List<ClassInfo>>();
            // A new collection replaces the old one, giving one property change notice instead of
            // one per item.
            ClassList = new ObservableCollection<ClassInfo>(list);
            NoClass = list.Count == 0;
            TextMessage = NoClass ? "您还没有班级，点击右下角的按钮创建一个班级吧" : string.Empty;
            // FindIndex gives -1 when selId is absent, and Max turns that into the first class:
            // with ids [4, 9] and selId 9, Pos is 1; with selId 0 it is 0, and with an empty list
            // it is 0 too.
            Pos = System.Math.Max(0, list.FindIndex(x => x.Id == selId));
        }
    }
}
