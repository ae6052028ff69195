/*
 * Result codes for a VRM update, explicitly numbered zero to eight, with SUCCESS as zero.
 */
namespace NORROVIO.Models.Enums
{
    public enum UpdateVRMMessageCode
    {
        SUCCESS = 0,
        INPUT_MISSING = 1,
        INPUT_MISSING_CUSTOMERID = 2,
        INPUT_MISSING_VRM = 3,
        VRM_DUPE = 4,
        CUSTOMER_NOT_FOUND = 5,
        VRMS_ARE_SAME = 6,
        AUTOPAY_VRM_IN_USE = 7,
        ERROR = 8
    }
}
