// Part of the stand-in for the app's backend: the school's data, in memory, read from seed.json.
using System.Text.Json;

namespace Math.Server
{
    public class User
    {
        public string Id { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string Name { get; set; }
        public int Role { get; set; }
        public string HeadImage { get; set; } = "default_avatar.png";
    }

    public class Student
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Username { get; set; }
        public string Remark { get; set; }
        public string HeadImage { get; set; } = "grxx_tx.png";
        public int Points { get; set; }

        /// <summary>
        /// The study figures of the student's card.
        /// </summary>
        public Dictionary<string, int> Study { get; set; } = new();

        public object ToJson() => new Dictionary<string, object>
        {
            ["id"] = Id, ["username"] = Username, ["name"] = Name, ["student_remark"] = Remark ?? Name, ["head_url"] = HeadImage, ["points"] = Points
        };
    }

    public class SchoolClass
    {
        public int Id { get; set; }
        public string ClassName { get; set; }
        public string TeacherId { get; set; }
        public int CourseId { get; set; }
        public List<Student> Students { get; set; } = new();
    }

    public class Course
    {
        public int Id { get; set; }
        public string BookType { get; set; }
        public string SubType { get; set; }
        public string CourseName => BookType + " " + SubType;
    }

    public class School
    {
        public string Name { get; set; }
    }

    public class Store
    {
        public School School { get; set; }
        public List<User> Users { get; set; } = new();
        public List<Course> Courses { get; set; } = new();
        public List<SchoolClass> Classes { get; set; } = new();

        /// <summary>
        /// Session cookie -> user id.
        /// </summary>
        public Dictionary<string, string> Sessions { get; } = new();

        /// <summary>
        /// The SMS code last sent to each phone.
        /// </summary>
        public Dictionary<string, string> Codes { get; } = new();

        public bool CodeIsRight(string phone, string code) => !string.IsNullOrEmpty(code) && Codes.GetValueOrDefault(phone) == code;

        /// <summary>
        /// The notifications waiting for each user, until the messaging service fetches them.
        /// </summary>
        public Dictionary<string, List<object>> Notifications { get; } = new();

        public Course CourseOf(SchoolClass c) => Courses.First(x => x.Id == c.CourseId);

        public static Store Load(string path)
        {
            return JsonSerializer.Deserialize<Store>(File.ReadAllText(path), new JsonSerializerOptions(JsonSerializerDefaults.Web));
        }

        public void Notify(string userId, int subType, string data, string title, string msg)
        {
            if (!Notifications.TryGetValue(userId, out var list))
                Notifications[userId] = list = new List<object>();
            list.Add(new { subType, data, title, msg });
        }
    }
}
