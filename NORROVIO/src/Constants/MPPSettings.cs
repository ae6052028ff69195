// generated-constants
namespace NORROVIO.Utilities
{
    /// <summary>
    /// The company and customer address the guest account is created with.
    /// </summary>
    public static class MPPSettings
    {
        public const string MPPCompanyId = "NORROVIO";
        public const string MPPCustomerUrl = "customer";
    }
}
