using System;
using System.ComponentModel;
using Math.Shared.Model;
using System.Runtime.CompilerServices;
using PropertyChanged;
using Newtonsoft.Json;
using Math.Shared.Service;

namespace Math.Teacher
{
    #region medal
    /// <summary>
    /// A medal is drawn at half opacity until it is earned.
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class MedalItem : INotifyPropertyChanged
    {
        private string _medalImage;
        private double _medalOpacity = 0.5;
        private bool _isGetted;

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public string MedalImage
        {
            get => _medalImage;
            set
            {
                if (string.Equals(_medalImage, value, StringComparison.Ordinal)) return;
                _medalImage = value;
                RaisePropertyChanged(nameof(MedalImage));
            }
        }

        public bool IsGetted
        {
            get => _isGetted;
            set
            {
                if (value != _isGetted)
                {
                    _isGetted = value;
                    RaisePropertyChanged(nameof(IsGetted));
                    // IsGetted drives the opacity: 1 when earned, 0.5 otherwise. A value set
                    // directly on MedalOpacity is overwritten the next time IsGetted changes. The
                    // 0.5 default matches the unearned default.
                    MedalOpacity = value ? 1d : 0.5d;
                }
            }
        }

        public double MedalOpacity
        {
            get => _medalOpacity;
            set
            {
                if (_medalOpacity == value) return;
                _medalOpacity = value;
                RaisePropertyChanged(nameof(MedalOpacity));
            }
        }
    }

    #endregion

    #region student
    /// <summary>
    /// OptOut means every public property is serialized unless it is marked JsonIgnore.
    /// Display-only values such as PointsFormat, DingCount and HasMessage are excluded this way.
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    [JsonObject(MemberSerialization.OptOut)]
    public class StudentInfo : SelectableObject
    {
        public string Id
        {
            get => _id;
            set
            {
                if (string.Equals(_id, value, StringComparison.Ordinal)) return;
                _id = value;
                RaisePropertyChanged(nameof(Id));
            }
        }

        public string Username
        {
            get => _username;
            set
            {
                if (string.Equals(_username, value, StringComparison.Ordinal)) return;
                _username = value;
                RaisePropertyChanged(nameof(Username));
            }
        }

        /// <summary>
        /// With NullValueHandling.Ignore, a null head_url is not applied. The placeholder image set
        /// in the field initializer stays in place instead of becoming null.
        /// </summary>
        [JsonProperty(PropertyName = "head_url", NullValueHandling = NullValueHandling.Ignore)]
        public string HeadImage
        {
            get => _headImage;
            set
            {
                if (string.Equals(_headImage, value, StringComparison.Ordinal)) return;
                _headImage = value;
                RaisePropertyChanged(nameof(HeadImage));
            }
        }

        public string Post
        {
            get => _post;
            set
            {
                if (string.Equals(_post, value, StringComparison.Ordinal)) return;
                _post = value;
                RaisePropertyChanged(nameof(Post));
            }
        }

        public string Name
        {
            get => _name;
            set
            {
                if (string.Equals(_name, value, StringComparison.Ordinal)) return;
                _name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }

        [JsonProperty(PropertyName = "student_remark")]
        public string Remark
        {
            get => _remark;
            set
            {
                if (string.Equals(_remark, value, StringComparison.Ordinal)) return;
                _remark = value;
                RaisePropertyChanged(nameof(Remark));
            }
        }
        private string _id = string.Empty;
        private string _username = string.Empty;
        private string _headImage = "grxx_tx.png";
        private string _post = string.Empty;
        private string _name = string.Empty;
        private string _remark = string.Empty;
        private int _points;

        public int Points
        {
            get => _points;
            set
            {
                if (_points == value) return;
                _points = value;
                // PointsFormat has no backing field and is computed from Points, so it must be
                // raised whenever Points changes.
                RaisePropertyChanged(nameof(PointsFormat));
                RaisePropertyChanged(nameof(Points));
            }
        }

        [JsonIgnore]
        public string PointsFormat
        {
            get
            {
                // The format "###,###" renders zero as an empty string, so zero is special-cased.
                // Other values get group separators, for example 1234567 becomes "1,234,567" in a
                // culture that groups with commas.
                if (Points == 0) return "0";
                return Points.ToString("###,###");
            }
        }
        [JsonProperty(PropertyName = "school_id")]
        public int SchoolId
        {
            get => _schoolId;
            set
            {
                if (_schoolId == value) return;
                _schoolId = value;
                RaisePropertyChanged(nameof(SchoolId));
            }
        }

        [JsonProperty(PropertyName = "id_number")]
        public string IdNumber
        {
            get => _idNumber;
            set
            {
                if (string.Equals(_idNumber, value, StringComparison.Ordinal)) return;
                _idNumber = value;
                RaisePropertyChanged(nameof(IdNumber));
            }
        }

        private int _schoolId;
        private string _idNumber;

        [JsonProperty(PropertyName = "hintable")]
        [JsonConverter(typeof(ServerBoolConvert))]
        public bool Hintable
        {
            get => _hintable;
            set
            {
                if (_hintable == value) return;
                _hintable = value;
                RaisePropertyChanged(nameof(Hintable));
            }
        }
        private bool _hintable;

        private int _dingCount;
        [JsonIgnore]
        public int DingCount
        {
            get => _dingCount;
            set
            {
                if (_dingCount == value) return;
                _dingCount = value;
                RaisePropertyChanged(nameof(DingCount));
            }
        }

        private bool _hasMessage;
        [JsonIgnore]
        public bool HasMessage
        {
            get => _hasMessage;
            set
            {
                if (_hasMessage == value) return;
                _hasMessage = value;
                RaisePropertyChanged(nameof(HasMessage));
            }
        }
    }

    #endregion
}
