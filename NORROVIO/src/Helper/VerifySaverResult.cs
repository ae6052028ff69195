/*
 * Names the outcomes of verifying a saver, each with display text from a Description attribute:
 * validity, activation-code checks, redemption limits and the activation time window.
 */
using System.ComponentModel;

namespace NORROVIO.Helper
{
    /// <summary>
    /// Values are numbered from zero in declaration order, so reordering members changes their
    /// integers; NONE, being zero, is the default.
    /// </summary>
    public enum VerifySaverResult
    {
        [Description("None")]
        NONE,
        [Description("Valid")]
        VALID,
        [Description("Invalid")]
        INVALID,
        [Description("Requires Activation Code")]
        REQUIRES_ACTIVATION,
        [Description("Invalid Activation Code")]
        INVALID_ACTIVATION,
        [Description("Activation Code Full")]
        ACTIVATION_FULL,
        [Description("Activation Code Redeemed")]
        ACTIVATION_ALREADY_REDEEMED,
        [Description("SaverID Redeemed")]
        SAVER_ALREADY_REDEEMED_BY_ACCOUNT,
        [Description("No Remaining Uses")]
        NO_REMAINING_USES,
        [Description("Activation Window Not Reached")]
        ACTIVATION_WINDOW_NOT_REACHED,
        [Description("Activation Window Passed")]
        ACTIVATION_WINDOW_PASSED
    }
}
