/*
 * Lists the school's teachers for the dean. LoadTeachers fetches the school info for the team
 * name, then the teacher list, and appends one tile marked IsAdd as the last item. Tapping that
 * tile explains how teachers join. EditCommand opens an account popup for the item passed in, and
 * when that popup returns true through ReverseInit, the whole list is fetched again.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using FreshMvvm;
using Math.Shared;
using Math.Shared.Model;
using Math.Shared.Service;

namespace Math.Teacher
{
    /// <summary>
    /// The school's teachers, for the dean: the teaching group's name, and a teacher's account
    /// changed through the swipe.
    /// </summary>
    public class TeacherListPageViewModel : FreshBasePageModel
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

        ObservableCollection<TeacherInfo> _teacherInfos;
        public ObservableCollection<TeacherInfo> TeacherInfos
        {
            set
            {
                if (Equals(_teacherInfos, value)) return;
                _teacherInfos = value;
                RaisePropertyChanged();
            }
            get { return _teacherInfos; }
        }

        TeacherInfo _lastTappedTeacher;
        public TeacherInfo LastTappedTeacher
        {
            set
            {
                if (Equals(_lastTappedTeacher, value)) return;
                _lastTappedTeacher = value;
                RaisePropertyChanged();
            }
            get { return _lastTappedTeacher; }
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

        public override void Init(object initData)
        {
            base.Init(initData);
            LoadTeachers();
        }

        /// <summary>
        /// Called from Init and ReverseInit. The two requests run in sequence; a failed school
        /// request still lets the teacher list load, keeping the previous name.
        /// </summary>
        async void LoadTeachers()
        {
            IsLoading = true;
            var school = await RestService.SendRequest(null, "school", "info");
            if (school.Code == RequestResultCode.Success)
                SchoolName = (string)school.Data["team_name"];
            var result = await RestService.SendRequest(null, "school", "teachers");
            // IsLoading turns off before the result is checked, so a failed request hides the
            // spinner and keeps the old list.
            IsLoading = false;
            if (result.Code != RequestResultCode.Success) return;
            var teachers = result.Data.ToObject<List<TeacherInfo>>();
            // After every successful load the add tile is the final item: three teachers give four
            // items, with the add tile fourth.
            teachers.Add(new TeacherInfo { IsAdd = true });
            // A new collection replaces the old one instead of updating it, so the view rebinds to
            // the whole list.
            TeacherInfos = new ObservableCollection<TeacherInfo>(teachers);
        }

        /// <summary>
        /// The add tile tells how a teacher joins the school.
        /// </summary>
        public ICommand ItemTappedCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            // Only the add tile reacts; tapping a teacher does nothing here, since editing goes
            // through EditCommand.
            if (LastTappedTeacher != null && LastTappedTeacher.IsAdd)
                await CoreMethods.DisplayAlert("提示", "新教师用手机号注册账号后即加入本校", "确定");
            tcs.SetResult(true);
        });

        public ICommand EditCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            await (CoreMethods as PopupablePageModelCoreMethods).PushPopupPageModel<EditTeacherAccountPageViewModel>(obj);
            tcs.SetResult(true);
        });

        public override void ReverseInit(object returnedData)
        {
            base.ReverseInit(returnedData);
            // Only a returned true reloads; false, null or any other type leaves the list as it
            // is.
            if (returnedData is bool changed && changed)
                LoadTeachers();
        }

        public ICommand ClosedCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            await CoreMethods.PopPageModel();
            tcs.SetResult(true);
        });
    }
}
