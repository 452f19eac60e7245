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

        public string CourseName { get; set; } = string.Empty;
    }
}
