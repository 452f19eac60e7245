// Part of the stand-in for the Android host: the display and touch. It prints the top page (popup
// over modal over navigation over tab) as text, numbers what can be tapped or typed into, and
// carries out tap, type and back on it, as the platform's renderers would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using Math.Shared;
using CircleBadge = Math.Shared.Control.CircleBadge;
using Math.Shared.Interface;
using Math.Teacher;
using Math.Teacher.Control;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Math.Host
{
    public class Screen
    {
        class ListRow
        {
            public ListRow(ListView list, int index)
            {
                List = list;
                Index = index;
            }

            public ListView List { get; }
            public int Index { get; }
        }

        readonly List<object> _targets = new List<object>();
        readonly ConditionalWeakTable<object, Dictionary<object, View>> _itemViews = new ConditionalWeakTable<object, Dictionary<object, View>>();
        List<Page> _shown = new List<Page>();
        AlertArguments _alert;
        ActionSheetArguments _sheet;

        public Screen()
        {
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) => _alert = args);
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, args) => _sheet = args);
        }

        /// <summary>
        /// An alert or an action sheet waits for the user's answer.
        /// </summary>
        public bool WaitingForUser => _alert != null || _sheet != null || Picker.IsPicking;

        static Plugin.Media.MediaImplementation Picker => (Plugin.Media.MediaImplementation)Plugin.Media.CrossMedia.Current;

        /// <summary>
        /// The pages shown, from the application's root to the top page, then the popups over them.
        /// </summary>
        public List<Page> ShownPages()
        {
            var pages = new List<Page>();
            Page page = Application.Current?.MainPage;
            if (page != null && page.Navigation.ModalStack.Count > 0)
                page = page.Navigation.ModalStack.Last();
            while (page != null)
            {
                pages.Add(page);
                page = (page as IPageContainer<Page>)?.CurrentPage;
            }
            // Popups lie over the pages, which stay shown under them.
            pages.AddRange(PopupNavigation.Instance.PopupStack);
            return pages;
        }

        public Page TopPage => ShownPages().LastOrDefault();

        /// <summary>
        /// Pages that come into view appear and those that leave it disappear, as the platform tells them.
        /// </summary>
        public void UpdateShown()
        {
            var shown = ShownPages();
            foreach (var page in _shown.Where(p => !shown.Contains(p)).Reverse())
                page.SendDisappearing();
            foreach (var page in shown.Where(p => !_shown.Contains(p)))
                page.SendAppearing();
            _shown = shown;
        }

        /// <summary>
        /// The screen as text; numbered elements can be tapped or typed into.
        /// </summary>
        public string Render(bool number = true)
        {
            // An icon font's glyphs show as their code, as [E109].
            return Regex.Replace(RenderText(number), "[\uE000-\uF8FF]", m => "[" + ((int)m.Value[0]).ToString("X4") + "]");
        }

        string RenderText(bool number)
        {
            UpdateShown();
            _targets.Clear();
            var sb = new StringBuilder();
            var pages = ShownPages();
            var top = pages.LastOrDefault();
            // Shown pages are enabled first: an alert that waited for that comes now.
            if (Application.Current?.MainPage != null) Enable(Application.Current.MainPage);
            if (top != null) Enable(top);
            if (_alert != null)
            {
                sb.AppendLine("** " + _alert.Title + ": " + _alert.Message);
                if (_alert.Accept != null) sb.AppendLine(Target(_alert.Accept, number) + _alert.Accept);
                sb.AppendLine(Target(_alert.Cancel, number) + _alert.Cancel);
                return sb.ToString();
            }
            if (Picker.IsPicking)
            {
                sb.AppendLine("** 选择图片: pick PATH");
                return sb.ToString();
            }
            if (_sheet != null)
            {
                sb.AppendLine("** " + _sheet.Title);
                foreach (var button in _sheet.Buttons.Concat(new[] { _sheet.Destruction, _sheet.Cancel }).Where(b => b != null))
                    sb.AppendLine(Target(button, number) + button);
                return sb.ToString();
            }
            if (top?.Parent is TabbedPage tabs)
            {
                sb.Append("tabs:");
                foreach (var child in tabs.Children)
                    sb.Append(" " + Target(child, number) + child.Title + (child == tabs.CurrentPage ? "*" : ""));
                sb.AppendLine();
            }
            if (top == null) return sb.ToString();
            sb.AppendLine("== " + (string.IsNullOrEmpty(top.Title) ? top.GetType().Name : top.Title) + " ==");
            // The page gets the whole 360x640 here, where on Android a navigation bar, tabs and
            // the status bar take part of that height first.
            top.Layout(new Rectangle(0, 0, HostPlatform.Width, HostPlatform.Height));
            if (top is ContentPage content && content.Content != null)
                Walk(content.Content, 0, sb, number, false);
            return sb.ToString();
        }

        string Target(object target, bool number)
        {
            if (!number) return "";
            _targets.Add(target);
            return "[" + _targets.Count + "] ";
        }

        /// <summary>
        /// Like a renderer made for every element, so that Forms measures them and shows alerts.
        /// </summary>
        static void Enable(Element element)
        {
            if (element is VisualElement visual) visual.IsPlatformEnabled = true;
            foreach (var child in ((IElementController)element).LogicalChildren)
                Enable(child);
        }

        static bool IsTappable(Element element)
        {
            return element is IAnimatableTouch || element is Button || element is Switch || element is CheckBox
                || (element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
                || element.GetType().GetProperty("IsChecked")?.PropertyType == typeof(bool);
        }

        void Walk(Element element, int depth, StringBuilder sb, bool number, bool insideTarget)
        {
            if (element is VisualElement visual && (!visual.IsVisible || visual.Opacity <= 0)) return;
            var indent = new string(' ', depth * 2);
            switch (element)
            {
                case Label label when !insideTarget && !IsTappable(label):
                    var text = label.FormattedText?.ToString() ?? label.Text;
                    if (!string.IsNullOrWhiteSpace(text)) sb.AppendLine(indent + text.Trim());
                    return;
                case InputView input:
                    var value = input is Entry entry && entry.IsPassword ? new string('*', input.Text?.Length ?? 0) : input.Text;
                    var placeholder = input is Entry e ? e.Placeholder : (input as Editor)?.Placeholder;
                    sb.AppendLine(indent + Target(input, number) + "<" + placeholder + "> " + value);
                    return;
                case ZXing.Net.Mobile.Forms.ZXingBarcodeImageView code:
                    sb.AppendLine(indent + "(QR code: " + code.BarcodeValue + ")");
                    return;
                case CircleBadge badge:
                    if (!insideTarget) sb.AppendLine(indent + "(badge " + badge.Number + ")");
                    return;
                case TitleView formula:
                    sb.AppendLine(indent + "(formula " + CommonConstant.TextToLaTex(formula.Content) + ", " + Picture(formula.Source) + ")");
                    return;
                case WebView web:
                    sb.AppendLine(indent + "(web page: " + (web.Source as UrlWebViewSource)?.Url + ")");
                    return;
                case WheelView wheel:
                    var wheelItems = wheel.InternalItems ?? new List<string>();
                    sb.AppendLine(indent + Target(wheel, number) + "wheel: " + string.Join(" | ", wheelItems.Select((x, i) => i == wheel.SelectedIndex ? "*" + x + "*" : x)));
                    return;
                case Switch sw:
                    sb.AppendLine(indent + Target(sw, number) + (sw.IsToggled ? "(on)" : "(off)"));
                    return;
            }
            if (IsTappable(element) && !(element is Switch))
            {
                var check = element.GetType().GetProperty("IsChecked");
                var mark = check != null && check.PropertyType == typeof(bool) ? ((bool)check.GetValue(element) ? "[x] " : "[ ] ") : "";
                var text = element is Label own ? own.FormattedText?.ToString() ?? own.Text : element is Button button ? button.Text : string.Join(" ", TextOf(element));
                if (string.IsNullOrEmpty(text)) text = mark + string.Join(" ", ImagesOf(element));
                // A badge that shows shows its number.
                foreach (var badge in Descendants(element).OfType<CircleBadge>().Where(b => b.IsVisible))
                    text += " (badge " + badge.Number + ")";
                sb.AppendLine(indent + Target(element, number) + text + (element is VisualElement { IsEnabled: false } ? " (disabled)" : ""));
                insideTarget = true;
            }
            if (element is ItemsView items)
            {
                WalkItems(items, items.ItemsSource, items.ItemTemplate, depth, sb, number, insideTarget);
                return;
            }
            if (element is ListView listView)
            {
                WalkItems(listView, listView.ItemsSource, listView.ItemTemplate, depth, sb, number, insideTarget);
                return;
            }
            foreach (var child in ((IElementController)element).LogicalChildren)
                Walk(child, depth + 1, sb, number, insideTarget);
        }

        /// <summary>
        /// The visible texts of an element and its children, but those of nested tappable elements.
        /// </summary>
        static IEnumerable<string> TextOf(Element element)
        {
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                if (child is VisualElement visual && (!visual.IsVisible || visual.Opacity <= 0) || IsTappable(child)) continue;
                if (child is Label label)
                {
                    var text = label.FormattedText?.ToString() ?? label.Text;
                    if (!string.IsNullOrWhiteSpace(text)) yield return text.Trim();
                }
                foreach (var text in TextOf(child))
                    yield return text;
            }
        }

        /// <summary>
        /// A picture drawn in code, loaded as an image renderer loads it: its size.
        /// </summary>
        static string Picture(ImageSource source)
        {
            if (!(source is StreamImageSource stream)) return "no picture";
            using (var data = System.Threading.Tasks.Task.Run(() => ((IStreamImageSource)stream).GetStreamAsync()).Result)
            using (var bitmap = data == null ? null : SkiaSharp.SKBitmap.Decode(data))
                return bitmap == null ? "no picture" : "picture " + bitmap.Width + "x" + bitmap.Height;
        }

        /// <summary>
        /// The photo picker returns the picture at path.
        /// </summary>
        public string Pick(string path) => Picker.Picked(path) ? null : "(no photo picker is open)";

        /// <summary>
        /// The camera reads text: the scanner that scans on the screen shown takes it.
        /// </summary>
        public string Scan(string text)
        {
            var scanner = Descendants(TopPage).OfType<ZXing.Net.Mobile.Forms.ZXingScannerView>().FirstOrDefault();
            if (scanner == null || !scanner.RaiseScanResult(new ZXing.Result(text, null, null, ZXing.BarcodeFormat.QR_CODE)))
                return "(no camera is open)";
            return null;
        }

        static IEnumerable<Element> Descendants(Element element)
        {
            yield return element;
            foreach (var child in ((IElementController)element).LogicalChildren)
                foreach (var descendant in Descendants(child))
                    yield return descendant;
        }

        /// <summary>
        /// The picture files of an element and its children, to name a tappable element without text.
        /// </summary>
        static IEnumerable<string> ImagesOf(Element element)
        {
            if (element is Image image && image.Source is FileImageSource file) yield return "(" + file.File + ")";
            if (element is Image picture && picture.Source is UriImageSource uri) yield return "(" + uri.Uri + ")";
            foreach (var child in ((IElementController)element).LogicalChildren)
                foreach (var name in ImagesOf(child))
                    yield return name;
        }

        /// <summary>
        /// A list builds a view per item from its template, as the platform's list does.
        /// </summary>
        public void WalkItems(View list, IEnumerable source, DataTemplate template, int depth, StringBuilder sb, bool number, bool insideTarget)
        {
            if (source == null || template == null) return;
            var views = _itemViews.GetOrCreateValue(list);
            var index = 0;
            foreach (var item in source)
            {
                if (!views.TryGetValue(item, out var view))
                {
                    var chosen = template is DataTemplateSelector selector ? selector.SelectTemplate(item, list) : template;
                    var content = chosen.CreateContent();
                    view = content as View ?? (content as ViewCell)?.View;
                    view.BindingContext = item;
                    view.Parent = list;
                    views[item] = view;
                }
                Enable(view);
                // Each item view is laid out at the whole list's size, or at half the screen
                // height while the list has no size yet. The platform's list instead gives each
                // row its own height, so item sizes here say nothing of real rows.
                view.Layout(new Rectangle(0, 0, list.Width > 0 ? list.Width : HostPlatform.Width, list.Height > 0 ? list.Height : HostPlatform.Height / 2));
                var current = list is CarouselView carousel && carousel.Position == index ? " *" : "";
                if (list is ListView listView)
                {
                    // A list view's rows are touched as rows.
                    sb.AppendLine(new string(' ', depth * 2 + 2) + Target(new ListRow(listView, index), number) + string.Join(" ", TextOf(view)));
                    Walk(view, depth + 2, sb, number, true);
                }
                else
                {
                    sb.AppendLine(new string(' ', depth * 2 + 2) + "- item " + (index + 1) + current);
                    Walk(view, depth + 2, sb, number, insideTarget);
                }
                index++;
            }
        }

        public string Tap(int n)
        {
            if (n < 1 || n > _targets.Count) return "no element " + n;
            var target = _targets[n - 1];
            if (_alert != null)
            {
                var alert = _alert;
                _alert = null;
                alert.SetResult(alert.Accept != null && n == 1);
            }
            else if (_sheet != null)
            {
                var sheet = _sheet;
                _sheet = null;
                sheet.SetResult((string)target);
            }
            else if (target is ListRow row)
            {
                row.List.NotifyRowTapped(row.Index);
            }
            else if (target is Page tab)
            {
                var tabs = (TabbedPage)tab.Parent;
                (tabs.CurrentPage as Math.Teacher.BaseContentPage)?.RaiseDisappearing();
                tabs.CurrentPage = tab;
                (tab as Math.Teacher.BaseContentPage)?.RaiseAppearing();
            }
            else if (target is IAnimatableTouch touch)
            {
                touch.TouchesBegan();
                touch.TouchesEnded((Element)target);
            }
            else if (target is Button button)
            {
                ((IButtonController)button).SendClicked();
            }
            else if (target is WheelView wheel)
            {
                // A swipe turns the wheel on by one item.
                wheel.RaiseOnSeleted((wheel.SelectedIndex + 1) % System.Math.Max(1, wheel.InternalItems?.Count ?? 1));
            }
            else if (target is Switch sw)
            {
                // Flips the switch whatever its IsEnabled is, where on Android a disabled switch
                // does not respond to touch.
                sw.IsToggled = !sw.IsToggled;
            }
            else if (target is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
            {
                foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                    tap.SendTapped(view);
            }
            else if (target.GetType().GetProperty("IsChecked") is PropertyInfo check && check.PropertyType == typeof(bool))
            {
                // Flips IsChecked whatever IsEnabled is, unlike a disabled check box on the
                // platform, which ignores touch.
                check.SetValue(target, !(bool)check.GetValue(target));
            }
            else return "element " + n + " cannot be tapped";
            return null;
        }

        public string Type(int n, string text)
        {
            if (n < 1 || n > _targets.Count || !(_targets[n - 1] is InputView input)) return "element " + n + " takes no text";
            // The whole text arrives in one assignment, so TextChanged fires once. Neither
            // IsEnabled nor IsReadOnly is checked, where the platform's keyboard edits neither a
            // disabled nor a read-only entry.
            input.Text = text;
            return null;
        }

        /// <summary>
        /// The hardware back button: an open popup takes it first, then the page shown.
        /// </summary>
        public string Back()
        {
            // While an alert is open, back is refused here; on Android the back button cancels a
            // Forms alert, which answers false.
            if (WaitingForUser) return "answer the question first";
            var popups = PopupNavigation.Instance.PopupStack;
            if (popups.Count > 0)
            {
                var popup = popups.Last();
                if (!popup.SendBackButtonPressed())
                    PopupNavigation.Instance.RemovePageAsync(popup);
                return null;
            }
            var root = Application.Current.MainPage;
            var modal = root.Navigation.ModalStack.LastOrDefault();
            if (modal != null)
            {
                if (!modal.SendBackButtonPressed())
                    root.Navigation.PopModalAsync();
                return null;
            }
            if (!root.SendBackButtonPressed())
                return "(the app closes)";
            return null;
        }
    }
}
