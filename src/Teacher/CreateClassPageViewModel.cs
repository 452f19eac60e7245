/*
 * Lets a teacher name a new class and pick its course, ask for confirmation, then create the
 * class. SubmitButtonClickedCommand checks the name and SelectedCourse from the base page model,
 * then opens a CreateClass confirmation alert. When that alert returns, ReverseInit sends the
 * create request and closes this popup with the new class id. ClassName and SelectedCourse are
 * read again at that point, so they must still hold what the teacher confirmed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using FreshMvvm;
using Math.Shared;
using Math.Shared.Model;
using Math.Shared.Service;

namespace Math.Teacher
{
    public class CreateClassPageViewModel : CourseWheelPageModel
    {
        string _className = string.Empty;
        /// <summary>
        /// Raises PropertyChanged only when the new text differs by ordinal comparison.
        /// </summary>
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

        /// <summary>
        /// The expression body builds a new FreshAwaitCommand each time the property is read.
        /// </summary>
        public ICommand SubmitButtonClickedCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            if (string.IsNullOrWhiteSpace(ClassName))
            {
                await CoreMethods.DisplayAlert("提示", "请输入班级名称", "确定");
            }
            else if (SelectedCourse == null)
            {
                await CoreMethods.DisplayAlert("提示", "请选择教材和册别", "确定");
            }
            else
            {
                // The name is trimmed for display the same way it is trimmed for the request. For
                // example, "  Class 3 " shows and is sent as "Class 3".
                await (CoreMethods as PopupablePageModelCoreMethods).PushPopupPageModel<CustomAlertPageViewModel>(new CustomAlertPageData(AlertType.CreateClass,
                    CustomAlertPageViewModel.Highlight("确定创建班级", "“" + ClassName.Trim() + "”", "，所学课程为“" + SelectedCourse.CourseName + "”吗？"), "确 认"));
            }
            // Reached on every branch, so the command's task always completes, including after a
            // validation alert.
            tcs.SetResult(true);
        });

        /// <summary>
        /// Once confirmed, the server creates the class, and the class list shows it selected.
        /// </summary>
        public override async void ReverseInit(object returnedData)
        {
            base.ReverseInit(returnedData);
            // Ignores answers from other popups and cancelled alerts, whose Result stays false.
            if (!(returnedData is CustomAlertPageData data) || !data.Result) return;
            var para = new Dictionary<string, string> { { "name", ClassName.Trim() }, { "course_id", SelectedCourse.Id.ToString() } };
            var result = await RestService.SendRequest(para, "class", "create");
            // The new class id from the response goes back to the opener. On failure the popup
            // stays open.
            if (result.Code == RequestResultCode.Success)
                await (CoreMethods as PopupablePageModelCoreMethods).PopPopupPageModel(result.Data.ToObject<int>());
        }
    }
}
