// generated-constants
namespace NORROVIO.Utilities
{
    /// <summary>
    /// Names of a new customer's profile fields, and the value sent for one not given.
    /// </summary>
    public static class APIKeyConstants
    {
        public const string NA = "NA";
        public const string addressOneString = "addressOne";
        public const string dateOfBirthString = "dateOfBirth";
        public const string genderString = "gender";
        public const string homePhoneNumberString = "homePhoneNumber";
        public const string licenceNumberString = "licenceNumber";
        public const string postCodeString = "postCode";
        public const string stateCodeString = "stateCode";
        public const string suburbString = "suburb";
        public const string workPhoneNumberString = "workPhoneNumber";
    }
}
