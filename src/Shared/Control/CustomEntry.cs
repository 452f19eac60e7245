using Xamarin.Forms;

namespace Math.Shared.Control
{
    /// <summary>
    /// An Entry that the platform draws with the app's own border.
    /// </summary>
    public class CustomEntry : Entry
    {
    }
}
