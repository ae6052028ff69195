/*
 * Checks the rules of the static Validator helpers against accepted and refused inputs for email,
 * mobile number, postcode, password, address, registration and alphanumeric codes.
 */
using NORROVIO.Utilities;
using Xunit;

namespace NORROVIO.Tests
{
    public class ValidatorTests
    {
        [Fact]
        public void EmailNeedsAUserADomainAndATopLevelPart()
        {
            Assert.True(Validator.isValidEmail("jane.doe@example.co.uk"));
            Assert.False(Validator.isValidEmail("jane.doe@example"));
            Assert.False(Validator.isValidEmail("jane doe@example.com"));
            Assert.False(Validator.isValidEmail(null));
        }

        [Fact]
        public void MobileNumberIsTenToFifteenDigits()
        {
            // Length and characters are checked by separate methods. Ten digits pass both checks,
            // nine or sixteen digits fail the length check, and an inner space fails the number
            // check.
            Assert.True(Validator.MaxMobileNumberLength("0712345678") && Validator.isValidMobileNumber("0712345678"));
            Assert.False(Validator.MaxMobileNumberLength("071234567"));
            Assert.False(Validator.MaxMobileNumberLength("0712345678901234"));
            Assert.False(Validator.isValidMobileNumber("07123 45678"));
        }

        [Fact]
        public void PostcodeAndPasswordAllowOnlyTheirCharacters()
        {
            Assert.True(Validator.isValidPostcode("AB12CD"));
            // A space is refused in both postcodes and passwords, while '#' is accepted in a
            // password.
            Assert.False(Validator.isValidPostcode("AB1 2CD"));
            Assert.True(Validator.isValidPassword("Secret#1"));
            Assert.False(Validator.isValidPassword("Secret 1"));
        }

        [Fact]
        public void AddressRejectsListedSymbolsAndBlankText()
        {
            // A hyphen is allowed in an address but a comma is not, and text made only of spaces
            // counts as blank.
            Assert.True(Validator.IsValidAddress("12 High Street-West"));
            Assert.False(Validator.IsValidAddress("12, High Street"));
            Assert.False(Validator.IsValidAddress("   "));
        }

        [Fact]
        public void RegistrationAllowsLettersDigitsAndHyphens()
        {
            Assert.True(Validator.isValidVRM("AB12-CDE"));
            // A space fails a registration, while a hyphen passes a registration but fails the
            // alphanumeric check.
            Assert.False(Validator.isValidVRM("AB12 CDE"));
            Assert.True(Validator.isValidAlphaNumeric("SAVER123"));
            Assert.False(Validator.isValidAlphaNumeric("SAVER-123"));
        }
    }
}
