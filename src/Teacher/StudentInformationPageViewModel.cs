/*
 * Shows a student's card in a popup. Init takes the StudentInfo passed in and shows it at once. It
 * then asks the server for that student's figures by id and copies eleven integer fields from the
 * reply's JSON object into bindable properties. Each property raises a change only when its value
 * differs, so the view updates as the figures arrive. A failed request leaves every figure at
 * zero.
 */
using System.Collections.Generic;
using System.Windows.Input;
using FreshMvvm;
using Math.Shared;
using Math.Shared.Service;
using Newtonsoft.Json.Linq;

namespace Math.Teacher
{
    /// <summary>
    /// A student's card, with the study figures that the server keeps for the student.
    /// </summary>
    public class StudentInformationPageViewModel : FreshBasePageModel
    {
        /// <summary>
        /// Set once in Init from the navigation data; the view reads the card's own fields from it.
        /// </summary>
        StudentInfo _student;
        public StudentInfo Student
        {
            set
            {
                if (Equals(_student, value)) return;
                _student = value;
                RaisePropertyChanged();
            }
            get { return _student; }
        }

        /// <summary>
        /// This and the figures below come from the student/info reply; each stays 0 until the
        /// reply arrives.
        /// </summary>
        int _practiceBook;
        public int PracticeBook
        {
            set
            {
                if (_practiceBook == value) return;
                _practiceBook = value;
                RaisePropertyChanged();
            }
            get { return _practiceBook; }
        }

        int _practiceWeek;
        public int PracticeWeek
        {
            set
            {
                if (_practiceWeek == value) return;
                _practiceWeek = value;
                RaisePropertyChanged();
            }
            get { return _practiceWeek; }
        }

        int _practiceDay;
        public int PracticeDay
        {
            set
            {
                if (_practiceDay == value) return;
                _practiceDay = value;
                RaisePropertyChanged();
            }
            get { return _practiceDay; }
        }

        int _mathKnowledge;
        public int MathKnowledge
        {
            set
            {
                if (_mathKnowledge == value) return;
                _mathKnowledge = value;
                RaisePropertyChanged();
            }
            get { return _mathKnowledge; }
        }

        int _mathComputationalForceQuestion;
        public int MathComputationalForceQuestion
        {
            set
            {
                if (_mathComputationalForceQuestion == value) return;
                _mathComputationalForceQuestion = value;
                RaisePropertyChanged();
            }
            get { return _mathComputationalForceQuestion; }
        }

        int _mathComputationalMatch;
        public int MathComputationalMatch
        {
            set
            {
                if (_mathComputationalMatch == value) return;
                _mathComputationalMatch = value;
                RaisePropertyChanged();
            }
            get { return _mathComputationalMatch; }
        }

        int _mathExampleAnswer;
        public int MathExampleAnswer
        {
            set
            {
                if (_mathExampleAnswer == value) return;
                _mathExampleAnswer = value;
                RaisePropertyChanged();
            }
            get { return _mathExampleAnswer; }
        }

        int _mathExampleVideo;
        public int MathExampleVideo
        {
            set
            {
                if (_mathExampleVideo == value) return;
                _mathExampleVideo = value;
                RaisePropertyChanged();
            }
            get { return _mathExampleVideo; }
        }

        int _mathGiftBagVideo;
        public int MathGiftBagVideo
        {
            set
            {
                if (_mathGiftBagVideo == value) return;
                _mathGiftBagVideo = value;
                RaisePropertyChanged();
            }
            get { return _mathGiftBagVideo; }
        }

        int _mathHomework;
        public int MathHomework
        {
            set
            {
                if (_mathHomework == value) return;
                _mathHomework = value;
                RaisePropertyChanged();
            }
            get { return _mathHomework; }
        }

        int _mathHomeworkVideo;
        public int MathHomeworkVideo
        {
            set
            {
                if (_mathHomeworkVideo == value) return;
                _mathHomeworkVideo = value;
                RaisePropertyChanged();
            }
            get { return _mathHomeworkVideo; }
        }

        /// <summary>
        /// Init is async void, so navigation goes on while the request runs and the figures fill in
        /// afterwards. The caller cannot await this work or catch its exceptions.
        /// </summary>
        public override async void Init(object initData)
        {
            base.Init(initData);
            Student = (StudentInfo)initData;
            // A null initData makes this line throw, because Student is still null when Student.Id
            // is read.
            var result = await RestService.SendRequest(new Dictionary<string, string> { { "student_id", Student.Id } }, "student", "info");
            if (result.Code != RequestResultCode.Success) return;
            // Data must be a JSON object. Each (int) cast throws if its key is missing, holds null
            // or cannot convert to int; Init then stops part way, with the earlier figures already
            // set.
            var data = (JObject)result.Data;
            // Keys map one to one onto the properties, in the same order; for example, a reply
            // holding practice_book 3 sets PracticeBook to 3.
            PracticeBook = (int)data["practice_book"];
            PracticeWeek = (int)data["practice_week"];
            PracticeDay = (int)data["practice_day"];
            MathKnowledge = (int)data["math_knowledge"];
            MathComputationalForceQuestion = (int)data["math_computational_force_question"];
            MathComputationalMatch = (int)data["math_computational_match"];
            MathExampleAnswer = (int)data["math_example_answer"];
            MathExampleVideo = (int)data["math_example_video"];
            MathGiftBagVideo = (int)data["math_gift_bag_video"];
            MathHomework = (int)data["math_homework"];
            MathHomeworkVideo = (int)data["math_homework_video"];
        }

        public ICommand ClosedCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            await (CoreMethods as PopupablePageModelCoreMethods).PopPopupPageModel();
            tcs.SetResult(true);
        });
    }
}
