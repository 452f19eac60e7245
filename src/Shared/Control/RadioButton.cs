/*
 * A radio button drawn as a label that holds a circle character. Buttons register under their
 * GroupName in a static dictionary of weak references that all instances share. A tap unchecks
 * every other live button in the same group, checks this one and runs CheckedCommand if it can
 * execute. Any change of IsChecked, by tap or by binding, redraws the mark.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;

namespace Math.Shared.Control
{
    /// <summary>
    /// A round button that a touch checks, unchecking the others of its GroupName; checking it
    /// runs CheckedCommand.
    /// </summary>
    public class RadioButton : ContentView
    {
        /// <summary>
        /// Weak references let a page's buttons be collected while they are still listed; Check
        /// skips entries whose target is gone.
        /// </summary>
        static readonly Dictionary<string, List<WeakReference<RadioButton>>> Groups = new Dictionary<string, List<WeakReference<RadioButton>>>();

        /// <summary>
        /// Setting IsChecked from code only redraws the mark. Unlike a tap, it neither unchecks the
        /// rest of the group nor runs CheckedCommand.
        /// </summary>
        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(RadioButton), false,
            propertyChanged: (b, o, n) => ((RadioButton)b).Update());
        public static readonly BindableProperty CheckedCommandProperty = BindableProperty.Create(nameof(CheckedCommand), typeof(ICommand), typeof(RadioButton), null);
        public static readonly BindableProperty CheckedCommandParameterProperty = BindableProperty.Create(nameof(CheckedCommandParameter), typeof(object), typeof(RadioButton), null);

        readonly Label _mark = new Label { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
        string _groupName;

        public RadioButton()
        {
            Content = _mark;
            GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(Check) });
            Update();
        }

        public bool IsChecked
        {
            get => (bool)GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }

        public ICommand CheckedCommand
        {
            get => (ICommand)GetValue(CheckedCommandProperty);
            set => SetValue(CheckedCommandProperty, value);
        }

        public object CheckedCommandParameter
        {
            get => GetValue(CheckedCommandParameterProperty);
            set => SetValue(CheckedCommandParameterProperty, value);
        }

        public Color BorderColor { get; set; }

        public Color CheckedColor { get; set; }

        public string GroupName
        {
            get => _groupName;
            set
            {
                _groupName = value;
                // The first button to name a group creates its list, and each assignment adds one
                // more reference to it.
                if (!Groups.TryGetValue(value, out var group))
                    Groups[value] = group = new List<WeakReference<RadioButton>>();
                group.Add(new WeakReference<RadioButton>(this));
            }
        }

        void Check()
        {
            // A button with no GroupName acts alone: a tap only checks it, and no tap ever
            // unchecks it.
            if (GroupName != null)
            {
                foreach (var reference in Groups[GroupName])
                    if (reference.TryGetTarget(out var other) && other != this)
                        other.IsChecked = false;
            }
            // The command runs on every tap, even when the button was already checked.
            IsChecked = true;
            if (CheckedCommand != null && CheckedCommand.CanExecute(CheckedCommandParameter))
                CheckedCommand.Execute(CheckedCommandParameter);
        }

        void Update()
        {
            _mark.Text = IsChecked ? "◉" : "◯";
            _mark.TextColor = IsChecked ? CheckedColor : BorderColor;
        }
    }
}
