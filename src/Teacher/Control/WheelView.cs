/*
 * Bindable view that holds a list of strings and a selected index. Whenever ItemsSource changes,
 * its items are turned into strings with ToString and copied into a private list, and the
 * selection resets to index 0. SelectedIndex binds two-way, and its change callback writes the
 * value back through SetSeletion; the setter's equality check ends that loop. RaiseOnSeleted
 * stores an index and then raises OnSelectChanged, while SelectedItem reads the string at the
 * current index. The font and color properties only hold values for whatever reads them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
namespace Math.Teacher.Control
{
    public class WheelView:View
    {
        public static readonly BindableProperty ItemsSourceProperty =BindableProperty.Create(propertyName: "ItemsSource",
        returnType: typeof(IEnumerable<object>),
        declaringType: typeof(WheelView),
        defaultValue: default(IEnumerable<object>),
        defaultBindingMode: BindingMode.OneWay,
        validateValue: null,
        propertyChanged:(b,o,n)=>
            {
                // A null source becomes a single empty string, so items is never null after a
                // change and index 0 can still be read.
                if(n==null)
                {
                    (b as WheelView).SetItems(new List<string>{string.Empty});
                    return;
                }

                (b as WheelView).SetItems((n as IEnumerable<object>).Select(x=>x.ToString()));
            },
        propertyChanging: null,
        coerceValue: null,defaultValueCreator: null);

        /// <summary>
        /// Two-way binding. The callback assigns the same value again, and the setter's equality
        /// check makes that second assignment a no-op.
        /// </summary>
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(propertyName: "SelectedIndex", returnType: typeof(int), declaringType: typeof(WheelView), defaultValue: default(int), defaultBindingMode: BindingMode.TwoWay, validateValue: null,propertyChanged:(b,o,n)=> {
            (b as WheelView).SetSeletion((int)n);
            }, propertyChanging: null, coerceValue: null, defaultValueCreator: null);

        /// <summary>
        /// The style properties below have fixed defaults (18 for the font size) and no change
        /// callbacks.
        /// </summary>
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(propertyName: "FontSize", returnType: typeof(double), declaringType: typeof(WheelView), defaultValue: 18d, defaultBindingMode: BindingMode.OneWay, validateValue: null, propertyChanged: null, propertyChanging: null, coerceValue: null, defaultValueCreator: null);

        public static readonly BindableProperty SelectedColorProperty = BindableProperty.Create(propertyName: "SelectedColor", returnType: typeof(Color), declaringType: typeof(WheelView), defaultValue: Color.FromHex("#FF0288ce"), defaultBindingMode: BindingMode.OneWay, validateValue: null, propertyChanged: null, propertyChanging: null, coerceValue: null, defaultValueCreator: null);

        public static readonly BindableProperty UnSelectedColorProperty = BindableProperty.Create(propertyName: "UnSelectedColor", returnType: typeof(Color), declaringType: typeof(WheelView), defaultValue: Color.FromHex("#FFbbbbbb"), defaultBindingMode: BindingMode.OneWay, validateValue: null, propertyChanged: null, propertyChanging: null, coerceValue: null, defaultValueCreator: null);

        /// <summary>
        /// The int passed is SelectedIndex after assignment, not the raw argument.
        /// </summary>
        public event Action<object,int> OnSelectChanged;

        /// <summary>
        /// Null until ItemsSource changes for the first time.
        /// </summary>
        List<string> items;
        public IEnumerable<object> ItemsSource
        {
            set
            {
                // Returns early when the new value equals the current one, so no change is raised.
                if (Equals(ItemsSource, value))
                {
                    return;
                }

                SetValue(ItemsSourceProperty, value);
                OnPropertyChanged();
            }
            get
            {
                return (IEnumerable<object>)GetValue(ItemsSourceProperty);
            }
        }

        public int SelectedIndex
        {
            set
            {
                // This guard stops the recursion started by SelectedIndexProperty's callback,
                // which sets the same value again.
                if (SelectedIndex == value)
                    return;

                SetValue(SelectedIndexProperty, value);
                // SelectedItem has no backing store and is derived from the index, so its change
                // is raised here.
                OnPropertyChanged("SelectedItem");
                OnPropertyChanged();
            }
            get
            {
                return (int)GetValue(SelectedIndexProperty);
            }
        }

        public double FontSize
        {
            set
            {
                if (FontSize == value) return;
                SetValue(FontSizeProperty, value);
                OnPropertyChanged();
            }
            get
            {
                return (double)GetValue(FontSizeProperty);
            }
        }

        public Color SelectedColor
        {
            set
            {
                if (SelectedColor == value) return;
                SetValue(SelectedColorProperty, value);
                OnPropertyChanged();
            }
            get
            {
                return (Color)GetValue(SelectedColorProperty);
            }
        }

        public Color UnSelectedColor
        {
            set
            {
                if (UnSelectedColor == value) return;
                SetValue(UnSelectedColorProperty, value);
                OnPropertyChanged();
            }
            get
            {
                return (Color)GetValue(UnSelectedColorProperty);
            }
        }

        public string SelectedItem
        {
            get
            {
                // Throws when no items have been set yet or the index is negative. An index past
                // the end throws from the list indexer; for example, index 3 on a three-item list.
                if (items == null || SelectedIndex < 0) throw new Exception();
                else return items[SelectedIndex];
            }
        }

        /// <summary>
        /// Returns the live list, not a copy, so changing it changes what SelectedItem returns.
        /// </summary>
        public List<string> InternalItems
        {
            get { return this.items; }
        }

        public WheelView()
        { }


        public void SetSeletion(int index)
        {
            SelectedIndex = index;
        }

        /// <summary>
        /// The index is stored first so that handlers of the event see it already applied.
        /// </summary>
        public void RaiseOnSeleted(int index)
        {
            SelectedIndex = index;

            OnSelectChanged?.Invoke(this,SelectedIndex);
        }

        private void SetItems(IEnumerable<string> items)
        {
            // Copies into a new list, so later changes to the source enumerable do not reach
            // items.
            this.items = new List<string>(items);
            // Each new list starts at its first entry.
            SelectedIndex = 0;
        }
    }
    
}
