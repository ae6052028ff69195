/*
 * Card states with explicit integers; No_Card is zero and so the default.
 */
namespace NORROVIO.Models.Enums
{
    public enum CardStatus
    {
        No_Card = 0,
        Active = 1,
        Expired = 2
    }
}
