// generated-constants
namespace NORROVIO.Utilities
{
    /// <summary>
    /// Messages of the change-password checks.
    /// </summary>
    public static class ValidationMessage
    {
        public const string CurrentPasswordDoNotMatch = "The current password does not match.";
        public const string passwordInfo = "A password may only hold letters, digits and the characters ! @ # $.";
    }
}
