/*
 * Outcomes of processing a promotion, each with explanatory display text from a Description
 * attribute. Values are numbered implicitly from zero, so NONE is the default and member order
 * fixes each integer.
 */
namespace NORROVIO.Models
{
    public enum ProcessPromotionStatus
    {
        [System.ComponentModel.Description("None")]
        NONE,
        [System.ComponentModel.Description("Exception has been thrown")]
        EXCEPTIONINPROMOTION,
        [System.ComponentModel.Description("No Promotion has been applied")]
        NOPROMOTION,
        [System.ComponentModel.Description("Everything was successful")]
        SUCCESS,
        [System.ComponentModel.Description("Promotion is invalid")]
        INVALIDPROMOTION
    }
}
