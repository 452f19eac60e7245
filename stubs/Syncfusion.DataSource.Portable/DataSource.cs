// Stand-in for Syncfusion's DataSource (not served here): the filter and the grouping that a list
// applies to its items.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.DataSource
{
    public class GroupDescriptor : BindableObject
    {
        public string PropertyName { get; set; }
    }

    /// <summary>
    /// One group: the value its items share, and whether its items are shown.
    /// </summary>
    public class GroupResult : BindableObject
    {
        bool _isExpand = true;

        public object Key { get; set; }

        public List<object> Items { get; } = new List<object>();

        public bool IsExpand
        {
            get => _isExpand;
            set { _isExpand = value; OnPropertyChanged(); }
        }
    }

    public class DataSource : BindableObject
    {
        public ObservableCollection<GroupDescriptor> GroupDescriptors { get; } = new ObservableCollection<GroupDescriptor>();

        public Predicate<object> Filter { get; set; }

        /// <summary>
        /// Raised when the filter is to be applied again.
        /// </summary>
        public event EventHandler FilterChanged;

        public void RefreshFilter() => FilterChanged?.Invoke(this, EventArgs.Empty);

        /// <summary>
        /// The items that pass the filter, grouped by the first descriptor's property in the order
        /// the groups first appear; one group with no key when there is no descriptor.
        /// </summary>
        public List<GroupResult> Apply(IEnumerable items)
        {
            var groups = new List<GroupResult>();
            var property = GroupDescriptors.FirstOrDefault()?.PropertyName;
            foreach (var item in items)
            {
                if (Filter != null && !Filter(item)) continue;
                var key = property == null ? null : item.GetType().GetProperty(property).GetValue(item);
                var group = groups.FirstOrDefault(g => Equals(g.Key, key));
                if (group == null) groups.Add(group = new GroupResult { Key = key });
                group.Items.Add(item);
            }
            return groups;
        }
    }
}
