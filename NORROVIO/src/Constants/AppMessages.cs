// generated-constants
namespace NORROVIO.ViewModels.Authentication
{
    /// <summary>
    /// Texts and command parameters of the PIN and fingerprint sign-in.
    /// </summary>
    public static class AppMessages
    {
        /// <summary>
        /// Values that equal their own constant's name act as tokens; changing such a value changes
        /// the token that any code comparing against it sees.
        /// </summary>
        public const string ACC_CLOSED_ACCEPT_BUTTON_NOTIFIER = "ACC_CLOSED_ACCEPT_BUTTON_NOTIFIER";
        /// <summary>
        /// Full-sentence values like this one are message text, unlike the name-valued tokens
        /// beside them.
        /// </summary>
        public const string ACC_CLOSED_REMINDER_NOTIFIER_MESSAGE = "This account is closed.";
        public const string ACC_SUSPENDED_EXCEPTION_NOTIFIER = "ACC_SUSPENDED_EXCEPTION_NOTIFIER";
        public const string ACC_SUSPENDED_EXCEPTION_NOTIFIER_MESSAGE = "This account is suspended. Please contact us.";
        public const string BARRIER_OFFLINE_ACCEPT_TAPPED = "BARRIER_OFFLINE_ACCEPT_TAPPED";
        public const string LOGOUT_ALERT_CARD = "LOGOUT_ALERT_CARD";
        public const string OK_CAPS = "alert_icon.png";
        public const string OTHER_BARRIER_EXCEPTION_NOTIFIER = "OTHER_BARRIER_EXCEPTION_NOTIFIER";
        public const string OTHER_EXCEPTION_TAPPED = "OTHER_EXCEPTION_TAPPED";
        public const string PASSWORD_VALIDATION_LIMIT_REACHED = "PASSWORD_VALIDATION_LIMIT_REACHED";
        public const string PIN_VALIDATION_LIMIT_EXCEEDED_MESSAGE = "You have entered a wrong PIN too many times. Please log in with your e-mail and password.";
        public const string TOUCH_ID_DECLINED_TAPPED = "TOUCH_ID_DECLINED_TAPPED";
        public const string TOUCH_ID_LOCKED_TAPPED = "TOUCH_ID_LOCKED_TAPPED";
        /// <summary>
        /// Android and iOS wording is kept in separate constants, so either can be changed without
        /// touching the other; the two too-many-attempts texts below are currently identical.
        /// </summary>
        public const string TOUCH_ID_STAFF_PIN_MESSAGE_DROID = "Log in with your fingerprint";
        public const string TOUCH_ID_STAFF_PIN_MESSAGE_IOS = "Log in with Touch ID";
        public const string TOUCH_ID_TOO_MANY_TIMES_END_NOTIFIER_MESSAGE_DROID = "Too many attempts. Please log in with your e-mail and password.";
        public const string TOUCH_ID_TOO_MANY_TIMES_END_NOTIFIER_MESSAGE_IOS = "Too many attempts. Please log in with your e-mail and password.";
        /// <summary>
        /// The spelling TO_MANY is in both the name and the value, so any exact comparison with
        /// this token must use the same spelling.
        /// </summary>
        public const string TOUCH_ID_TO_MANY_ATTEMPTS_TAPPED = "TOUCH_ID_TO_MANY_ATTEMPTS_TAPPED";
        public const string TRY_AGAIN = "Try again";
        /// <summary>
        /// The count of two more tries is written into the text itself and is not computed from any
        /// value here.
        /// </summary>
        public const string VALIDATE_MESSAGE_FOR_ATTEMPTS = "That PIN is not right. Two more wrong PINs and you will have to log in again.";
    }
}
