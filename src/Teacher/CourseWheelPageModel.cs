/*
 * Base for popups that choose a course from HomeworkCourse.HomeworkCourseList on two wheels. The
 * first wheel lists the distinct textbooks and the second lists the volumes of the chosen one.
 * Both wheels bind by index, and SelectedCourse turns the index pair back into a course.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using FreshMvvm;
using Math.Shared.Model;
using Math.Shared.Service;

namespace Math.Teacher
{
    /// <summary>
    /// A popup that picks a course on two wheels: the textbook, then its volume.
    /// </summary>
    public abstract class CourseWheelPageModel : FreshBasePageModel
    {
        List<string> _bookTypeList;
        public List<string> BookTypeList
        {
            set
            {
                if (Equals(_bookTypeList, value)) return;
                _bookTypeList = value;
                RaisePropertyChanged();
            }
            get { return _bookTypeList; }
        }

        List<string> _subTypeList;
        public List<string> SubTypeList
        {
            set
            {
                if (Equals(_subTypeList, value)) return;
                _subTypeList = value;
                RaisePropertyChanged();
            }
            get { return _subTypeList; }
        }

        int _subTypeSelected;
        public int SubTypeSelected
        {
            set
            {
                if (_subTypeSelected == value) return;
                _subTypeSelected = value;
                RaisePropertyChanged();
            }
            get { return _subTypeSelected; }
        }
        /// <summary>
        /// Changing the textbook refills the volume list but keeps SubTypeSelected, which may then
        /// point past the end of the new list.
        /// </summary>
        int _typeSelected;
        /// <summary>
        /// Choosing a textbook lists its volumes.
        /// </summary>
        public int TypeSelected
        {
            set
            {
                if (_typeSelected == value) return;
                _typeSelected = value;
                RaisePropertyChanged();
                UpdateSubTypes();
            }
            get { return _typeSelected; }
        }

        /// <summary>
        /// With textbooks [A, B], B's volumes [1, 2] and indexes 1 and 1, this finds the course
        /// with textbook B and volume 2; an index out of range gives null, and so does a pair that
        /// no course has.
        /// </summary>
        protected HomeworkCourse SelectedCourse => HomeworkCourse.HomeworkCourseList.FirstOrDefault(x =>
            x.BookType == BookTypeList.ElementAtOrDefault(TypeSelected) && x.SubType == SubTypeList.ElementAtOrDefault(SubTypeSelected));

        public override void Init(object initData)
        {
            base.Init(initData);
            // Distinct keeps the order of first appearance, so the wheel follows the course list's
            // order.
            BookTypeList = HomeworkCourse.HomeworkCourseList.Select(x => x.BookType).Distinct().ToList();
            // Called directly because TypeSelected starts at 0, and its setter does nothing when
            // set to 0 again.
            UpdateSubTypes();
        }

        void UpdateSubTypes()
        {
            var bookType = BookTypeList.ElementAtOrDefault(TypeSelected);
            SubTypeList = HomeworkCourse.HomeworkCourseList.Where(x => x.BookType == bookType).Select(x => x.SubType).ToList();
        }

        public ICommand ClosedCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            await (CoreMethods as PopupablePageModelCoreMethods).PopPopupPageModel();
            tcs.SetResult(true);
        });
    }
}
