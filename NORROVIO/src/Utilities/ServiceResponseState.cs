/*
 * Names three outcome states a service response can report.
 */
namespace NORROVIO.Utilities
{
    public enum ServiceResponseState
    {
        /// <summary>
        /// Starting at one leaves the default zero value unnamed.
        /// </summary>
        Success = 1,
        Fail = 2,
        None = 3
    }
}
