/*
 * Shows one class and routes every action on it through popups. Init stores the class id and
 * starts LoadClass, which fills ClassInfo, CanEdit and StudentList from the server without being
 * awaited. The commands push popups with ClassInfo, the class id or a CustomAlertPageData.
 * ReverseInit then handles each answer by its runtime type: a string renames the class, true
 * reloads it, and confirmed alerts either send a deletion request to the dean or remove a student
 * and reload. SendRequestToDean is static, so other popups can send dean requests with their own
 * op codes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using FreshMvvm;
using Math.Shared;
using Math.Shared.Service;
using Newtonsoft.Json.Linq;

namespace Math.Teacher
{
    /// <summary>
    /// One class: its information, its students and what the teacher can do with them.
    /// </summary>
    public class DetailedClassPageViewModel : FreshBasePageModel
    {
        /// <summary>
        /// Set once in Init. Every request and the ranking URL use it.
        /// </summary>
        int _classId;

        ClassInfo _classInfo;
        public ClassInfo ClassInfo
        {
            set
            {
                if (Equals(_classInfo, value)) return;
                _classInfo = value;
                RaisePropertyChanged();
            }
            get { return _classInfo; }
        }

        ObservableCollection<StudentInfo> _studentList;
        public ObservableCollection<StudentInfo> StudentList
        {
            set
            {
                if (Equals(_studentList, value)) return;
                _studentList = value;
                RaisePropertyChanged();
            }
            get { return _studentList; }
        }

        StudentInfo _lastTappedStudent;
        public StudentInfo LastTappedStudent
        {
            set
            {
                if (Equals(_lastTappedStudent, value)) return;
                _lastTappedStudent = value;
                RaisePropertyChanged();
            }
            get { return _lastTappedStudent; }
        }

        bool _canEdit;
        public bool CanEdit
        {
            set
            {
                if (_canEdit == value) return;
                _canEdit = value;
                RaisePropertyChanged();
            }
            get { return _canEdit; }
        }

        /// <summary>
        /// Null when CoreMethods is not a PopupablePageModelCoreMethods.
        /// </summary>
        PopupablePageModelCoreMethods Popups => CoreMethods as PopupablePageModelCoreMethods;

        public override void Init(object initData)
        {
            base.Init(initData);
            // initData must be a boxed int class id. Any other value makes the cast throw.
            _classId = (int)initData;
            // LoadClass is async void, so Init returns before any data arrives. ClassInfo and
            // StudentList stay null until the first load succeeds.
            LoadClass();
        }

        /// <summary>
        /// The class and its students from the server; the list ends with the add tile.
        /// </summary>
        async void LoadClass()
        {
            var result = await RestService.SendRequest(new Dictionary<string, string> { { "class_id", _classId.ToString() } }, "class", "detail");
            // On failure the previous ClassInfo, CanEdit and StudentList are kept.
            if (result.Code != RequestResultCode.Success) return;
            ClassInfo = result.Data["class_info"].ToObject<ClassInfo>();
            CanEdit = (bool)result.Data["can_edit"];
            var students = result.Data["students"].ToObject<List<StudentInfo>>();
            // The add tile always goes after the real students. For example, 3 students give 4
            // items, and the last one has IsAdd set.
            students.Add(new StudentInfo { IsAdd = true });
            // Each load replaces the collection, so bindings see one change instead of one per
            // item.
            StudentList = new ObservableCollection<StudentInfo>(students);
        }

        public ICommand ItemTappedCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            // The add tile and an empty tap open nothing. Only a real student opens the
            // information popup.
            if (LastTappedStudent != null && !LastTappedStudent.IsAdd)
                await Popups.PushPopupPageModel<StudentInformationPageViewModel>(LastTappedStudent);
            tcs.SetResult(true);
        });

        public ICommand DeleteCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            // The command parameter must be the StudentInfo. It travels as the alert's Tag and
            // comes back to ReverseInit as the student to remove.
            var student = (StudentInfo)obj;
            await Popups.PushPopupPageModel<CustomAlertPageViewModel>(new CustomAlertPageData(AlertType.DeleteStudent,
                CustomAlertPageViewModel.Highlight("确定将学生", student.Remark, "移出班级吗？"), "删 除", student));
            tcs.SetResult(true);
        });

        public ICommand RenameClassCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            // The rename popup gets ClassInfo. A string answer is applied in ReverseInit.
            await Popups.PushPopupPageModel<SetClassNamePageViewModel>(ClassInfo);
            tcs.SetResult(true);
        });

        public ICommand DeleteClassCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            await Popups.PushPopupPageModel<CustomAlertPageViewModel>(new CustomAlertPageData(AlertType.DeleteClass,
                CustomAlertPageViewModel.Highlight("确定申请删除班级", "“" + ClassInfo.ClassName + "”", "吗？"), "申 请"));
            tcs.SetResult(true);
        });

        public ICommand TransferClassCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            await Popups.PushPopupPageModel<TransferClassViewModel>(ClassInfo);
            tcs.SetResult(true);
        });

        public ICommand UpgradeClassCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            await Popups.PushPopupPageModel<ClassCourseChangePageViewModel>(ClassInfo);
            tcs.SetResult(true);
        });

        public ICommand BatchSubscribeCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            await Popups.PushPopupPageModel<ZFPageViewModel>(ClassInfo);
            tcs.SetResult(true);
        });

        public ICommand StudentTransferCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            // The parameter is cast to string and sent with this class's id as a two-element
            // array: [parameter, class id].
            await Popups.PushPopupPageModel<TransferStudentPageViewModel>(new[] { (string)obj, _classId.ToString() });
            tcs.SetResult(true);
        });

        /// <summary>
        /// Deleting a class (op_code 3), changing its course (1) and transferring it (2) are
        /// requests that the dean decides; the class waits for the decision.
        /// </summary>
        internal static async Task<bool> SendRequestToDean(IPageModelCoreMethods coreMethods, int opCode, int classId, Dictionary<string, string> para = null)
        {
            // A caller's dictionary is used as is. op_code and class_id are written into it and
            // overwrite any entries already under those keys.
            para = para ?? new Dictionary<string, string>();
            para["op_code"] = opCode.ToString();
            para["class_id"] = classId.ToString();
            var result = await RestService.SendRequest(para, "class", "request");
            // The alert shows only on success. The result tells the caller whether to reload.
            if (result.Code == RequestResultCode.Success)
                await coreMethods.DisplayAlert("提示", "申请已提交，请等待教务审批", "确定");
            return result.Code == RequestResultCode.Success;
        }

        /// <summary>
        /// The class's ranking, a page that the server serves, in the web popup.
        /// </summary>
        public ICommand ToClassInformation => new FreshAwaitCommand(async (obj, tcs) =>
        {
            // For class id 42, the popup opens URL_SERVER_DOMAIN +
            // "class/ranking.html?class_id=42".
            await Popups.PushPopupPageModel<PopupWebPageViewModel>(new PopupWebPageData(PopupWebPageType.NormalWeb, false,
                new[] { CommonConstant.URL_SERVER_DOMAIN + "class/ranking.html?class_id=" + _classId }));
            tcs.SetResult(true);
        });

        public ICommand BackCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            await CoreMethods.PopPageModel();
            tcs.SetResult(true);
        });

        /// <summary>
        /// The answers of the popups that this page opened.
        /// </summary>
        public override async void ReverseInit(object returnedData)
        {
            base.ReverseInit(returnedData);
            // Checked in order: a string is a new name, and a bool counts only when it is true.
            // Alerts count only when confirmed, and their Type decides the action. A false bool
            // and cancelled alerts do nothing.
            if (returnedData is string newName)
            {
                // Changes the existing ClassInfo in place without going through the ClassInfo
                // setter, so no change is raised for ClassInfo itself.
                ClassInfo.ClassName = newName;
            }
            else if (returnedData is bool changed && changed)
            {
                LoadClass();
            }
            else if (returnedData is CustomAlertPageData request && request.Result && request.Type == AlertType.DeleteClass)
            {
                // op_code 3 is a deletion request. The class reloads only when the server accepts
                // the request.
                if (await SendRequestToDean(CoreMethods, 3, _classId))
                    LoadClass();
            }
            else if (returnedData is CustomAlertPageData data && data.Result && data.Type == AlertType.DeleteStudent)
            {
                // Tag is the StudentInfo that DeleteCommand attached, and its Id names the student
                // to remove.
                var para = new Dictionary<string, string> { { "class_id", _classId.ToString() }, { "student_id", ((StudentInfo)data.Tag).Id } };
                var result = await RestService.SendRequest(para, "class", "delete_student");
                if (result.Code == RequestResultCode.Success)
                    LoadClass();
            }
        }
    }
}
