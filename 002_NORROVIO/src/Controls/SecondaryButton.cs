namespace NORROVIO.Controls
{
    /// <summary>
    /// The app's second button, drawn as the primary one: its text, command and styles.
    /// </summary>
    public class SecondaryButton : PrimaryButton
    {
    }
}
