using PropertyChanged;
using System.ComponentModel;

namespace Math.Teacher
{
    /// <summary>
    /// A class of the signed-in teacher, as the class list shows it.
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class ClassInfo : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public int Id { get; set; }

        public string ClassName { get; set; } = string.Empty;

        public string SchoolName { get; set; } = string.Empty;

        public int CourseId { get; set; }

        /// <summary>
        /// The course's name: textbook and volume.
        /// </summary>
        public string CurrentBook { get; set; } = string.Empty;
    }
}
