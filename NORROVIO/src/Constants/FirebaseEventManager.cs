// generated-constants
namespace NORROVIO.Utilities
{
    /// <summary>
    /// The ids of a customer's vehicle slots: the default vehicle's and the three others'.
    /// </summary>
    public static class FirebaseEventManager
    {
        public const string DefaultVRMId = "V1";
        public const string VRM1 = "V2";
        public const string VRM2 = "V3";
        public const string VRM3 = "V4";
    }
}
