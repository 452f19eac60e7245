/*
 * Lets a popup edit a class's name. Init takes the class that was passed in and shows its current
 * name. ConfirmCommand rejects a blank name, then asks the server to rename the class by its id;
 * on success it closes the popup and hands the trimmed name back to the page that opened it.
 * Closing through ClosedCommand or CloseWin returns no name.
 */
using System.Collections.Generic;
using System.Windows.Input;
using FreshMvvm;
using Math.Shared;
using Math.Shared.Service;

namespace Math.Teacher
{
    public class SetClassNamePageViewModel : FreshBasePageModel
    {
        ClassInfo _classInfo;

        string _className = string.Empty;
        public string ClassName
        {
            set
            {
                if (string.Equals(_className, value, System.StringComparison.Ordinal)) return;
                _className = value;
                RaisePropertyChanged();
            }
            get { return _className; }
        }

        public override void Init(object initData)
        {
            base.Init(initData);
            // initData must be a ClassInfo: any other type throws InvalidCastException here, and
            // null throws on the next line.
            _classInfo = (ClassInfo)initData;
            ClassName = _classInfo.ClassName;
        }

        /// <summary>
        /// The server renames the class; the new name goes back to the class detail.
        /// </summary>
        public ICommand ConfirmCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            if (string.IsNullOrWhiteSpace(ClassName))
            {
                await CoreMethods.DisplayAlert("提示", "请输入班级名称", "确定");
            }
            else
            {
                var para = new Dictionary<string, string> { { "class_id", _classInfo.Id.ToString() }, { "name", ClassName.Trim() } };
                var result = await RestService.SendRequest(para, "class", "rename");
                // If the request fails, the popup stays open with the typed name, so the user can
                // try again.
                if (result.Code == RequestResultCode.Success)
                    await (CoreMethods as PopupablePageModelCoreMethods).PopPopupPageModel(ClassName.Trim());
            }
            tcs.SetResult(true);
        });

        public ICommand ClosedCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            await (CoreMethods as PopupablePageModelCoreMethods).PopPopupPageModel();
            tcs.SetResult(true);
        });

        public void CloseWin()
        {
            // Runs the same close path as the close button, for callers that close the popup
            // without a binding.
            ClosedCommand.Execute(null);
        }
    }
}
