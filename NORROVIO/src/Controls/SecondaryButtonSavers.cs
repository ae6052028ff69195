namespace NORROVIO.Controls
{
    /// <summary>
    /// The savers page's second button, drawn as the secondary one.
    /// </summary>
    public class SecondaryButtonSavers : SecondaryButton
    {
    }
}
