namespace NORROVIO.Resources
{
    /// <summary>
    /// The payment method page names this class in a using alias; the texts it reads come from
    /// NORROVIO.AppResources, which the enclosing namespace finds first.
    /// </summary>
    public static class AppResources
    {
    }
}
