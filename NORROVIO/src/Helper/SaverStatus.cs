/*
 * Names saver states with display text; NONE is value zero, so it is the enum default.
 */
using System.ComponentModel;

namespace NORROVIO.Helper
{
    public enum SaverStatus
    {
        [Description("None")]
        NONE,
        [Description("Active")]
        ACTIVE,
        [Description("Suspended")]
        SUSPENDED,
        [Description("Expired")]
        EXPIRED,
        [Description("Draft")]
        DRAFT
    }
}
