using System.Collections.Generic;

namespace Math.Shared.Model
{
    /// <summary>
    /// A course: one volume of a textbook. HomeworkCourseList holds the server's course list.
    /// </summary>
    public class HomeworkCourse
    {
        public static List<HomeworkCourse> HomeworkCourseList { get; set; } = new List<HomeworkCourse>();

        public int Id { get; set; }

        /// <summary>
        /// The textbook, as 人教版.
        /// </summary>
        public string BookType { get; set; } = string.Empty;

        /// <summary>
        /// The volume, as 三年级上册.
        /// </summary>
        public string SubType { get; set; } = string.Empty;

        public string CourseName { get; set; } = string.Empty;
    }
}
