using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using FreshMvvm;
using Math.Shared;
using Math.Shared.Model;
using Math.Shared.Service;

namespace Math.Teacher
{
    public class ToClassPageViewModel : FreshBasePageModel
    {
        ObservableCollection<ClassInfo> _classList = new ObservableCollection<ClassInfo>();
        public ObservableCollection<ClassInfo> ClassList
        {
            set
            {
                if (Equals(_classList, value)) return;
                _classList = value;
                RaisePropertyChanged();
            }
            get { return _classList; }
        }

        int _pos;
        public int Pos
        {
            set
            {
                if (_pos == value) return;
                _pos = value;
                RaisePropertyChanged();
            }
            get { return _pos; }
        }

        bool _noClass;
        public bool NoClass
        {
            set
            {
                if (_noClass == value) return;
                _noClass = value;
                RaisePropertyChanged();
            }
            get { return _noClass; }
        }

        string _textMessage = string.Empty;
        public string TextMessage
        {
            set
            {
                if (string.Equals(_textMessage, value, System.StringComparison.Ordinal)) return;
                _textMessage = value;
                RaisePropertyChanged();
            }
            get { return _textMessage; }
        }

        public bool IsDean => MathApp.LoginInfo?.Role == RoleType.Dean;

        public override void Init(object initData)
        {
            base.Init(initData);
            LoadClassList();
        }

        /// <summary>
        /// Loads the teacher's classes and shows the one with selId, or the first.
        /// </summary>
        public async void LoadClassList(int selId = 0)
        {
            var result = await RestService.SendRequest(null, "class", "list");
            if (result.Code != RequestResultCode.Success) return;
            var list = result.Data.ToObject<List<ClassInfo>>();
            ClassList = new ObservableCollection<ClassInfo>(list);
            NoClass = list.Count == 0;
            TextMessage = NoClass ? "您还没有班级，点击右下角的按钮创建一个班级吧" : string.Empty;
            Pos = System.Math.Max(0, list.FindIndex(x => x.Id == selId));
        }
    }
}
