/*
 * Wraps a service call outcome: a response state plus separate slots for the success object, the
 * failure body and null-case text.
 */
namespace NORROVIO.Models
{
    public class ServiceHelperAPIResponseModel
    {
        public NORROVIO.Utilities.ServiceResponseState HelperResponseState { get; set; }

        public object HelperSuccessObject { get; set; }

        public APIResponseModel HelperFailureObject { get; set; }

        public string HelperNullObject { get; set; }
    }

    /// <summary>
    /// ResponseCodes is a type parameter here, passed through to one typed response object.
    /// </summary>
    public class ServiceHelperAPIV2ResponseModel<ResponseCodes>
    {
        public NORROVIO.Utilities.ServiceResponseState HelperResponseState { get; set; }

        public APIV2ResponseModel<ResponseCodes> HelperResponseObject { get; set; }
    }
}
