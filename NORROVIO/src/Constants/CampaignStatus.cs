// generated-constants
namespace NORROVIO.Utilities
{
    /// <summary>
    /// Promotion states as the server sends them.
    /// </summary>
    public static class CampaignStatus
    {
        public const int Approved = 1;
    }
}
