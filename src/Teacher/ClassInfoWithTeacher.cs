using System;
using Rg.Plugins.Popup.Services;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Math.Shared.Service;
using Newtonsoft.Json;
using Math.Shared.Model;
using PropertyChanged;

namespace Math.Teacher
{
    /// <summary>
    /// Bindable class row, holding the class, its teacher and its point total.
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class ClassInfoWithTeacher : INotifyPropertyChanged
    {
        private int _id;
        private string _className = string.Empty;
        private TeacherInfo _teacher;
        private int _points;

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public int Id
        {
            get => _id;
            set
            {
                if (_id == value) return;
                _id = value;
                RaisePropertyChanged(nameof(Id));
            }
        }

        public TeacherInfo TeacherInformation
        {
            get => _teacher;
            set
            {
                if (Equals(_teacher, value)) return;
                _teacher = value;
                RaisePropertyChanged(nameof(TeacherInformation));
            }
        }

        public string ClassName
        {
            get => _className;
            set
            {
                if (string.Equals(_className, value, StringComparison.Ordinal)) return;
                _className = value;
                RaisePropertyChanged(nameof(ClassName));
            }
        }

        public int Points
        {
            get => _points;
            set
            {
                if (_points == value) return;
                _points = value;
                // PointsFormat is derived from Points, so its change is raised alongside it.
                RaisePropertyChanged(nameof(PointsFormat));
                RaisePropertyChanged(nameof(Points));
            }
        }

        [JsonIgnore]
        public string PointsFormat
        {
            get
            {
                // Zero would format as an empty string with "###,###", so it is returned
                // explicitly. For example, 2500 becomes "2,500" under comma grouping.
                if (Points == 0) return "0";
                return Points.ToString("###,###");
            }
        }
        private bool _isNoClass;

        public bool IsNoClass
        {
            get => _isNoClass;
            set
            {
                if (_isNoClass == value) return;
                _isNoClass = value;
                RaisePropertyChanged(nameof(IsNoClass));
            }
        }
        private int? _courseId;

        public int? CourseId
        {
            get => _courseId;
            set
            {
                // Equals on the boxed values treats null and null as equal. Assigning null twice
                // therefore raises no change.
                if (Equals(CourseId, value)) return;
                _courseId = value;
                RaisePropertyChanged(nameof(CourseId));
            }
        }


    }
}
