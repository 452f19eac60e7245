// The stand-in for the app's backend (see README): a plain ASP.NET Core service, in memory, seeded
// from seed.json. Every call is a form POST to /{controller}/{action} and answers {code, msg, data}.
using Microsoft.AspNetCore.Http.Features;

namespace Math.Server
{
    public record Call(HttpContext Context, IFormCollection Form, User User, Store Store)
    {
        public string this[string key] => Form[key].ToString();
    }

    public static class MathServer
    {
        public static IResult Ok(object data = null) => Results.Json(new { code = 200, msg = "", data });

        public static IResult Fail(int code, string msg) => Results.Json(new { code, msg, data = (object)null });

        public static WebApplication Create(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            var app = builder.Build();
            var store = Store.Load(Path.Combine(AppContext.BaseDirectory, "seed.json"));

            void Post(string path, Func<Call, IResult> handler, bool needUser = true)
            {
                app.MapPost(path, async context =>
                {
                    var form = context.Request.HasFormContentType ? await context.Request.ReadFormAsync() : FormCollection.Empty;
                    IResult result;
                    lock (store)
                    {
                        var cookie = context.Request.Cookies["session"];
                        var user = cookie != null && store.Sessions.TryGetValue(cookie, out var id) ? store.Users.FirstOrDefault(u => u.Id == id) : null;
                        result = needUser && user == null ? Fail(401, "请先登录") : handler(new Call(context, form, user, store));
                    }
                    await result.ExecuteAsync(context);
                });
            }

            Post("/account/login", call =>
            {
                var user = call.Store.Users.FirstOrDefault(u => u.Username == call["phone"]);
                if (user == null) return Fail(404, "账号不存在");
                if (user.Password != call["password"]) return Fail(401, "密码错误");
                var token = Guid.NewGuid().ToString("N");
                call.Store.Sessions[token] = user.Id;
                call.Context.Response.Cookies.Append("session", token);
                return Ok(new { user.Id, user.Username, user.Name, user.HeadImage, user.Role, SchoolName = call.Store.School.Name });
            }, needUser: false);

            Post("/class/list", call => Ok(call.Store.Classes.Where(c => c.TeacherId == call.User.Id)
                .Select(c => new { c.Id, c.ClassName, SchoolName = call.Store.School.Name })));

            Post("/message/login", call => Ok());

            Post("/message/poll", call =>
            {
                var list = call.Store.Notifications.GetValueOrDefault(call.User.Id) ?? new List<object>();
                call.Store.Notifications.Remove(call.User.Id);
                return Ok(list);
            });

            return app;
        }

        static void Main(string[] args)
        {
            Create(args).Run();
        }
    }
}
