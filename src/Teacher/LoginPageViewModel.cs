/*
 * Signs a teacher in and sets up the session before the main page shows. LoginCommand sends the
 * phone and password. On success it stores the TeacherInfo in MathApp.LoginInfo, copies the name
 * and head image into GlobalData, and logs in to the messaging service with this object as
 * callback. It then loads messages and the course list and shows the main page. Registering and
 * password recovery are pushed pages, and each returns the phone to ReverseInit. The
 * IRequestCallback methods report messaging login failures as alerts.
 */
using System.Collections.Generic;
using System.Windows.Input;
using FreshMvvm;
using Math.Shared;
using Math.Shared.Interface;
using Math.Shared.Model;
using Math.Shared.Service;
using Xamarin.Forms;

namespace Math.Teacher
{
    public class LoginPageViewModel : FreshBasePageModel, IRequestCallback
    {
        string _phoneNumber = string.Empty;
        public string PhoneNumber
        {
            set
            {
                if (string.Equals(_phoneNumber, value, System.StringComparison.Ordinal)) return;
                _phoneNumber = value;
                RaisePropertyChanged();
            }
            get { return _phoneNumber; }
        }

        string _password = string.Empty;
        public string Password
        {
            set
            {
                if (string.Equals(_password, value, System.StringComparison.Ordinal)) return;
                _password = value;
                RaisePropertyChanged();
            }
            get { return _password; }
        }

        public ICommand LoginCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            if (string.IsNullOrWhiteSpace(PhoneNumber))
            {
                await CoreMethods.DisplayAlert("提示", "请输入手机号", "确定");
                tcs.SetResult(true);
                return;
            }
            // The phone is trimmed but the password is sent exactly as typed.
            var para = new Dictionary<string, string> { { "phone", PhoneNumber.Trim() }, { "password", Password } };
            var result = await RestService.SendRequest(para, "account", "login", false);
            if (result.Code == RequestResultCode.Success)
            {
                // Set first, because the following steps read MathApp.LoginInfo.
                MathApp.LoginInfo = result.Data.ToObject<TeacherInfo>();
                GlobalData.Current.CurrentUserName = MathApp.LoginInfo.Name;
                GlobalData.Current.CurrentHeadImage = MathApp.LoginInfo.HeadImage;
                // Does not wait for the messaging login. Its outcome arrives later through
                // OnSuccess, OnFailed or OnException.
                DependencyService.Get<IMessagingManager>().Login(this);
                GlobalData.Current.LoadMessageData();
                var courses = await RestService.SendRequest(null, "course", "list");
                // A failed course request does not stop sign-in. HomeworkCourseList keeps its
                // earlier value.
                if (courses.Code == RequestResultCode.Success)
                    HomeworkCourse.HomeworkCourseList = courses.Data.ToObject<List<HomeworkCourse>>();
                App.ShowMain();
            }
            // A failed login only completes the command and stays on this page.
            tcs.SetResult(true);
        });

        public ICommand RegisterCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            await CoreMethods.PushPageModel<RegisterAccountViewModel>();
            tcs.SetResult(true);
        });

        public ICommand GetbackPasswordCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            await CoreMethods.PushPageModel<GetbackPasswordPageViewModel>();
            tcs.SetResult(true);
        });

        /// <summary>
        /// Registering or getting back a password hands back the phone, ready to sign in.
        /// </summary>
        public override void ReverseInit(object returnedData)
        {
            base.ReverseInit(returnedData);
            if (returnedData is string phone)
            {
                PhoneNumber = phone;
                // Clears any earlier password, so only the returned phone is kept.
                Password = string.Empty;
            }
        }

        public void OnSuccess(object obj)
        {
        }

        /// <summary>
        /// Shown on the current main page, because the callback can arrive after navigation.
        /// </summary>
        public void OnFailed(int code)
        {
            Application.Current.MainPage.DisplayAlert("提示", "消息服务登录失败：" + code, "确定");
        }

        public void OnException(string ex)
        {
            Application.Current.MainPage.DisplayAlert("提示", "消息服务登录失败：" + ex, "确定");
        }
    }
}
