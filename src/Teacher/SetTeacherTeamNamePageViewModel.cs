/*
 * Edits the school's teaching-group name in a popup. Init fetches the school info and shows its
 * team_name. ConfirmCommand rejects a blank name, sends the trimmed name to the server, and closes
 * the popup passing that name back. ClosedCommand closes with no result.
 */
using System.Collections.Generic;
using System.Windows.Input;
using FreshMvvm;
using Math.Shared;
using Math.Shared.Service;

namespace Math.Teacher
{
    /// <summary>
    /// Renames the school's teaching group.
    /// </summary>
    public class SetTeacherTeamNamePageViewModel : FreshBasePageModel
    {
        string _schoolName = string.Empty;
        public string SchoolName
        {
            set
            {
                if (string.Equals(_schoolName, value, System.StringComparison.Ordinal)) return;
                _schoolName = value;
                RaisePropertyChanged();
            }
            get { return _schoolName; }
        }

        /// <summary>
        /// Init is async void, so it returns before the request ends: the name starts empty and
        /// fills in later. A failed request leaves it empty. The caller can neither await this work
        /// nor catch its exceptions.
        /// </summary>
        public override async void Init(object initData)
        {
            base.Init(initData);
            var result = await RestService.SendRequest(null, "school", "info");
            if (result.Code == RequestResultCode.Success)
                SchoolName = (string)result.Data["team_name"];
        }

        public ICommand ConfirmCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            if (string.IsNullOrWhiteSpace(SchoolName))
            {
                await CoreMethods.DisplayAlert("提示", "请输入教务组名", "确定");
            }
            else
            {
                var result = await RestService.SendRequest(new Dictionary<string, string> { { "name", SchoolName.Trim() } }, "school", "team_name");
                if (result.Code == RequestResultCode.Success)
                    await (CoreMethods as PopupablePageModelCoreMethods).PopPopupPageModel(SchoolName.Trim());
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
