/*
 * Popup that moves one student out of a class into another class the user picks. Init unpacks the
 * student and source class ids, then loads every class of the school with its teacher and builds
 * ExpandedItems without the source class. ClassSelectedCommand records the picked class id.
 * TransferCommand sends the three ids in a transfer request and closes the popup with true on
 * success.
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
    /// <summary>
    /// Moves a student to another class of the school, chosen among the classes grouped by teacher.
    /// </summary>
    public class TransferStudentPageViewModel : FreshBasePageModel
    {
        /// <summary>
        /// State carried from Init and ClassSelectedCommand to TransferCommand; _selectedClassId
        /// stays 0 until a class is picked, and TransferCommand treats 0 as no choice.
        /// </summary>
        string _studentId;
        string _fromClassId;
        int _selectedClassId;

        ObservableCollection<ClassInfoWithTeacher> _expandedItems;
        public ObservableCollection<ClassInfoWithTeacher> ExpandedItems
        {
            set
            {
                if (Equals(_expandedItems, value)) return;
                _expandedItems = value;
                RaisePropertyChanged();
            }
            get { return _expandedItems; }
        }

        string _searchContent = string.Empty;
        public string SearchContent
        {
            set
            {
                if (string.Equals(_searchContent, value, System.StringComparison.Ordinal)) return;
                _searchContent = value;
                RaisePropertyChanged();
            }
            get { return _searchContent; }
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
        /// initData holds the student's id and the id of the class the student leaves.
        /// </summary>
        public override async void Init(object initData)
        {
            base.Init(initData);
            // initData must be a string array of at least two items, student id first and source
            // class id second; any other shape throws here.
            var ids = (string[])initData;
            _studentId = ids[0];
            _fromClassId = ids[1];
            // IsLoading is cleared before the result is checked, so a failed request also ends the
            // loading state.
            IsLoading = true;
            var result = await RestService.SendRequest(null, "school", "classes");
            IsLoading = false;
            if (result.Code != RequestResultCode.Success) return;
            // One TeacherInfo a teacher, so that the classes group by it.
            var teachers = result.Data["teachers"].ToObject<List<TeacherInfo>>();
            // The source class is left out by comparing each class id, read as a string, with
            // _fromClassId. Each remaining class gets the TeacherInfo whose Id equals its
            // teacher_id.
            ExpandedItems = new ObservableCollection<ClassInfoWithTeacher>(result.Data["classes"]
                .Where(x => (string)x["id"] != _fromClassId)
                .Select(x => new ClassInfoWithTeacher
                {
                    Id = (int)x["id"],
                    ClassName = (string)x["class_name"],
                    CourseId = (int?)x["course_id"],
                    TeacherInformation = teachers.First(t => t.Id == (string)x["teacher_id"])
                }));
        }

        public ICommand ClassSelectedCommand => new FreshAwaitCommand((obj, tcs) =>
        {
            // obj must be an int class id; picking again overwrites the previous choice.
            _selectedClassId = (int)obj;
            tcs.SetResult(true);
        });

        public ICommand TransferCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            if (_selectedClassId == 0)
            {
                await CoreMethods.DisplayAlert("提示", "请选择要转入的班级", "确定");
            }
            else
            {
                // All three values go as strings; the selected id is turned into text, e.g. 15
                // becomes "15".
                var para = new Dictionary<string, string>
                {
                    { "student_id", _studentId }, { "from_class_id", _fromClassId }, { "to_class_id", _selectedClassId.ToString() }
                };
                var result = await RestService.SendRequest(para, "student", "transfer");
                // Only a successful transfer closes the popup with true; otherwise it stays open
                // for another try.
                if (result.Code == RequestResultCode.Success)
                    await (CoreMethods as PopupablePageModelCoreMethods).PopPopupPageModel(true);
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
