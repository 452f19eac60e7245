using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Math.Shared.Service;
using Xamarin.Forms;

namespace Math.Shared
{
    /// <summary>
    /// What the server answers to every request: a RequestResultCode, a message and the data.
    /// </summary>
    public class RequestResult
    {
        [JsonProperty("code")]
        public RequestResultCode Code { get; set; }

        [JsonProperty("msg")]
        public string Msg { get; set; } = string.Empty;

        [JsonProperty("data")]
        public JToken Data { get; set; }
    }

    public static class RestService
    {
        static readonly CookieContainer _cookies = new CookieContainer();
        static readonly HttpClient _client = new HttpClient(new HttpClientHandler { CookieContainer = _cookies });

        /// <summary>
        /// Holds the session cookie that sign-in sets; the web view copies it.
        /// </summary>
        public static CookieContainer GetCookie() => _cookies;

        /// <summary>
        /// Posts the fields, and the file at filePath if one is given, to {server}/{controller}/{action}.
        /// A request that needs a signed-in user fails with ErrorLoginState before it is sent when
        /// nobody is signed in, and an unreachable server gives Offline. Unless silent, a failure
        /// shows the message to the user.
        /// </summary>
        public static async Task<RequestResult> SendRequest(Dictionary<string, string> para, string controller, string action,
            bool needLogin = true, string filePath = null, bool silent = false)
        {
            RequestResult result;
            if (needLogin && MathApp.LoginInfo == null)
            {
                result = new RequestResult { Code = RequestResultCode.ErrorLoginState, Msg = "请先登录" };
            }
            else
            {
                try
                {
                    para = para ?? new Dictionary<string, string>();
                    HttpContent content;
                    if (filePath == null)
                    {
                        content = new FormUrlEncodedContent(para);
                    }
                    else
                    {
                        var form = new MultipartFormDataContent();
                        foreach (var item in para)
                            form.Add(new StringContent(item.Value ?? string.Empty), item.Key);
                        form.Add(new ByteArrayContent(File.ReadAllBytes(filePath)), "file", Path.GetFileName(filePath));
                        content = form;
                    }
                    var response = await _client.PostAsync(CommonConstant.URL_SERVER_DOMAIN + controller + "/" + action, content);
                    result = JsonConvert.DeserializeObject<RequestResult>(await response.Content.ReadAsStringAsync())
                        ?? new RequestResult { Code = RequestResultCode.ErrorServer, Msg = "服务器错误" };
                }
                catch (Exception ex) when (ex is HttpRequestException || ex is TaskCanceledException)
                {
                    result = new RequestResult { Code = RequestResultCode.Offline, Msg = "网络连接失败，请稍后再试" };
                }
            }
            if (!silent && result.Code != RequestResultCode.Success && Application.Current?.MainPage != null)
            {
                await Application.Current.MainPage.DisplayAlert("提示", result.Msg, "确定");
            }
            return result;
        }
    }
}
