// generated-constants
namespace NORROVIO.ViewModels.Authentication
{
    /// <summary>
    /// Texts and command parameters of the PIN and fingerprint sign-in.
    /// </summary>
    public static class AppMessages
    {
        public const string ACC_CLOSED_ACCEPT_BUTTON_NOTIFIER = "ACC_CLOSED_ACCEPT_BUTTON_NOTIFIER";
        public const string ACC_CLOSED_REMINDER_NOTIFIER_MESSAGE = "ACC_CLOSED_REMINDER_NOTIFIER_MESSAGE";
        public const string ACC_SUSPENDED_EXCEPTION_NOTIFIER = "ACC_SUSPENDED_EXCEPTION_NOTIFIER";
        public const string ACC_SUSPENDED_EXCEPTION_NOTIFIER_MESSAGE = "ACC_SUSPENDED_EXCEPTION_NOTIFIER_MESSAGE";
        public const string BARRIER_OFFLINE_ACCEPT_TAPPED = "BARRIER_OFFLINE_ACCEPT_TAPPED";
        public const string LOGOUT_ALERT_CARD = "Logout alert card";
        public const string OK_CAPS = "Ok caps";
        public const string OTHER_BARRIER_EXCEPTION_NOTIFIER = "OTHER_BARRIER_EXCEPTION_NOTIFIER";
        public const string OTHER_EXCEPTION_TAPPED = "OTHER_EXCEPTION_TAPPED";
        public const string PASSWORD_VALIDATION_LIMIT_REACHED = "Password validation limit reached";
        public const string PIN_VALIDATION_LIMIT_EXCEEDED_MESSAGE = "Pin validation limit exceeded";
        public const string TOUCH_ID_DECLINED_TAPPED = "TOUCH_ID_DECLINED_TAPPED";
        public const string TOUCH_ID_LOCKED_TAPPED = "TOUCH_ID_LOCKED_TAPPED";
        public const string TOUCH_ID_STAFF_PIN_MESSAGE_DROID = "TOUCH_ID_STAFF_PIN_MESSAGE_DROID";
        public const string TOUCH_ID_STAFF_PIN_MESSAGE_IOS = "Touch id staff pin message ios";
        public const string TOUCH_ID_TOO_MANY_TIMES_END_NOTIFIER_MESSAGE_DROID = "TOUCH_ID_TOO_MANY_TIMES_END_NOTIFIER_MESSAGE_DROID";
        public const string TOUCH_ID_TOO_MANY_TIMES_END_NOTIFIER_MESSAGE_IOS = "TOUCH_ID_TOO_MANY_TIMES_END_NOTIFIER_MESSAGE_IOS";
        public const string TOUCH_ID_TO_MANY_ATTEMPTS_TAPPED = "TOUCH_ID_TO_MANY_ATTEMPTS_TAPPED";
        public const string TRY_AGAIN = "Try again";
        public const string VALIDATE_MESSAGE_FOR_ATTEMPTS = "Validate message for attempts";
    }
}
