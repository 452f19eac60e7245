using System.ComponentModel;
using PropertyChanged;

namespace Math.Shared.Model
{
    /// <summary>
    /// A list entry that can be selected; IsAdd marks the add tile at the end of a list.
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class SelectableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public bool IsSelected { get; set; }

        public bool IsAdd { get; set; }
    }
}
