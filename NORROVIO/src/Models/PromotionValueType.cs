/*
 * How a promotion's value is expressed; NONE, listed first, is the default.
 */
namespace NORROVIO.Models
{
    public enum PromotionValueType
    {
        NONE,
        PERCENTAGE,
        AMOUNT
    }
}
