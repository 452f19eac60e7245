/*
 * Maps one educational-affairs request from JSON and derives display text for a message list from
 * it: a title and detail sentence chosen by op_code, the sender, a local time string and a message
 * id. NewsDetail is built on demand and cached in _detail. Because the cache test is
 * IsNullOrEmpty, an empty result is rebuilt on every read, while non-empty text is kept. For
 * op_code 1 it reads atta_data as comma-separated course ids and looks up their names in
 * HomeworkCourse.HomeworkCourseList, so the course-specific wording only appears if that list
 * already holds both ids at the first read.
 */
using System;
using System.Linq;
using Math.Shared.Model;
using Math.Shared.Service;
using Newtonsoft.Json;
using PropertyChanged;

namespace Math.Teacher
{
    [JsonObject(MemberSerialization.OptOut)]
    [AddINotifyPropertyChangedInterface]
    public class EducationalNews
    {
        private string _detail = string.Empty;

        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        [JsonProperty(PropertyName = "teacher_name")]
        public string SenderName { get; set; } = string.Empty;

        [JsonProperty(PropertyName = "class_name")]
        public string ClassName { get; set; } = string.Empty;

        [JsonProperty(PropertyName = "to_name")]
        public string ToName { get; set; } = string.Empty;

        [JsonProperty(PropertyName = "atta_data", NullValueHandling = NullValueHandling.Ignore)]
        public string AttachData { get; set; } = string.Empty;

        [JsonProperty(PropertyName = "send_time")]
        public int SendTime { get; set; }

        [JsonProperty(PropertyName = "op_code", NullValueHandling = NullValueHandling.Ignore)]
        public int OPCode { get; set; }

        [JsonIgnore]
        public string NewsDetail
        {
            get
            {
                // An empty cache, as from an unknown op_code, sends every read back through this
                // branch.
                if (string.IsNullOrEmpty(_detail))
                {
                    if (OPCode == 1)
                    {
                        string fromCourse = string.Empty;
                        string toCourse = string.Empty;
                        if (!string.IsNullOrEmpty(AttachData))
                        {
                            int fId, tId;
                            // Example: AttachData "3,5" gives fId 3 and tId 5, and each id that
                            // matches a course in HomeworkCourseList supplies that course's name.
                            var split = AttachData.Split(',');
                            if (int.TryParse(split[0], out fId))
                            {
                                var hc = HomeworkCourse.HomeworkCourseList.FirstOrDefault(x => x.Id == fId);
                                if (hc != null)
                                {
                                    fromCourse = hc.CourseName;
                                }
                            }
                            // A single id with no comma leaves toCourse empty, so the generic
                            // upgrade sentence is used.
                            if (split.Length > 1 && int.TryParse(split[1], out tId))
                            {
                                var hc = HomeworkCourse.HomeworkCourseList.FirstOrDefault(x => x.Id == tId);
                                if (hc != null)
                                {
                                    toCourse = hc.CourseName;
                                }
                            }
                        }
                        // Both course names must resolve; if either is missing, the sentence falls
                        // back to a plain class-upgrade request with no course names.
                        if (string.IsNullOrEmpty(fromCourse) || string.IsNullOrEmpty(toCourse))
                        {
                            _detail = string.Format("{0}请求将班级“{1}”进行升班", SenderName, ClassName);
                        }
                        else
                        {
                            _detail = string.Format("{0}请求将班级“{1}”的所学课程由“{2}”升级为“{3}”", SenderName, ClassName, fromCourse, toCourse);
                        }
                    }
                    else if (OPCode == 2)
                    {
                        _detail = string.Format("{0}请求将班级“{1}”转让给{2}", SenderName, ClassName, ToName);
                    }
                    else if (OPCode == 3)
                    {
                        _detail = string.Format("{0}请求将班级“{1}”删除", SenderName, ClassName);
                    }
                    else
                    {
                        _detail = string.Empty;
                    }
                }
                return _detail;
            }
        }

        [JsonProperty(PropertyName = "is_read")]
        public bool IsRead { get; set; }

        /// <summary>
        /// What the request asks, by its op_code.
        /// </summary>
        [JsonIgnore]
        public string Title => OPCode == 1 ? "课程变更申请" : OPCode == 2 ? "班级转让申请" : OPCode == 3 ? "班级删除申请" : "教务信息";

        [JsonIgnore]
        public string FromUser => SenderName;

        [JsonIgnore]
        public string Content => NewsDetail;

        /// <summary>
        /// SendTime is an int server timestamp; Extensions.ServerTimeToLocal converts it, then it
        /// is formatted to the minute.
        /// </summary>
        [JsonIgnore]
        public string LocalTime => Extensions.ServerTimeToLocal(SendTime).ToString("yyyy-MM-dd HH:mm");

        /// <summary>
        /// The id is prefixed with the enum name of ImMessageSubType.ClassAdmin, so Id 42 gives
        /// "ClassAdmin42".
        /// </summary>
        [JsonIgnore]
        public string MessageId => ImMessageSubType.ClassAdmin.ToString() + Id.ToString();
    }
}
