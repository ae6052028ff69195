using Xamarin.Forms;

namespace NORROVIO.Controls
{
    /// <summary>
    /// The button of the app's popups: a plain button whose text, colours, border and command the
    /// popup binds.
    /// </summary>
    public class PopupPrimaryButton : Button
    {
    }
}
