// generated-constants
namespace NORROVIO.Utilities
{
    /// <summary>
    /// Patch operations and values that the extension methods build.
    /// </summary>
    public static class StringConstant
    {
        public const string CUSTOMERS = "Customers";
        public const string DELETED = "/Deleted";
        public const string GUESTS = "Guests";
        public const string ISDELETED = "/IsDeleted";
        public const string REMOVE = "Remove";
        public const string REPLACE2 = "replace";
        public const string SET = "Set";
        public const string VALUE_TRUE = "{0}";
        public const string VALUE_TRUEORNULL = "{0}";
    }
}
