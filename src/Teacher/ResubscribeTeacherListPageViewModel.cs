/*
 * Lets the dean pick teacher accounts and ask for their terms to be extended. Init loads the
 * school's accounts into AccountList, with IsLoading set only while the request runs.
 * ItemTappedCommand toggles IsSelected on the tapped account. ConfirmCommand joins the selected
 * ids and sends them in one request, then closes the popup on success. TeacherAccount is the item
 * type, and its selection state comes from SelectableObject.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using FreshMvvm;
using Math.Shared;
using Math.Shared.Model;
using Math.Shared.Service;
using PropertyChanged;

namespace Math.Teacher
{
    /// <summary>
    /// A teacher's account and the date its term ends.
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class TeacherAccount : SelectableObject
    {
        public string Id { get; set; } = string.Empty;

        public string Name { get; set; } = string.Empty;

        public string UserName { get; set; } = string.Empty;

        /// <summary>
        /// Accounts without a head image in the response keep this default image name.
        /// </summary>
        public string HeadImage { get; set; } = "default_avatar.png";

        public string TermDate { get; set; } = string.Empty;
    }

    /// <summary>
    /// The dean asks to extend the terms of the chosen teachers' accounts.
    /// </summary>
    public class ResubscribeTeacherListPageViewModel : FreshBasePageModel
    {
        ObservableCollection<TeacherAccount> _accountList;
        public ObservableCollection<TeacherAccount> AccountList
        {
            set
            {
                if (Equals(_accountList, value)) return;
                _accountList = value;
                RaisePropertyChanged();
            }
            get { return _accountList; }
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
        /// async void, so AccountList stays null until the response arrives. A failed response
        /// leaves it null.
        /// </summary>
        public override async void Init(object initData)
        {
            base.Init(initData);
            IsLoading = true;
            var result = await RestService.SendRequest(null, "school", "accounts");
            IsLoading = false;
            if (result.Code == RequestResultCode.Success)
                AccountList = new ObservableCollection<TeacherAccount>(result.Data.ToObject<List<TeacherAccount>>());
        }

        public ICommand ItemTappedCommand => new FreshAwaitCommand((obj, tcs) =>
        {
            // The parameter must be the TeacherAccount. Tapping the same account twice unselects
            // it.
            var account = (TeacherAccount)obj;
            account.IsSelected = !account.IsSelected;
            tcs.SetResult(true);
        });

        public ICommand ConfirmCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            // Null-safe: before the list loads this gives null, which is handled like an empty
            // selection.
            var selected = AccountList?.Where(x => x.IsSelected).Select(x => x.Id).ToList();
            if (selected == null || selected.Count == 0)
            {
                await CoreMethods.DisplayAlert("提示", "请选择要延期的教师账号", "确定");
            }
            else
            {
                // Ids are joined by commas in list order. For example, selected ids "a" and "c"
                // are sent as "a,c".
                var result = await RestService.SendRequest(new Dictionary<string, string> { { "ids", string.Join(",", selected) } }, "school", "resubscribe");
                if (result.Code == RequestResultCode.Success)
                {
                    await CoreMethods.DisplayAlert("提示", "延期申请已提交", "确定");
                    // Closes only after success. A failure leaves the selection in place for
                    // another try.
                    await (CoreMethods as PopupablePageModelCoreMethods).PopPopupPageModel();
                }
            }
            tcs.SetResult(true);
        });

        public ICommand ClosedCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            // Closes with no answer and sends nothing.
            await (CoreMethods as PopupablePageModelCoreMethods).PopPopupPageModel();
            tcs.SetResult(true);
        });
    }
}
