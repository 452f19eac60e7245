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
            var store = Store.Load(Path.Combine(AppContext.BaseDirectory, "seed.json"));
            builder.Services.AddSingleton(store);
            var app = builder.Build();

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
                return Ok(call.Store.TeacherJson(user));
            }, needUser: false);

            // An SMS code for a phone: "register" wants a new phone, "reset" a known one. The SMS
            // itself is this console line.
            Post("/sms/send", call =>
            {
                var known = call.Store.Users.Any(u => u.Username == call["phone"]);
                if (call["type"] == "register" && known) return Fail(414, "该手机号已注册");
                if (call["type"] != "register" && !known) return Fail(404, "账号不存在");
                var code = Random.Shared.Next(100000, 1000000).ToString();
                call.Store.Codes[call["phone"]] = code;
                Console.WriteLine($"SMS to {call["phone"]}: {code}");
                return Ok();
            }, needUser: false);

            Post("/sms/verify", call => call.Store.CodeIsRight(call["phone"], call["code"]) ? Ok() : Fail(414, "验证码错误"), needUser: false);

            Post("/account/register", call =>
            {
                if (!call.Store.CodeIsRight(call["phone"], call["code"])) return Fail(414, "验证码错误");
                if (string.IsNullOrWhiteSpace(call["name"]) || string.IsNullOrEmpty(call["password"])) return Fail(414, "请输入姓名和密码");
                if (call.Store.Users.Any(u => u.Username == call["phone"])) return Fail(414, "该手机号已注册");
                call.Store.Codes.Remove(call["phone"]);
                call.Store.Users.Add(new User
                {
                    Id = (call.Store.Users.Max(u => int.Parse(u.Id)) + 1).ToString(),
                    Username = call["phone"], Password = call["password"], Name = call["name"], Role = 4
                });
                return Ok();
            }, needUser: false);

            Post("/account/reset_password", call =>
            {
                var user = call.Store.Users.FirstOrDefault(u => u.Username == call["phone"]);
                if (user == null || !call.Store.CodeIsRight(call["phone"], call["code"])) return Fail(414, "验证码错误");
                if (string.IsNullOrEmpty(call["password"])) return Fail(414, "请输入密码");
                call.Store.Codes.Remove(call["phone"]);
                user.Password = call["password"];
                return Ok();
            }, needUser: false);

            Post("/common/agreement_url", call => Ok(Absolute(call, "/agreement.html")), needUser: false);

            app.MapGet("/agreement.html", () => Results.Content(
                "<html><body><h1>用户服务协议</h1><p>本应用为教师管理数学班级提供服务。使用前请阅读并同意本协议。</p></body></html>", "text/html; charset=utf-8"));

            Post("/common/privacy_url", call => Ok(Absolute(call, "/privacy.html")), needUser: false);

            app.MapGet("/privacy.html", () => Results.Content(
                "<html><body><h1>隐私政策</h1><p>本应用只为提供服务收集您的手机号、姓名和班级信息，不向第三方提供。</p></body></html>", "text/html; charset=utf-8"));

            Post("/class/list", call => Ok(call.Store.Classes.Where(c => c.TeacherId == call.User.Id)
                .Select(c => new { c.Id, c.ClassName, SchoolName = call.Store.School.Name, c.CourseId, CurrentBook = call.Store.CourseOf(c).CourseName })));

            Post("/course/list", call => Ok(call.Store.Courses));

            // The signed-in teacher's own class, or null.
            SchoolClass ClassOf(Call call) => call.Store.Classes.FirstOrDefault(c => c.Id.ToString() == call["class_id"] && c.TeacherId == call.User.Id);

            Post("/class/create", call =>
            {
                if (string.IsNullOrWhiteSpace(call["name"])) return Fail(414, "请输入班级名称");
                if (!int.TryParse(call["course_id"], out var courseId) || call.Store.Courses.All(c => c.Id != courseId)) return Fail(414, "课程不存在");
                var created = new SchoolClass { Id = call.Store.Classes.Max(c => c.Id) + 1, ClassName = call["name"].Trim(), TeacherId = call.User.Id, CourseId = courseId };
                call.Store.Classes.Add(created);
                return Ok(created.Id);
            });

            Post("/class/detail", call =>
            {
                var found = ClassOf(call);
                if (found == null) return Fail(404, "班级不存在");
                return Ok(new Dictionary<string, object>
                {
                    ["class_info"] = new { found.Id, found.ClassName, SchoolName = call.Store.School.Name, found.CourseId, CurrentBook = call.Store.CourseOf(found).CourseName },
                    ["can_edit"] = !call.Store.IsWaiting(found),
                    ["students"] = found.Students.Select(x => x.ToJson())
                });
            });

            Post("/class/rename", call =>
            {
                var found = ClassOf(call);
                if (found == null) return Fail(404, "班级不存在");
                if (string.IsNullOrWhiteSpace(call["name"])) return Fail(414, "请输入班级名称");
                found.ClassName = call["name"].Trim();
                return Ok();
            });

            Post("/class/delete_student", call =>
            {
                var found = ClassOf(call);
                if (found == null || found.Students.RemoveAll(x => x.Id == call["student_id"]) == 0) return Fail(404, "学生不存在");
                return Ok();
            });

            app.MapGet("/class/ranking.html", (int class_id) =>
            {
                var found = store.Classes.FirstOrDefault(c => c.Id == class_id);
                if (found == null) return Results.NotFound();
                var rows = string.Concat(found.Students.OrderByDescending(x => x.Points).Select((x, i) => $"<li>{i + 1}. {x.Name} {x.Points}</li>"));
                return Results.Content($"<html><body><h1>{found.ClassName} 积分排行</h1><ol>{rows}</ol></body></html>", "text/html; charset=utf-8");
            });

            Post("/student/info", call =>
            {
                var student = call.Store.Classes.Where(c => c.TeacherId == call.User.Id).SelectMany(c => c.Students).FirstOrDefault(x => x.Id == call["student_id"]);
                if (student == null) return Fail(404, "学生不存在");
                return Ok(student.Study.ToDictionary(x => string.Concat(x.Key.Select(ch => char.IsUpper(ch) ? "_" + char.ToLower(ch) : ch.ToString())), x => x.Value));
            });

            Post("/school/teachers", call => Ok(call.Store.Users.Select(call.Store.TeacherJson)));

            Post("/school/classes", call => Ok(new Dictionary<string, object>
            {
                ["teachers"] = call.Store.Users.Select(call.Store.TeacherJson),
                ["classes"] = call.Store.Classes.Select(c => new Dictionary<string, object>
                {
                    ["id"] = c.Id, ["class_name"] = c.ClassName, ["course_id"] = c.CourseId, ["teacher_id"] = c.TeacherId
                })
            }));

            Post("/student/transfer", call =>
            {
                var from = call.Store.Classes.FirstOrDefault(c => c.Id.ToString() == call["from_class_id"] && c.TeacherId == call.User.Id);
                var to = call.Store.Classes.FirstOrDefault(c => c.Id.ToString() == call["to_class_id"]);
                var student = from?.Students.FirstOrDefault(x => x.Id == call["student_id"]);
                if (student == null || to == null || to == from) return Fail(404, "班级或学生不存在");
                from.Students.Remove(student);
                to.Students.Add(student);
                call.Store.Notify(to.TeacherId, 112, to.Id.ToString(), "班级学生变动", $"{student.Name}转入了{to.ClassName}");
                return Ok();
            });

            // A request for the dean; the class waits until the dean decides.
            Post("/class/request", call =>
            {
                var found = ClassOf(call);
                if (found == null) return Fail(404, "班级不存在");
                if (call.Store.IsWaiting(found)) return Fail(414, "该班级已有等待审批的申请");
                if (!int.TryParse(call["op_code"], out var opCode) || opCode < 1 || opCode > 3) return Fail(414, "申请类型不正确");
                if (opCode == 2 && call.Store.UserOf(call["to_teacher_id"]) == null) return Fail(414, "请选择要转让的老师");
                if (opCode == 1 && !call.Store.Courses.Any(c => call["atta_data"] == found.CourseId + "," + c.Id && c.Id != found.CourseId)) return Fail(414, "课程不正确");
                var request = new ClassRequest
                {
                    Id = call.Store.Requests.Max(r => (int?)r.Id).GetValueOrDefault() + 1, OpCode = opCode, ClassId = found.Id, TeacherId = call.User.Id,
                    ToTeacherId = opCode == 2 ? call["to_teacher_id"] : null, AttaData = opCode == 1 ? call["atta_data"] : null,
                    SendTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds()
                };
                call.Store.Requests.Add(request);
                foreach (var dean in call.Store.Users.Where(u => u.Role == 3))
                    call.Store.Notify(dean.Id, 106, request.Id.ToString(), "班级管理审批", $"{call.User.Name}提交了班级“{found.ClassName}”的申请");
                return Ok(request.Id);
            });

            string Absolute(Call call, string path) => string.IsNullOrEmpty(path) || !path.StartsWith("/") ? path
                : $"{call.Context.Request.Scheme}://{call.Context.Request.Host}{path}";

            // The address of the answer pictures, in Base64 as the app expects it.
            Post("/common/answer_image_url", call => Ok(Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(Absolute(call, "/answer_images/")))), needUser: false);

            Post("/code/read", call =>
            {
                var code = call.Store.ScanCodes.FirstOrDefault(c => c.Code == call["code"]);
                if (code == null) return Fail(404, "无法识别的二维码");
                return Ok(new Dictionary<string, object>
                {
                    ["operation"] = code.Operation, ["content_type"] = code.ContentType, ["title"] = code.Title, ["answers"] = code.Answers,
                    ["question_url"] = Absolute(call, code.QuestionUrl), ["analys_image"] = code.AnalysImage, ["video_url"] = Absolute(call, code.VideoUrl)
                });
            });

            Post("/code/desktop_login", call =>
            {
                if (!call.Store.ScanCodes.Any(c => c.Code == call["code"] && c.Operation == 10)) return Fail(404, "无法识别的二维码");
                call.Store.DesktopSessions[call["code"]] = call.User.Id;
                return Ok();
            });

            // The pages that the codes point at, shown in the app's web popup.
            app.MapGet("/questions/{id}", (string id) => Results.Content($"<html><body><h1>题目 {id}</h1></body></html>", "text/html; charset=utf-8"));
            app.MapGet("/answer_images/{name}", (string name) => Results.Content($"<html><body><h1>解析 {name}</h1></body></html>", "text/html; charset=utf-8"));
            app.MapGet("/videos/{id}", (string id) => Results.Content($"<html><body><h1>视频讲解 {id}</h1></body></html>", "text/html; charset=utf-8"));

            // The dean's pages: the school's requests and teachers.
            bool IsDean(Call call) => call.User.Role == 3;

            Post("/news/list", call => !IsDean(call) ? Fail(401, "仅教务主任可用") : Ok(call.Store.Requests.Where(r => !r.Deleted).OrderByDescending(r => r.SendTime).Select(r =>
            {
                var found = call.Store.Classes.FirstOrDefault(c => c.Id == r.ClassId);
                return new Dictionary<string, object>
                {
                    // A request that waits for the decision has its id, a decided one the id negated.
                    ["id"] = r.State == 0 ? r.Id : -r.Id, ["op_code"] = r.OpCode, ["teacher_name"] = call.Store.UserOf(r.TeacherId)?.Name,
                    ["class_name"] = found?.ClassName ?? r.ClassName ?? "", ["to_name"] = call.Store.UserOf(r.ToTeacherId)?.Name ?? "",
                    ["atta_data"] = r.AttaData, ["send_time"] = r.SendTime, ["is_read"] = r.IsRead
                };
            })));

            ClassRequest RequestOf(Call call) => IsDean(call) && int.TryParse(call["id"], out var id) ? call.Store.Requests.FirstOrDefault(r => r.Id == System.Math.Abs(id)) : null;

            Post("/news/read", call =>
            {
                var request = RequestOf(call);
                if (request == null) return Fail(404, "消息不存在");
                request.IsRead = true;
                return Ok();
            });

            Post("/news/delete", call =>
            {
                var request = RequestOf(call);
                if (request == null || request.State == 0) return Fail(414, "等待审批的申请不能删除");
                request.Deleted = true;
                return Ok();
            });

            // Approving applies the request: the class goes, changes course or moves to the other teacher.
            Post("/class/decide", call =>
            {
                var request = RequestOf(call);
                if (request == null || request.State != 0) return Fail(414, "该申请已处理");
                var found = call.Store.Classes.First(c => c.Id == request.ClassId);
                var approve = call["approve"] == "1";
                request.State = approve ? 1 : 2;
                request.ClassName = found.ClassName;
                if (approve && request.OpCode == 3) call.Store.Classes.Remove(found);
                if (approve && request.OpCode == 1) found.CourseId = int.Parse(request.AttaData.Split(',')[1]);
                if (approve && request.OpCode == 2) found.TeacherId = request.ToTeacherId;
                call.Store.Notify(request.TeacherId, 108, request.Id.ToString(), "班级管理审批结果",
                    $"您对班级“{found.ClassName}”的申请{(approve ? "已通过" : "未通过")}");
                return Ok();
            });

            Post("/school/info", call => Ok(new Dictionary<string, object> { ["name"] = call.Store.School.Name, ["team_name"] = call.Store.School.TeamName }));

            Post("/school/team_name", call =>
            {
                if (!IsDean(call)) return Fail(401, "仅教务主任可用");
                if (string.IsNullOrWhiteSpace(call["name"])) return Fail(414, "请输入教务组名");
                call.Store.School.TeamName = call["name"].Trim();
                return Ok();
            });

            Post("/school/find_teacher", call =>
            {
                var user = call.Store.Users.FirstOrDefault(u => u.Username == call["phone"]);
                return user == null ? Fail(404, "未找到该手机号的老师") : Ok(call.Store.TeacherJson(user));
            });

            Post("/school/change_teacher", call =>
            {
                var from = call.Store.UserOf(call["old_id"]);
                var to = call.Store.UserOf(call["new_id"]);
                if (!IsDean(call) || from == null || to == null || from == to) return Fail(414, "账号不正确");
                foreach (var c in call.Store.Classes.Where(c => c.TeacherId == from.Id))
                    c.TeacherId = to.Id;
                return Ok();
            });

            Post("/school/accounts", call => !IsDean(call) ? Fail(401, "仅教务主任可用")
                : Ok(call.Store.Users.Select(u => new { u.Id, u.Name, UserName = u.Username, u.HeadImage, u.TermDate })));

            Post("/school/resubscribe", call =>
            {
                var ids = call["ids"].Split(',', StringSplitOptions.RemoveEmptyEntries).ToList();
                if (!IsDean(call) || ids.Count == 0 || ids.Any(id => call.Store.UserOf(id) == null)) return Fail(414, "请选择要延期的教师账号");
                call.Store.Resubscriptions.Add(ids);
                return Ok();
            });

            // The profile and the settings.
            Post("/common/rules", call => Ok(call.Store.Rules));

            Post("/common/feedback", call =>
            {
                if (string.IsNullOrWhiteSpace(call["content"])) return Fail(414, "请输入反馈意见");
                var file = call.Form.Files.FirstOrDefault();
                call.Store.Feedbacks.Add(new Feedback(call.User.Id, call["content"], call["phone"], file?.FileName, (int)(file?.Length ?? 0)));
                Console.WriteLine($"Feedback from {call.User.Name} ({call["phone"]}): {call["content"]} {file?.FileName}");
                return Ok();
            });

            Post("/account/head_image", call =>
            {
                var file = call.Form.Files.FirstOrDefault();
                if (file == null) return Fail(414, "请选择图片");
                var name = $"{call.User.Id}_{call.Store.HeadImages.Count + 1}{Path.GetExtension(file.FileName)}";
                using (var data = new MemoryStream())
                {
                    file.CopyTo(data);
                    call.Store.HeadImages[name] = data.ToArray();
                }
                call.User.HeadImage = Absolute(call, "/heads/" + name);
                return Ok(call.User.HeadImage);
            });

            app.MapGet("/heads/{name}", (string name) => store.HeadImages.TryGetValue(name, out var data) ? Results.File(data, "image/png") : Results.NotFound());

            Post("/account/medals", call => Ok(call.Store.Medals.Select(m => new { MedalImage = m.Image, IsGetted = call.User.Medals.Contains(m.Id) })));

            Post("/account/rename", call =>
            {
                if (string.IsNullOrWhiteSpace(call["name"])) return Fail(414, "请输入昵称");
                call.User.Name = call["name"].Trim();
                return Ok();
            });

            Post("/account/change_password", call =>
            {
                if (call.User.Password != call["old_password"]) return Fail(414, "原密码错误");
                if (string.IsNullOrEmpty(call["password"])) return Fail(414, "请输入新密码");
                call.User.Password = call["password"];
                return Ok();
            });

            Post("/account/delete", call =>
            {
                call.Store.Users.Remove(call.User);
                foreach (var session in call.Store.Sessions.Where(x => x.Value == call.User.Id).ToList())
                    call.Store.Sessions.Remove(session.Key);
                return Ok();
            });

            Post("/account/logout", call =>
            {
                call.Store.Sessions.Remove(call.Context.Request.Cookies["session"]);
                return Ok();
            });

            // Subscriptions: the goods that each student lacks, orders, and the provider's payment.
            Post("/class/subscribe_items", call =>
            {
                var found = ClassOf(call);
                if (found == null) return Fail(404, "班级不存在");
                return Ok(new Dictionary<string, object>
                {
                    ["goods"] = call.Store.Goods,
                    ["students"] = found.Students.Select(x => new
                    {
                        StudentId = x.Id, x.HeadImage, x.Name, GoodsCount = call.Store.Goods.Count(g => !x.Goods.Contains(g.Id)),
                        GoodsList = call.Store.Goods.Select(g => new { GoodsId = g.Id, GoodsCode = g.Code, GoodsName = g.Name, NoSubscribe = !x.Goods.Contains(g.Id) })
                    })
                });
            });

            Post("/order/create", call =>
            {
                var found = ClassOf(call);
                if (found == null) return Fail(404, "班级不存在");
                if (call["pay_type"] != "1" && call["pay_type"] != "2") return Fail(414, "请选择一种支付方式");
                var items = new List<(Student, Goods)>();
                foreach (var pair in call["items"].Split(';', StringSplitOptions.RemoveEmptyEntries).Select(x => x.Split(':')))
                {
                    var student = found.Students.FirstOrDefault(x => x.Id == pair[0]);
                    var goods = call.Store.Goods.FirstOrDefault(g => g.Id.ToString() == pair.ElementAtOrDefault(1));
                    if (student == null || goods == null || student.Goods.Contains(goods.Id)) return Fail(414, "订单内容不正确");
                    items.Add((student, goods));
                }
                if (items.Count == 0) return Fail(414, "订单内容不正确");
                var order = new Order
                {
                    Id = call.Store.Orders.Count + 1, TeacherId = call.User.Id, PayType = int.Parse(call["pay_type"]), Items = items,
                    Total = items.Sum(x => x.Item2.Price)
                };
                call.Store.Orders.Add(order);
                return Ok(new Dictionary<string, object> { ["order_id"] = order.Id, ["total"] = order.Total, ["pay_data"] = $"order_id={order.Id}&total={order.Total:F2}" });
            });

            Order OrderOf(Call call) => call.Store.Orders.FirstOrDefault(o => o.Id.ToString() == call["order_id"]);

            Post("/order/query", call => OrderOf(call) is Order order && order.TeacherId == call.User.Id
                ? Ok(new Dictionary<string, object> { ["paid"] = order.Paid, ["total"] = order.Total }) : Fail(404, "订单不存在"));

            // The payment provider tells that an order was paid: the students are subscribed.
            Post("/pay/notify", call =>
            {
                var order = OrderOf(call);
                if (order == null) return Fail(404, "订单不存在");
                if (!order.Paid)
                {
                    order.Paid = true;
                    foreach (var (student, goods) in order.Items)
                        student.Goods.Add(goods.Id);
                    call.Store.Notify(order.TeacherId, 109, order.Id.ToString(), "购买结果", $"订单{order.Id}已支付{order.Total:F2}元，学生已订阅");
                }
                return Ok();
            }, needUser: false);

            // The Android head's crash reports (MainApplication): printed on the console.
            Post("/account/exception", call =>
            {
                Console.WriteLine($"Exception from user {call["user_id"]} ({call["device_brand"]} {call["device_model"]}): {call["data"]}");
                return Ok();
            }, needUser: false);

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
