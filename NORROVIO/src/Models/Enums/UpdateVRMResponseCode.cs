/*
 * VRM update response codes; names shared with the message codes carry different numbers.
 */
namespace NORROVIO.Models.Enums
{
    public enum UpdateVRMResponseCode
    {
        SUCCESS = 0,
        ERROR = 2,
        AUTOPAY_VRM_IN_USE = 3,
        CUSTOMER_NOT_FOUND = 4,
        VRMS_ARE_SAME = 5
    }
}
