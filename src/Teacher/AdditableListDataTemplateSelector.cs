/*
 * Picks a row template per list item: items whose IsAdd flag is true get AddButtonTemplate, and
 * the rest get NormalTemplate.
 */
using Xamarin.Forms;

namespace Math.Teacher
{
    public class AdditableListDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate NormalTemplate
        {
            get;
            set;
        }
        public DataTemplate AddButtonTemplate
        {
            get;
            set;
        }

        /// <summary>
        /// Xamarin.Forms calls this for each bound item, so only that item's IsAdd flag decides its
        /// template.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (!(item as Math.Shared.Model.SelectableObject).IsAdd)
                return NormalTemplate;
            else return AddButtonTemplate;
        }
    }
}
