/*
 * Code-behind for a settings popup that adds a color effect to the push switch and imitates a
 * placeholder on the feedback editor: the gray default text is cleared when the editor gains focus
 * and restored when it loses focus empty.
 */
using FreshMvvm;
using Math.Shared.Control;
using Math.Shared.Effect;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Math.Teacher
{
    public partial class SettingPage : CustomPopupPage
    {
        private SettingPageViewModel _vm;
        private string _defaultText = "反馈意见(最多可输入300字)";
        public SettingPage()
        {
            InitializeComponent();
            _pushSwitch.Effects.Add(Effect.Resolve(EffectIds.ChangeColorSwitchEffect));
            _tablecontent.Text = _defaultText;
            _tablecontent.TextColor = Color.Gray;
            _ruleLabel.Text = "积分规则";
        }
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            _vm = this.BindingContext as SettingPageViewModel;
            // Once bound, this replaces the label text set in the constructor with the view
            // model's RuleText.
            _ruleLabel.SetBinding(Label.TextProperty, "RuleText");
        }

        private void MyEditor_Focused(object sender, FocusEventArgs e)
        {
            // Text the user typed that exactly matches the default text is also cleared.
            if (_tablecontent.Text.Trim().Equals(_defaultText))
            {
                _tablecontent.Text = "";
                _tablecontent.TextColor = Color.Black;
            }
        }

        private void MyEditor_Unfocused(object sender, FocusEventArgs e)
        {
            // Whitespace-only input counts as empty, so the gray default text comes back.
            if (_tablecontent.Text.Trim().Equals(""))
            {
                _tablecontent.Text = _defaultText;
                _tablecontent.TextColor = Color.Gray;
            }
        }

		private List<long> touchIds = new List<long>();

	}
}
