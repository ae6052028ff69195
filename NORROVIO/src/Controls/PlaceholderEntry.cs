using Xamarin.Forms;

namespace NORROVIO.Controls
{
    /// <summary>
    /// Entry of the vehicle pages: a plain entry with its placeholder.
    /// </summary>
    public class PlaceholderEntry : Entry
    {
    }
}
