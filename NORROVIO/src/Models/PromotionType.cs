/*
 * Kinds of promotion; NONE comes first, so it is the default value.
 */
namespace NORROVIO.Models
{
    public enum PromotionType
    {
        NONE,
        VOUCHER,
        PRODUCT,
        ORDER
    }
}
