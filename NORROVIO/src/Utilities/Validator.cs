/*
 * Static checks for user input, each returning false for null and otherwise testing the whole
 * string against an anchored pattern or a length range; IsValidAddress instead rejects blank text
 * or any listed symbol.
 */
using System;
using System.Text.RegularExpressions;

namespace NORROVIO.Utilities
{
    public static class Validator
    {
        public static bool isValidEmail(this String email) {
            if (email == null) { return false; }
            string regex = @"^([\w-]+(\.[\w-]+)*)@((?:[\w-]+\.)*\w[\w-]{0,66})\.([a-z]{2,6}(?:\.[a-z]{2})?)$";
            return Regex.IsMatch(email, regex);
        }

        public static bool isValidAlphabet(string entrytext)
        {
            if (entrytext == null) { return false; }
            string regex = @"^[a-zA-Z]+$";
            return Regex.IsMatch(entrytext, regex);
        }

        public static bool MaxEntryLength(string entrystring)
        {
            if (entrystring == null) { return false; }
            if (entrystring.Length > 255)
            {
                return false;
            }
            return true;
        }

        public static bool MaxMobileNumberLength(string number)
        {
            if (number == null) { return false; }
            // Counts characters, not digits: 11 characters passes while 9 or 16 fail;
            // isValidMobileNumber is the check that requires digits.
            if (number.Length < 10 || number.Length > 15)
            {
                return false;
            }
            return true;
        }

        public static bool isValidMobileNumber(string number)
        {
            if (number == null) { return false; }
            var checkPhoneNumberFormat = new Regex("^[0-9]+$");
            return checkPhoneNumberFormat.IsMatch(number);
        }

        public static bool isValidVRM(string vrm) 
        {
            if (vrm == null) { return false; }
            // The * quantifier lets an empty string pass, unlike the + patterns elsewhere.
            string regex = @"^[a-zA-Z0-9\-]*$";
            return Regex.IsMatch(vrm, regex);
        }

        public static bool isValidPassword(String email)
        {
            if (email == null) { return false; }
            // Only letters, digits and ! @ # $ are allowed, with no length rule, so a space or a
            // hyphen fails.
            string regex = @"^[A-Za-z0-9!@#$]+$";
            return Regex.IsMatch(email, regex);
        }

        public static bool isValidPostcode(String Postcode)
        {
            if (Postcode == null) { return false; }
            // Spaces are rejected, so a postcode must be passed without its inner space.
            string regex = @"^[A-Za-z0-9]+$";
            return Regex.IsMatch(Postcode, regex);
        }

        public static bool isValidAlphaNumeric(String str)
        {
            if (str == null) { return false; }
            string regex = @"^[a-zA-Z0-9]+$";
            return Regex.IsMatch(str, regex);
        }

        public static bool IsValidAddress(string address)
        {
            if (string.IsNullOrWhiteSpace(address) == true)
            {
                return false;
            }
            // Any single listed character fails the address; comma, period and apostrophe are
            // included, so "2 High St, Town" fails while hyphens pass.
            string regex = "[!@£$%^&*()#€¬¦²³½¼¾‘’´æß©®þüúíóáé‚ƒ„…†‡ˆ‰Š‹ŒŽ±•˜™š›œžŸ¡¢¤¥¨ª«¯°µ·¸º»¿ÀÁÂÃÄÅÆÇÈÉÊËÌÍÎÏÐÑÒÓÔÕÖØÙÚÛÜÝÞ+_\\[\\]{};':\",.<>/?~`]";
            return !Regex.IsMatch(address, regex);
        }
    }
}
