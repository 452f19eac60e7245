/*
 * Lets a teacher pay so that a class's students get the goods they have not yet subscribed. Init
 * fetches the class's students and goods and builds one SubscribeContent per goods item that some
 * student lacks, summing their costs into TotalPrice. PurchaseCommand asks the server to create an
 * order and hands its pay data to the IZhiFuManager, with this view model as callback. OnResult
 * then queries the order by the _orderId kept in between and reports whether it was paid.
 * IsLoading stays set from order creation until that query returns.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using FreshMvvm;
using Math.Shared;
using Math.Shared.Interface;
using Math.Shared.Model;
using Math.Shared.Service;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace Math.Teacher
{
    /// <summary>
    /// One goods item on offer: the students of the class who lack it, and what it costs them all.
    /// </summary>
    public class SubscribeContent
    {
        public int GoodsId { get; set; }

        public string Name { get; set; } = string.Empty;

        public decimal Price { get; set; }

        /// <summary>
        /// Two decimals, then the per-person unit: e.g. Price 12.5 shows as "12.50元/人", with the
        /// decimal separator of the current culture.
        /// </summary>
        public string DisplayPrice => Price.ToString("F2") + "元/人";

        public List<BatchSubscribeItem> Students { get; set; } = new List<BatchSubscribeItem>();

        /// <summary>
        /// Price times the number of students lacking the goods, e.g. 12.50 for 4 students gives
        /// 50.00.
        /// </summary>
        public decimal TotalPrice => Price * Students.Count;
    }

    /// <summary>
    /// Subscribes a class's students to the goods they lack: the server makes the order, billing
    /// takes the payment, and the server tells whether it was paid.
    /// </summary>
    public class ZFPageViewModel : FreshBasePageModel, IZhifuCallback
    {
        /// <summary>
        /// Set in Init; its Id is sent again when the order is created.
        /// </summary>
        ClassInfo _classInfo;
        /// <summary>
        /// Order id from the create answer, kept so OnResult can query that order; 0 before any
        /// order exists.
        /// </summary>
        int _orderId;

        string _className = string.Empty;
        public string ClassName
        {
            set
            {
                if (string.Equals(_className, value, System.StringComparison.Ordinal)) return;
                _className = value;
                RaisePropertyChanged();
            }
            get { return _className; }
        }

        ObservableCollection<SubscribeContent> _subContentList;
        public ObservableCollection<SubscribeContent> SubContentList
        {
            set
            {
                if (Equals(_subContentList, value)) return;
                _subContentList = value;
                RaisePropertyChanged();
            }
            get { return _subContentList; }
        }

        decimal _totalPrice;
        public decimal TotalPrice
        {
            set
            {
                if (Equals(_totalPrice, value)) return;
                _totalPrice = value;
                RaisePropertyChanged();
            }
            get { return _totalPrice; }
        }

        /// <summary>
        /// 0 means no payment way is chosen yet; ZhifuTypeCommand sets it from the tapped button,
        /// and PurchaseCommand casts it to ZhiFuPlatform.
        /// </summary>
        int _selectedPayType;
        public int SelectedPayType
        {
            set
            {
                if (_selectedPayType == value) return;
                _selectedPayType = value;
                RaisePropertyChanged();
            }
            get { return _selectedPayType; }
        }

        bool _isLoading;
        public bool IsLoading
        {
            set
            {
                if (_isLoading == value) return;
                _isLoading = value;
                RaisePropertyChanged();
            }
            get { return _isLoading; }
        }

        /// <summary>
        /// Each student of the class, with the goods the student has not subscribed.
        /// </summary>
        public override async void Init(object initData)
        {
            base.Init(initData);
            _classInfo = (ClassInfo)initData;
            ClassName = _classInfo.ClassName;
            IsLoading = true;
            var result = await RestService.SendRequest(new Dictionary<string, string> { { "class_id", _classInfo.Id.ToString() } }, "class", "subscribe_items");
            IsLoading = false;
            if (result.Code != RequestResultCode.Success) return;
            // Each student carries a goods list with a NoSubscribe flag per goods item.
            var students = result.Data["students"].ToObject<List<BatchSubscribeItem>>();
            // A student is listed under a goods item when one of the student's entries has that
            // goods id and NoSubscribe set. Goods with no such student are dropped, so the
            // collection is empty when everyone is subscribed.
            SubContentList = new ObservableCollection<SubscribeContent>(result.Data["goods"].Select(goods => new SubscribeContent
            {
                GoodsId = (int)goods["id"],
                Name = (string)goods["name"],
                Price = (decimal)goods["price"],
                Students = students.Where(s => s.GoodsList.Any(g => g.GoodsId == (int)goods["id"] && g.NoSubscribe)).ToList()
            }).Where(x => x.Students.Count > 0));
            // Sum of the per-goods totals: goods A at 10 for 3 students and goods B at 5 for 2
            // students give 30 + 10 = 40. A student lacking both is counted once under each.
            TotalPrice = SubContentList.Sum(x => x.TotalPrice);
        }

        public ICommand ZhifuTypeCommand => new FreshAwaitCommand((obj, tcs) =>
        {
            // obj must be text that parses as an int, or this throws.
            SelectedPayType = int.Parse(obj.ToString());
            tcs.SetResult(true);
        });

        /// <summary>
        /// The server makes the order and its total; billing then takes the payment.
        /// </summary>
        public ICommand PurchaseCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            if (SelectedPayType == 0)
            {
                await CoreMethods.DisplayAlert("提示", "请选择一种支付方式", "确定");
            }
            else if (SubContentList == null || SubContentList.Count == 0)
            {
                await CoreMethods.DisplayAlert("提示", "学生已订阅全部内容", "确定");
            }
            else
            {
                // One entry per student and goods pair, studentId:goodsId, joined with semicolons;
                // students s1 and s2 lacking goods 3, and s1 lacking goods 5, give
                // "s1:3;s2:3;s1:5".
                var items = SubContentList.SelectMany(x => x.Students.Select(s => s.StudentId + ":" + x.GoodsId));
                var para = new Dictionary<string, string>
                {
                    { "class_id", _classInfo.Id.ToString() }, { "pay_type", SelectedPayType.ToString() }, { "items", string.Join(";", items) }
                };
                // Cleared in this command only on failure; on success it stays set until OnResult
                // has queried the order.
                IsLoading = true;
                var result = await RestService.SendRequest(para, "order", "create");
                if (result.Code == RequestResultCode.Success)
                {
                    _orderId = (int)result.Data["order_id"];
                    // The pay data from the order goes to the platform given by the selected pay
                    // type, and the manager is handed this instance to call back.
                    DependencyService.Get<IZhiFuManager>().OnPay((string)result.Data["pay_data"], (ZhiFuPlatform)SelectedPayType, this);
                }
                else
                {
                    IsLoading = false;
                }
            }
            tcs.SetResult(true);
        });

        /// <summary>
        /// Billing's answer; whether the order was paid is the server's to say.
        /// </summary>
        public async void OnResult(string result, ZhiFuPlatform platform)
        {
            // The result string and platform from billing are not read; only the server's paid
            // flag for _orderId decides.
            var query = await RestService.SendRequest(new Dictionary<string, string> { { "order_id", _orderId.ToString() } }, "order", "query");
            IsLoading = false;
            // A failed query counts as not paid; only a paid order closes the popup, and otherwise
            // it stays open.
            if (query.Code == RequestResultCode.Success && (bool)query.Data["paid"])
            {
                await CoreMethods.DisplayAlert("提示", "支付成功，学生已订阅", "确定");
                await (CoreMethods as PopupablePageModelCoreMethods).PopPopupPageModel();
            }
            else
            {
                await CoreMethods.DisplayAlert("提示", "支付未完成", "确定");
            }
        }

        public ICommand CloseCommand => new FreshAwaitCommand(async (obj, tcs) =>
        {
            await (CoreMethods as PopupablePageModelCoreMethods).PopPopupPageModel();
            tcs.SetResult(true);
        });
    }
}
