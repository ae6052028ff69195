namespace NORROVIO.Utilities
{
    /// <summary>
    /// Keys, by name, of the colour resources the popups take their button borders from.
    /// </summary>
    public enum ColorResourcesEnum
    {
        PrimaryBorderColor,
        SecondryBorderColor,
        OrangeColor,
    }
}
