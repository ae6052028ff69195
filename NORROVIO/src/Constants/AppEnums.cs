namespace NORROVIO.Helpers
{
    /// <summary>
    /// The payment page imports this class's members; it uses none of them yet.
    /// </summary>
    public static class AppEnums
    {
    }
}
