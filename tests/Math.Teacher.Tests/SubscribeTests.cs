/*
 * Tests class subscriptions: after sign-in, a class's menu opens a goods list showing, per item,
 * the students still lacking it, with price, count and line total. Paying goes through the payment
 * stub. By default it reports unpaid, which leaves an unpaid order and no new goods, and
 * AnswerPaid makes it report success.
 */
using System.Linq;
using Math.Host;
using Math.Server;
using Math.Shared.Interface;
using Microsoft.Extensions.DependencyInjection;
using Xamarin.Forms;
using Xunit;

namespace Math.Teacher.Tests
{
    [Collection("app")]
    public class SubscribeTests
    {
        readonly AppFixture _app;

        public SubscribeTests(AppFixture app)
        {
            _app = app;
        }

        Store Store => _app.Server.Services.GetRequiredService<Store>();

        string OpenSubscriptions(string phone, string className)
        {
            _app.SignIn(phone);
            _app.Tap(className);
            // Opens the class menu, where the subscription entry is reached.
            _app.Tap("[E713]");
            return _app.Tap("订");
        }

        [Fact]
        public void GoodsShowWhoLacksThemAndAnUnpaidOrderSubscribesNobody()
        {
            var screen = OpenSubscriptions("13800000002", "三年级一班");
            // Daily practice is absent: every student in this class already has it.
            Assert.DoesNotContain("【每日一练】", screen);
            Assert.Matches(@"【视频讲解】\s+50\.00元/人\s+1 人\s+50\.00元", screen);
            Assert.Matches(@"【作业辅导】\s+80\.00元/人\s+2 人\s+160\.00元", screen);
            // 50.00 × 1 + 80.00 × 2 = 210.
            Assert.Matches(@"合计：\s+210", screen);
            Assert.Contains("请选择一种支付方式", _app.Tap("支 付"));
            _app.Do("tap 1");
            _app.Tap("支付宝");
            // The stub reports unpaid, so the app says payment did not finish.
            Assert.Contains("支付未完成", _app.Tap("支 付"));
            _app.Do("tap 1");
            var order = Store.Orders.Last();
            // The order is still stored: Alipay gives pay type 1, the total is 210 and it is not
            // marked paid.
            Assert.Equal((1, 210m, false), (order.PayType, order.Total, order.Paid));
            // Student 101 keeps only good 1 because nothing was paid.
            Assert.Equal(new[] { 1 }, Store.Classes.Single(c => c.Id == 1).Students.Single(s => s.Id == "101").Goods);
        }

        [Fact]
        public void APaidOrderSubscribesTheStudents()
        {
            OpenSubscriptions("13800000011", "五年级一班");
            _app.Tap("微信支付");
            var billing = (Math.Stubs.ZhiFuManager)DependencyService.Get<IZhiFuManager>();
            billing.AnswerPaid = true;
            try
            {
                Assert.Contains("支付成功，学生已订阅", _app.Tap("支 付"));
            }
            finally
            {
                // Reset in finally so later tests see unpaid answers again.
                billing.AnswerPaid = false;
            }
            _app.Do("tap 1");
            var students = Store.Classes.Single(c => c.Id == 16).Students;
            // After payment, every student in class 16 holds goods 1, 2 and 3, in any stored
            // order.
            Assert.All(students, s => Assert.Equal(new[] { 1, 2, 3 }, s.Goods.OrderBy(g => g)));
            Assert.Equal(270m, Store.Orders.Last().Total);
        }
    }
}
