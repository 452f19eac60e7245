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
        public string TermDate { get; set; }
        public List<int> Medals { get; set; } = new();
    }

    public class Goods
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public decimal Price { get; set; }
    }

    /// <summary>
    /// A purchase: student and goods pairs, and the total the server computed; its payment never
    /// completes unless the payment provider says so.
    /// </summary>
    public class Order
    {
        public int Id { get; set; }
        public string TeacherId { get; set; }
        public int PayType { get; set; }
        public List<(Student Student, Goods Goods)> Items { get; set; }
        public decimal Total { get; set; }
        public bool Paid { get; set; }
    }

    public class Medal
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Image { get; set; }
    }

    /// <summary>
    /// What a teacher sent through 联系我们.
    /// </summary>
    public record Feedback(string UserId, string Content, string Phone, string PictureName, int PictureSize);

    public class Student
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Username { get; set; }
        public string Remark { get; set; }
        public string HeadImage { get; set; } = "grxx_tx.png";
        public int Points { get; set; }

        /// <summary>
        /// The goods that the student has subscribed.
        /// </summary>
        public List<int> Goods { get; set; } = new();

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

    /// <summary>
    /// A teacher's request that the dean decides: op_code 3 deletes the class, 1 changes its course
    /// (atta_data "fromCourseId,toCourseId"), 2 transfers it to ToTeacherId.
    /// </summary>
    public class ClassRequest
    {
        public int Id { get; set; }
        public int OpCode { get; set; }
        public int ClassId { get; set; }
        public string TeacherId { get; set; }
        public string ToTeacherId { get; set; }
        public string AttaData { get; set; }
        public long SendTime { get; set; }

        /// <summary>
        /// 0 waiting, 1 approved, 2 refused.
        /// </summary>
        public int State { get; set; }

        public bool IsRead { get; set; }

        /// <summary>
        /// Deleted from the dean's messages.
        /// </summary>
        public bool Deleted { get; set; }

        /// <summary>
        /// The class's name when the request was decided, kept for a class that is gone.
        /// </summary>
        public string ClassName { get; set; }
    }

    /// <summary>
    /// A QR code that the server knows: operation is a CodeOperationType, contentType a CodeContentType.
    /// </summary>
    public class ScanCode
    {
        public string Code { get; set; }
        public int Operation { get; set; }
        public int ContentType { get; set; }
        public string Title { get; set; }
        public JsonElement? Answers { get; set; }
        public string QuestionUrl { get; set; }
        public string AnalysImage { get; set; }
        public string VideoUrl { get; set; }
    }

    public class School
    {
        public string Name { get; set; }

        /// <summary>
        /// The name of the school's teaching group, which the dean sets.
        /// </summary>
        public string TeamName { get; set; }
    }

    public class Store
    {
        public School School { get; set; }
        public List<User> Users { get; set; } = new();
        public List<Course> Courses { get; set; } = new();
        public List<SchoolClass> Classes { get; set; } = new();
        public List<ClassRequest> Requests { get; set; } = new();
        public List<Medal> Medals { get; set; } = new();
        public List<Goods> Goods { get; set; } = new();
        public List<Order> Orders { get; } = new();
        public string Rules { get; set; }
        public List<Feedback> Feedbacks { get; } = new();

        /// <summary>
        /// Uploaded head images by file name.
        /// </summary>
        public Dictionary<string, byte[]> HeadImages { get; } = new();
        public List<ScanCode> ScanCodes { get; set; } = new();

        /// <summary>
        /// The dean's requests to extend teachers' accounts: the teachers' ids.
        /// </summary>
        public List<List<string>> Resubscriptions { get; } = new();

        /// <summary>
        /// Desktop sign-in code -> the user signed in there.
        /// </summary>
        public Dictionary<string, string> DesktopSessions { get; } = new();

        public bool IsWaiting(SchoolClass c) => Requests.Any(r => r.ClassId == c.Id && r.State == 0);

        public User UserOf(string id) => Users.FirstOrDefault(u => u.Id == id);

        public object TeacherJson(User u) => new { u.Id, u.Username, u.Name, u.HeadImage, u.Role, SchoolName = School.Name };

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
