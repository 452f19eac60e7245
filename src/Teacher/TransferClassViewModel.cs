/*
 * Popup where the user picks one of the school's teachers and asks for a class to be handed over
 * to them. Init stores the ClassInfo passed in, then loads the school's teachers minus the
 * logged-in one. The view sets LastTappedTeacher, and TransferCommand reads it together with the
 * stored class id.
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
    /// Asks the dean to transfer a class to another teacher of the school.
    /// </summary>
    public class TransferClassViewModel : FreshBasePageModel
    {
        /// <summary>
        /// Set in Init from initData; TransferCommand reads its Id, so it relies on Init having run
        /// with a ClassInfo.
        /// </summary>
        ClassInfo _classInfo;

        ObservableCollection<TeacherInfo> _teacherItems;
        public ObservableCollection<TeacherInfo> TeacherItems
        {
            set
            {
                if (Equals(_teacherItems, value)) return;
                _teacherItems = value;
                RaisePropertyChanged();
            }
            get { return _teacherItems; }
        }

        /// <summary>
        /// Null until the user taps a teacher; TransferCommand refuses to send while it is null.
        /// </summary>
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

        public override async void Init(object initData)
        {
            base.Init(initData);
            _classInfo = (ClassInfo)initData;
            // On failure TeacherItems stays null and no teachers are listed.
            var result = await RestService.SendRequest(null, "school", "teachers");
            if (result.Code == RequestResultCode.Success)
            {
                var teachers = result.Data.ToObject<List<TeacherInfo>>();
                // The logged-in teacher is removed, so the list never offers the requester as the
                // new owner.
                teachers.RemoveAll(x => x.Id == MathApp.LoginInfo.Id);
                TeacherItems = new ObservableCollection<TeacherInfo>(teachers);
            }
        }

        public ICommand TransferCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            if (LastTappedTeacher == null)
            {
                await CoreMethods.DisplayAlert("提示", "请选择要转让的老师", "确定");
            }
            else
            {
                var para = new Dictionary<string, string> { { "to_teacher_id", LastTappedTeacher.Id } };
                // SendRequestToDean gets the core methods, the literal 2, the class id and the
                // chosen teacher's id. The popup closes, handing back true, only when that call
                // reports success; otherwise the choice stays on screen.
                if (await DetailedClassPageViewModel.SendRequestToDean(CoreMethods, 2, _classInfo.Id, para))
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
