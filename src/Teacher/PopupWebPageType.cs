/*
 * Agreement is zero and NormalWeb is one. PopupWebPageViewModel treats Agreement specially when
 * closing.
 */
namespace Math.Teacher
{
	public enum PopupWebPageType
	{
        Agreement = 0,
        NormalWeb = 1
	}
}
