using Math.Shared.Model;
using Xamarin.Forms;

namespace Math.Shared.Control
{
    /// <summary>
    /// A formula answer is drawn with LatexTemplate, any other with TextTemplate.
    /// </summary>
    public class AnswerViewTemplateSelectorForDisplay : DataTemplateSelector
    {
        public DataTemplate LatexTemplate { get; set; }

        public DataTemplate TextTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            return (item as AnswerItem)?.RightAnswer.Type == ContentType.Latex ? LatexTemplate : TextTemplate;
        }
    }
}
