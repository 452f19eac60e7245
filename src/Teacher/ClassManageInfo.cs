/*
 * Maps one class-management record from JSON, turning its snake_case keys into properties, and
 * builds a readable sentence for it from the sender, class and target names, chosen by op_code.
 * NewsDetail builds that text on its first read and caches it in _detail, so changes to the names
 * or OPCode after that read do not show.
 */
using System;
using Newtonsoft.Json;
using PropertyChanged;

namespace Math.Teacher
{
    [JsonObject(MemberSerialization.OptOut)]
    [AddINotifyPropertyChangedInterface]
    public class ClassManageInfo
    {
        private string _date;
        private string _detail;

        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        [JsonProperty(PropertyName = "teacher_name")]
        public string SenderName { get; set; } = string.Empty;

        [JsonProperty(PropertyName = "class_name")]
        public string ClassName { get; set; } = string.Empty;

        [JsonProperty(PropertyName = "to_name")]
        public string ToName { get; set; } = string.Empty;

        [JsonProperty(PropertyName = "send_time")]
        public int SendTime { get; set; }

        /// <summary>
        /// With NullValueHandling.Ignore, a JSON null op_code is skipped while reading, so OPCode
        /// stays 0 and gets the empty detail.
        /// </summary>
        [JsonProperty(PropertyName = "op_code", NullValueHandling = NullValueHandling.Ignore)]
        public int OPCode { get; set; }

        [JsonIgnore]
        public string NewsDetail
        {
            get
            {
                // A null _detail means the text is not built yet; once it is set, even to an empty
                // string, it is returned unchanged.
                if (_detail == null)
                {
                    if (OPCode == 1)
                    {
                        _detail = string.Empty;
                    }
                    else if (OPCode == 2)
                    {
                        // Transfer request: SenderName "A", ClassName "B", ToName "C" gives
                        // "A请求将B班级转让给C".
                        _detail = string.Format("{0}请求将{1}班级转让给{2}", SenderName, ClassName, ToName);
                    }
                    else if (OPCode == 3)
                    {
                        // Deletion request; ToName is not used here.
                        _detail = string.Format("{0}请求将{1}班级删除", SenderName, ClassName);
                    }
                    else
                    {
                        _detail = string.Empty;
                    }
                }
                return _detail;
            }
        }
    }
}
