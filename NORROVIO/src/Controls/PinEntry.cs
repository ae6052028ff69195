using Xamarin.Forms;

namespace NORROVIO.Controls
{
    /// <summary>
    /// Entry for PIN digits; its platform renderer hands itself over as KeyBoardConroller so the
    /// page can hide the keyboard.
    /// </summary>
    public class PinEntry : Entry
    {
        /// <summary>
        /// Null until the renderer has been created for this entry.
        /// </summary>
        public IKeyBoardConroller KeyBoardConroller { get; set; }
    }
}
