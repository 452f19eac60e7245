/*
 * An Entry subclass that adds no behaviour, with an empty constructor.
 */
using Xamarin.Forms;

namespace Math.Teacher
{
	public class NoBorderEntry : Entry
	{
		public NoBorderEntry()
		{
		}
	}
}
