/*
 * A popup that changes a class's course: Init takes the class, the inherited wheels pick the new
 * course, and submitting asks for confirmation in an alert popup. The confirmed answer returned to
 * ReverseInit sends the request and closes this popup.
 */
using System.Collections.Generic;
using System.Windows.Input;
using FreshMvvm;
using Math.Shared.Service;

namespace Math.Teacher
{
    /// <summary>
    /// Asks the dean to change a class's course.
    /// </summary>
    public class ClassCourseChangePageViewModel : CourseWheelPageModel
    {
        ClassInfo _classInfo;

        string _currentCourseName = string.Empty;
        public string CurrentCourseName
        {
            set
            {
                if (string.Equals(_currentCourseName, value, System.StringComparison.Ordinal)) return;
                _currentCourseName = value;
                RaisePropertyChanged();
            }
            get { return _currentCourseName; }
        }

        public override void Init(object initData)
        {
            base.Init(initData);
            _classInfo = (ClassInfo)initData;
            // The class's current course name, shown in the confirmation text beside the wheel
            // choice.
            CurrentCourseName = _classInfo.CurrentBook;
        }

        public ICommand SubmitButtonClickedCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            // SelectedCourse is null when the two wheel positions match no course; both that case
            // and picking the class's own course stop here with a hint.
            if (SelectedCourse == null || SelectedCourse.Id == _classInfo.CourseId)
            {
                await CoreMethods.DisplayAlert("提示", "请选择与当前课程不同的课程", "确定");
            }
            else
            {
                await (CoreMethods as PopupablePageModelCoreMethods).PushPopupPageModel<CustomAlertPageViewModel>(new CustomAlertPageData(AlertType.UpgradeClass,
                    CustomAlertPageViewModel.Highlight("确定申请将课程由“" + CurrentCourseName + "”变更为", "“" + SelectedCourse.CourseName + "”", "吗？"), "申 请"));
            }
            tcs.SetResult(true);
        });

        /// <summary>
        /// Once confirmed, the request goes to the dean with "fromCourseId,toCourseId".
        /// </summary>
        public override async void ReverseInit(object returnedData)
        {
            base.ReverseInit(returnedData);
            // Anything but a CustomAlertPageData with Result true, such as a cancelled alert,
            // leaves the class unchanged.
            if (!(returnedData is CustomAlertPageData data) || !data.Result) return;
            // With course 12 moving to course 15, the field reads "12,15".
            var para = new Dictionary<string, string> { { "atta_data", _classInfo.CourseId + "," + SelectedCourse.Id } };
            if (await DetailedClassPageViewModel.SendRequestToDean(CoreMethods, 1, _classInfo.Id, para))
                await (CoreMethods as PopupablePageModelCoreMethods).PopPopupPageModel(true);
        }
    }
}
