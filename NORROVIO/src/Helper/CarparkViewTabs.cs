/*
 * Names the carpark view tabs with display text; the Times tab's text reads Description.
 */
using System.ComponentModel;

namespace NORROVIO.Helper
{
    public enum CarparkViewTabs
    {
        [Description("Tariff")]
        Tariff,
        [Description("Description")]
        Times,
        [Description("Features")]
        Features
    }
}
