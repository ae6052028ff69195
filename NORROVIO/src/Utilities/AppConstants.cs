/*
 * Holds the fixed values the app reads by name: alert, popup and button wording; image and
 * animation file names; navigation paths; HTTP header names; REST endpoint paths and URL
 * templates; storage keys; and a few numeric settings and coordinates. Every member is a
 * compile-time constant except ApimPatchBaseUrl, which reads AppConfiguration.ApiBaseUrl each time
 * it is accessed. Many entries are composite format templates with numbered placeholders, so the
 * count and order of arguments a caller passes to string.Format is part of each one's contract. A
 * few constants are defined from other constants (HomePageUri, LogoutPageUri,
 * INTERNET_ERROR_MESSAGE), so they change when their source does.
 */
using System;

namespace NORROVIO.Utilities
{
    /// <summary>
    /// A static class cannot be instantiated, so every value is read as AppConstants.Name. Many
    /// entries share identical text but are separate members, so editing one never changes another
    /// with the same wording.
    /// </summary>
    public static class AppConstants
    {
        /// <summary>
        /// These are lookup keys. What is stored or matched is the string value, not the field
        /// name. Renaming the field is harmless, but editing the text breaks any lookup made with
        /// the old value.
        /// </summary>
        public const string KEY_CUSTOMERQRCODE = "CUSTOMER_QRCODE";
        public const string KEY_LOGIN_CUSTOMER = "LOGIN_CUSTOMER";

        public const string AUTOPAY_DESCRIPTION = "Please review your vehicle(s) to ensure that AutoPay is enabled to the vehicle you are parking in or add a new AutoPay enabled vehicle";
        public const string AUTOPAY_LABEL_ENABLE_AUTOPAY = "Enable AutoPay";
        /// <summary>
        /// Holds the same text as POP_BUTTON_CANCEL, but the two are independent members.
        /// </summary>
        public const string CANCEL = "Cancel";
#region AlertText

    //Alert header
        public const string ALERT_HEADER_IMPORTANT = "Important";
        /// <summary>
        /// Short title strings. The longer message bodies that go with them are separate constants
        /// further down, so a title and its body are chosen separately.
        /// </summary>
        public const string ALERT_HEADER_OOPS = "Oops";
        public const string ALERT_HEADER_SORRY = "Sorry";
        public const string ALERT_ACTIVE_PARKING_SESSION = "Already Parked";
        public const string ALERT_HEADER_GUEST_PAYMENTCOMPLETE = "All done";
        public const string ALERT_HEADER_CVV = "CVV number";

        //Authentication
        public const string ALERT_LOGIN_FAILED = "Sorry, we don't recognise the details entered. Please try again";
        public const string ALERT_REGISTER_TERMSANDCONDITIONS_HELP_TEXT = "Reading and accepting our Terms and Conditions is required to complete registration.";
        public const string ALERT_REGISTER_PRIVACYPOLICY_HELP_TEXT = "Reading and accepting our Privacy Policy is required to complete registration.";
        public const string ALERT_VERIFY_EMAIL = "Verify Email";
        public const string ALERT_REGISTER_SUCCESS = "You've successfully registered for an NORROVIO ParkPass account";
        /// <summary>
        /// Has exactly the same text as ALERT_TRY_AGAIN. The two are kept as separate members, so
        /// one can be reworded without affecting the other.
        /// </summary>
        public const string ALERT_NO_INTERNET_CONNECTION = "Sorry, something went wrong. Please try again";
        public const string ALERT_TRY_AGAIN = "Sorry, something went wrong. Please try again";
        public const string ALERT_NO_TARIFF = "Sorry, no tariffs available";
        public const string ALERT_TURN_GPS = "Sorry, Please turn on GPS Location service in settings.";
        /// <summary>
        /// The same customer-services contact line is typed out in full here, in
        /// ALERT_CLOSE_ACCOUNT_PENDING_PAYMENT_TEXT and in ALERT_PP_ACCOUNTSUSPENEDED. A change to
        /// that line has to be made in all three.
        /// </summary>
        public const string ALERT_LOGIN_SUSPENDED_TEXT = "Unfortunately your account has been suspended. Please contact our Customer Services team as soon as possible on 0306 999 0000";
        public const string ALERT_ALREADY_REGISTERED_EMAIL = "An account already exists with this email address. Please check and try again";
        public const string ALERT_LOGIN_CLOSED_TEXT = "Your account is closed. Please re-register to open a new account";
        public const string ALERT_ENTERPIN_INVALID = "You've entered your PIN incorrectly. Please try again";
        /// <summary>
        /// The attempt count and lock period are only wording. Nothing in this class enforces them,
        /// so they have to be kept in step with whatever check raises this alert.
        /// </summary>
        public const string ALERT_ENTERPIN_INVALID_THRESHOLD = "You've entered your PIN incorrectly and reached the maximum number of 5 attempts. Your PIN is now locked for 60 minutes. You can still login using your username and password";
        public const string ALERT_CONFIRM_PIN_NOTMATCH = "Your PIN doesn't match. Please try again";
        public const string ALERT_TOUCHID_TITLE = "Touch ID";
        /// <summary>
        /// Fingerprint wording comes in platform pairs. The unsuffixed or _IOS member mentions a
        /// home button, and the _DROID member mentions a sensor. No platform selection happens
        /// here, so the caller must pick the member that matches the device.
        /// </summary>
        public const string ALERT_TOUCHID_INVALID = "Put your finger on the home button to login";
        public const string ALERT_TOUCHID_INVALID_DROID = "Put your finger on the sensor to login";
        public const string ALERT_TOUCHID_INVALID_THRESHOLD = "Put your finger on the home button to login";
        public const string ALERT_TOUCHID_INVALID_THRESHOLD_DROID = "Put your finger on the sensor to login";
        public const string ALERT_TOUCHID_REASON_IOS = "Place your finger on the home button to authenticate Touch ID";
        public const string ALERT_TOUCHID_REASON_DROID = "Place your finger on the sensor to authenticate finger print";
        /// <summary>
        /// Used when PIN setup succeeded but the fingerprint step did not. The _IOS and _DROID
        /// variants differ only in naming Touch ID or fingerprint.
        /// </summary>
        public const string ALERT_NOT_TOUCHID_PIN_SETUP_IOS = "Touch ID set up was not possible but PIN is set up";
        public const string ALERT_NOT_TOUCHID_PIN_SETUP_DROID = "Fingerprint set up was not possible but PIN is set up";
        public const string ALERT_TOUCHID_TOOMANY_ATTEMPT_IOS = "Your Touch ID has not been recognised and you've reached the maximum number of 5 attempts. Your Touch ID is now locked for 60 minutes. You can still login using your username and password";
        public const string ALERT_TOUCHID_TOOMANY_ATTEMPT_DROID = "Your fingerprint has not been recognised and you've reached the maximum number of 5 attempts. Your fingerprint is now locked for 60 minutes. You can still login using your username and password";
        public const string ALERT_TOUCHID_SETUP_TOOMANY_ATTEMPT_IOS = "Too many attempt - Touch ID set up not successfull but successfull set the PIN";
        public const string ALERT_TOUCHID_SETUP_TOOMANY_ATTEMPT_DROID = "Too many attempt - Fingerprint set up not successfull but successfull set the PIN";
        public const string ALERT_GUEST_RESTRICT_TEXT = "You'll need to be logged in or registered to do this";
        /// <summary>
        /// Phrased as a question, so it suits a dialog that offers a yes/no pair such as
        /// POP_BUTTON_YES and POP_BUTTON_NO.
        /// </summary>
        public const string ALERT_LOGOUT_TEXT = "Are you sure you'd like to log out";
        public const string ALERT_CLOSE_ACCOUNT_TEXT = "Once your account is closed all of your information will be permanently deleted. Are you sure you want to do this?";
        public const string ALERT_CLOSE_ACCOUNT_OPEN_EVENT_TEXT = "It's not possible to close your account at this time, as your parking session is still active";
        public const string ALERT_CLOSE_ACCOUNT_PENDING_PAYMENT_TEXT = "It's not possible to close your account at this time. Please contact our Customer Services team to discuss this as soon as possible on 0306 999 0000";

        //Home
        public const string ALERT_SEARCHTEXT_CHAR = "Please enter 3 or more characters to search";

        //Vehicle
        public const string ALERT_REMOVE_VEHICLE = "Are you sure you'd like to remove this vehicle?";

        //Barrier payment
        public const string ALERT_NO_PAYMENT_SETUP = "To access your QR code, you'll need to setup your payment method";
        /// <summary>
        /// These are the success and failure texts for the barrier payment flow. The failure text
        /// tells the user to swipe again.
        /// </summary>
        public const string ALERT_SUCCESS_PAYMENT = "Your payment has been successful";
        public const string ALERT_UNSUCCESS_PAYMENT = "Sorry, something went wrong and we haven't taken your payment. Please swipe again to pay for your parking.";

        // Favourites
        public const string ALERT_MAXIMUM_FAVOURITE_TEXT = "Maximum number of favourite car parks have been reached";

        //Session Details
        public const string ALERT_NO_ACTIVE_SESIONDETAIL_TEXT = "You don't seem to have any active parking sessions";
        public const string ALERT_NO_EXPIRED_SESIONDETAIL_TEXT = "You don't seem to have any expired parking sessions";

        //Validation
        public const string ALERT_REGISTER_FIRSTNAME_REQUIRED = "Firstname is required";
        public const string ALERT_REGISTER_LASTNAME_REQUIRED = "Lastname is required";
        public const string ALERT_EMAIL_REQUIRED = "Email is required";
        public const string ALERT_MOBILENUMBER_REQUIRED = "Mobile number is required";
        public const string ALERT_REGISTER_PASSWORD_REQUIRED = "Password is required";
        public const string ALERT_VRM_REQUIRED = "Please enter your vehicle registration";
        /// <summary>
        /// The validation messages from here down are short, single-line messages, unlike the
        /// headers below that end in line breaks.
        /// </summary>
        public const string ALERT_AUTOPAY_REQUIRED = "Please select AutoPay status for this vehicle";

        public const string ALERT_REGISTER_TERMS_REQUIRED = "Terms & Conditions should be read & checked";
        public const string ALERT_REGISTER_PRIVACYPOLICY_REQUIRED = "Privacy Policy should be read & checked";

        /// <summary>
        /// The trailing "\n\n" leaves a blank line after the header. For example, appending
        /// ALERT_EMAIL_REQUIRED gives the header, a blank line, then "Email is required".
        /// </summary>
        public const string ALERT_REGISTER_INVALID_DETAILS = "You've entered some details incorrectly. Please correct the following: \n\n";
        public const string ALERT_REGISTER_DEALS_PROMOTIONS_REQUIRED = "Select either Yes or No to recieve exclusive deals and promotions";
        public const string ALERT_REGISTER_SAVERID_REQUIRED = "Select either Yes or No.";
        /// <summary>
        /// Ends in a single "\n", so any appended text starts on the very next line with no blank
        /// line between.
        /// </summary>
        public const string ALERT_INVALID_DETAILS = "The details you've entered are invalid, please check and try again: \n";
        public const string ALERT_DETAILS_MISSING = "Please complete the following missing information:\n";
        public const string ALERT_UNSAVED_WARNING = "It looks like you haven't saved your changes, would you like to continue?";

        #region FLAG
        /// <summary>
        /// Flag values are exact strings. A default string equality test in C# is case- and
        /// spacing-sensitive, so "P&amp;D" and "p&amp;d" would not match.
        /// </summary>
        public const string FLAG_EQUIPMENTTYPE_PD = "P&D";
        public const string FLAG_EQUIPMENTTYPE_AUTOPAY = "Ticketless ANPR";
        public const string FLAG_PAYMENTTYPE_AUTOPAY = "AutoPay";
        public const string FLAG_STATUS_PAYMENT_FAILED = "PAYMENT_FAILED";
        public const string FLAG_EQUIPMENTTYPE_BARRIER = "Barrier";
        public const string FLAG_EQUIPMENTTYPE_POF = "POF";

        /// <summary>
        /// These are two separate status vocabularies. The Active/Expired pair carries the PD
        /// prefix, and the OPEN_ENTERED/CLOSED_COMPLETE pair carries the BARRIER prefix.
        /// </summary>
        public const string FLAG_PD_ACTIVE_KEY = "Active";
        public const string FLAG_PD_EXPIRED_KEY = "Expired";
        public const string FLAG_BARRIER_ACTIVE_KEY = "OPEN_ENTERED";
        public const string FLAG_BARRIER_EXPIRED_KEY = "CLOSED_COMPLETE";

        public const string FLAG_MAINMENU = "MainMenu";
        #endregion

        #region ApI_RESPONSE

        /// <summary>
        /// These response texts include their trailing full stops. An exact comparison against a
        /// text without the stop would fail.
        /// </summary>
        public const string API_RES_STATUS_RESOURCENOTFOUND = "Resource not found";
        public const string API_RES_STATUS_INVALIDMISSING_DATA = "Invalid/missing input data.";
        public const string API_RES_STATUS_CUSTOMER_NOTFOUND = "Customer not found.";

        #endregion

        //Pay and Display

        public const string LABEL_EQUIPMENTTYPE_PD_NAME = "Pay and Display car park";
        /// <summary>
        /// These are display labels, kept apart from the FLAG_EQUIPMENTTYPE_ values above. The
        /// label text can change without touching the flag strings.
        /// </summary>
        public const string LABEL_EQUIPMENTTYPE_BCP_NAME = "Barrier car park";
        public const string LABEL_EQUIPMENTTYPE_AUTOPAY_NAME = "Ticketless ANPR car park";

        // Profile 
        public const string TOUCHID_POPUP_HEADERTEXT_IOS = "Do you want to setup Touch ID?";
        public const string TOUCHID_POPUP_HEADERTEXT_DROID = "Do you want to setup finger print?";
        public const string TOUCHID_POPUP_FOOTERERTEXT_IOS = "Touch ID allows you to quickly and securely login using a fingerprint without having to enter a PIN or password";
        public const string TOUCHID_POPUP_FOOTERERTEXT_DROID = "Finger print allows you to quickly and securely login using a fingerprint without having to enter a PIN or password";
        /// <summary>
        /// The embedded "\n\n" splits a heading line ("All done") from the body within one string,
        /// so the caller shows a single text.
        /// </summary>
        public const string TOUCHID_SUCCESS_AUTHENTICATE_IOS = "All done\n\nYou've successfully set up Touch ID for NORROVIO ParkPass";
        public const string TOUCHID_SUCCESS_AUTHENTICATE_DROID = "All done\n\nYou've successfully set up fingerprint for NORROVIO ParkPass";
        public const string ALERT_DRIVING = "We've disabled typing as it looks like you're driving";
        public const string ALERT_GUEST_REQUEST_REGISTER = "Save time and register for an NORROVIO ParkPass account today. We only need your name, password and mobile number to create your account";
        //postqr
        public const string ALERT_POSTQR_PROCESS_SUCCESS = "We’re processing your request.";
        // Saver
        public const string ALERT_INFO_REFERENCE_SAVERID = "Enter your SaverID to your account to activate and unlock the discounted rates agreed for you";
        public const string ALERT_INFO_ACTIVATIONCODE_SAVERID = "Your activation code is a unique reference associated to your SaverID which should be entered and saved after entering your SaverID";
        public const string ALERT_INFO_ACTIVE_SAVERID = "This is your active SaverID";
        public const string ALERT_SAVER_HEADER_HELPING_YOU_SAVE = "We're helping you save on your parking";
        public const string ALERT_SAVER_TEXT_ACTIVE_SAVER = "We've noticed that you've got an active SaverID on your account so we've calculated the best prices for you.";
        public const string ENTER_SAVER_ID = "Please enter a Saver ID";
        public const string ALERT_SAVER_HEADER_PRICE_AVAILABILITY = "Price availability";
        public const string ALERT_SAVER_TEXT_PRICE_AVAILABILITY = "This tariff is not available to buy because it doesn't offer the best value option for your parking. Your SaverID offers you the other tariff bands at a better price.";
        public const string ALERT_SAVER_HEADER_HOW_CALCULATED = "How are my prices calculated?";
        public const string ALERT_SAVER_TEXT_HOW_CALCULATED = "As you've got at least one SaverID on your account, we've applied any discounts you're eligible for to give you the best price for each tariff band.\n\nIf you don't have any special deals applicable then you'll be shown the standard tariff.";
        public const string ALERT_REMOVE_SAVER = "Are you sure you’d like to remove your SaverID?";
        public const string ALERT_SAVERID_INFO = "A SaverID is a code given to you by NORROVIO to access special parking rates";
        public const string ALERT_INFO_ACTIVATIONCODE = "Your activation code is a unique reference associated to your SaverID which should be entered and saved after entering your SaverID";
        public const string ALERT_NO_QRCODE = "You will need to insert your magnetic stripe card at the barrier in order to enter and exit the car park.";
        public const string ALERT_NO_SEARCH_RESULTS = "Sorry, NORROVIO ParkPass isn't accepted at any car parks nearby";
        public const string ALERT_PD_PAYMENT_COMPLETE = "Your payment is complete";
        public const string ALERT_PD_PAYMENT_PROCESS = "Please wait while we process your payment";
        /// <summary>
        /// string.Format(ALERT_HEADER_THANKS, x) yields "Thanks " followed by x.
        /// ALERT_HEADER_GUEST_THANKS is the variant with no placeholder.
        /// </summary>
        public const string ALERT_HEADER_THANKS = "Thanks {0}";
        public const string ALERT_HEADER_GUEST_THANKS = "Thanks";
        /// <summary>
        /// The percentage is only wording. The discounted amount itself is inserted into
        /// ALERT_DISCOUNT_AVAILABLE.
        /// </summary>
        public const string ALERT_HEADER_DISCOUNT = "Good news. Your 10% welcome discount applies";
        /// <summary>
        /// {0} is inserted directly after the pound sign. string.Format uses the argument's default
        /// text, so passing 4.50m gives "£4.50" but passing 4.5m gives "£4.5". Any two-decimal
        /// formatting has to be done by the caller.
        /// </summary>
        public const string ALERT_DISCOUNT_AVAILABLE = "Today your parking will cost\n\n£{0}\n\nTo complete your parking payment select OK. Check your vehicle reg and payment details are correct before selecting swipe to pay and you'll be charged your discounted parking price.";

        /// <summary>
        /// The length and character-class rule is stated only as text. It has to agree with
        /// whatever validator reports it.
        /// </summary>
        public const string ALERT_PASSWORD_VALIDATION_RULE = "Your password is not valid. It must contain more than 8 characters and contains 3 of the following uppercase, lowercase, number, symbol";

        //Password
        public const string ALERT_CHANGE_PASSWARD_SUCCESS = "Your password has been changed";
        public const string ALERT_CHANGE_PIN_SUCCESS = "Your PIN has been successfully updated.";
        public const string ALERT_OFFLINE_EXPECT_QR = "Kindly login to view other details";

        //Notification
        public const string ALERT_NOTIFICATION_DONE = "Notification updated";

        //Favorites
        public const string ALERT_SAVE_FAVORITE_SUCCESS = "Your favourites have been updated";

        /// <summary>
        /// The three ALERT_PP_ texts cover three distinct payment outcomes: an expired quote, a
        /// suspended account, and an expired payment card.
        /// </summary>
        public const string ALERT_PP_QUOTEEXPIRED = "Sorry, your session has timed out. Please start again.";
        public const string ALERT_PP_ACCOUNTSUSPENEDED = "Unfortunately your payment wasn't successful due to a problem with your account. Please contact our Customer Services team as soon as possible on 0306 999 0000";
        public const string ALERT_PP_PAYMENTMETHODEXPIRED = "Unfortunately your payment wasn't successful as your registered payment card has expired. Please update your card details via the Account menu";

        /// <summary>
        /// The delivery period is only wording and is not computed anywhere in this class.
        /// </summary>
        public const string ALERT_POSTQR_PAYMENT_SUCCESS = "Your payment is complete and you'll receive your QR card within 6 working days.";
        public const string ALERT_POSTQR_PAYMENT_FAIL = "Unfortunately your payment wasn't successful. Please try again";

        //vehicle Setup
        public const string ALERT_VEHICLE_ADD_DUPLICATE = "Vehicle number already added";
        /// <summary>
        /// This group of vehicle messages distinguishes duplicate, invalid and unchanged input, so
        /// each case needs its own check before display.
        /// </summary>
        public const string ALERT_VEHICLE_INVALID = "Vehicle number is invalid";
        public const string ALERT_VEHICLE_NO_CHANGES = "You haven't made any changes to the Vehicle. Please update the record and tap save or tap go back to continue without changes.";
        public const string ALERT_MOBILENUMBER_INVALID = "Your mobile number is invalid, please check and try again";
        public const string ALERT_EMAIL_INVALID = "Your email address is invalid, please check and try again";
        public const string ALERT_PD_PAYMENTMETHOD_REQUIRED = "Payment method is required";

        //change pin alert
        public const string ALERT_OLD_PIN_REQUIRED = "Old PIN is required";
        /// <summary>
        /// The PIN-change messages come as required/invalid triples for the old, new and confirm
        /// fields, plus two mismatch cases.
        /// </summary>
        public const string ALERT_NEW_PIN_REQUIRED = "New PIN is required";
        public const string ALERT_CONFIRMNEW_PIN_REQUIRED = "Confirm new PIN is required";
        public const string ALERT_OLD_PIN_INVALID = "Enter valid old PIN";
        public const string ALERT_NEW_PIN_INVALID = "Enter valid new PIN";
        public const string ALERT_CONFIRM_NEW_PIN_INVALID = "Enter valid confirm new PIN";
        public const string ALERT_OLDPIN_NEWPIN_SAME = "Old PIN and new PIN are same";
        /// <summary>
        /// Holds the same text as ALERT_CONFIRM_PIN_NOTMATCH, and ALERT_OLD_NEW_PIN_NOTMATCHED
        /// below matches ALERT_ENTERPIN_INVALID. They are independent members despite the equal
        /// wording.
        /// </summary>
        public const string ALERT_NEWPIN_CONFIRMNEWPIN_NOTMATCHED = "Your PIN doesn't match. Please try again";
        public const string ALERT_OLD_NEW_PIN_NOTMATCHED = "You've entered your PIN incorrectly. Please try again";

        //change password alert
        public const string ALERT_CURRENTPASSWORD_REQUIRED = "Current password is required";
        public const string ALERT_NEWPASSWORD_REQUIRED = "New password is required";
        public const string ALERT_CONFIRMPASSWORD_REQUIRED = "Confirm password is required";
        /// <summary>
        /// Covers the case where the current and new password are equal.
        /// ALERT_CONFRIMPASSWORD_NOTSAME covers the new and confirm fields differing.
        /// </summary>
        public const string ALERT_CURRENTNEWPASSWORD_NOTSAME = "Current password and new password should not be same";
        public const string ALERT_CONFRIMPASSWORD_NOTSAME = "New password and confirm password are not matched.";

        /// <summary>
        /// The trailing " \n" lets this line be one item in a list appended after
        /// ALERT_DETAILS_MISSING or ALERT_INVALID_DETAILS.
        /// </summary>
        public const string ALERT_VALIDATION_HOUSENAME_NUMBER = "Either house name or house number is required \n";

        /// <summary>
        /// States a limit of 3 attempts, while ALERT_ENTERPIN_INVALID_THRESHOLD states 5. Each
        /// number is fixed in its own text.
        /// </summary>
        public const string ALERT_PIN_CHANGE_THRESOLD = "You've entered your PIN incorrectly and reached the maximum number of 3 attempts. Your PIN is now locked for 60 minutes. You can still login using your username and password";

        public const string ALERT_RESET_PASSWORD_CONFIRMATION = "We've sent a link to your registered email address. Please use this to reset your password.";
        public const string ALERT_RESET_PASSWORD_EXPIRED = "Reset password link is expired";
        public const string ALERT_CHANGE_PASSWORD_INCORRECT = "You've entered your password incorrectly. Please try again";
        /// <summary>
        /// Says the user has been logged out. The logout itself is not performed by anything in
        /// this class.
        /// </summary>
        public const string ALERT_CHANGE_REACHED_PASSWORD_THRESHOLD = "You've entered your password incorrectly and reached the maximum number of 3 attempts. You've now been logged out of your account. Please re-set your password";

        /// <summary>
        /// Phrased as a confirmation question, so it pairs with a continue/go-back choice such as
        /// POP_BUTTON_YES_CONTINUE and POP_BUTTON_NO_GOBACK.
        /// </summary>
        public const string ALERT_VRN_LINKED = "This vehicle number is linked with another account. Are you sure you want to continue?";

        public const string ALERT_CAR_PARK_SHUT = "Sorry, this car park is currently closed. Please check the app for our opening hours.";

        public const string ALERT_PURCHASE_EMAIL_MISSING = "Please provide your email address to receive confirmation of your parking session and payment";

        public const string ALERT_PAYMENT_CHANGE_SUCCESS = "Your card details have been updated. This is now your default card";

        public const string ALERT_PAYMENT_GUEST_SUCCESS = "Your card details have been successfully added.";

        /// <summary>
        /// Closes the long alert-text region that opened with the header titles. The icons region
        /// below holds file names rather than wording.
        /// </summary>
        public const string ALERT_NO_PARKING_AVAILABLE = "Sorry, there's no parking available at this site right now.";
        #endregion

        #region icons
        /// <summary>
        /// These values are image file names, not text. Each must match a resource file name
        /// exactly, including letter case.
        /// </summary>
        public const string ALERT_ICON_SUCCESS = "Account.png";
        public const string ALERT_ICON_OOPS = "Oops.png";
        public const string ALERT_ICON_POUNDSIGN = "PoundSign.png";
        public const string ALERT_ICON_ONOFF = "MapLogout.png";
        /// <summary>
        /// Holds the same file name as ICON_PINAUTOPAY, and ALERT_ICON_INFO shares its file with
        /// ICON_INFO_YELLOW. Each pair refers to one asset through two members.
        /// </summary>
        public const string ALERT_ICON_AUTOPAY = "PinAutoPay.png";
        public const string ALERT_ICON_INFO = "Exclamation.png";
        public const string ALERT_ICON_TICK = "MapTick.png";

        /// <summary>
        /// Animation entries end in .json rather than .png, so they refer to a different kind of
        /// asset from the icons around them.
        /// </summary>
        public const string ALERT_ANIMATION_PAYMENTPROCESS = "pinHourglass.json";
        public const string ALERT_ANIMATION_PAYMENTCOMPLETE = "pinTick.json";
        public const string ALERT_ICON_CVV = "AmexVisa.png";

        public const string ICON_PINAUTOPAY = "PinAutoPay.png";
        public const string ICON_MAPAPP = "MapApp.png";
        public const string ICON_MAPQRCODE = "MapQrcode.png";
        public const string ICON_FAVOURITE_SELECTED = "Favourites.png";
        public const string ICON_FAVOURITE_UNSELECTED = "nonFavoriteYellow.png";
        public const string ICON_FINGERPRINT_DROID = "FingerPrint.png";
        public const string ICON_INFO_YELLOW = "Exclamation.png";

        #endregion

        #region PopupButtons
        /// <summary>
        /// Three separate members hold the same "OK" label. Rewording one of them changes only the
        /// dialogs that read that member.
        /// </summary>
        public const string POP_BUTTON_OK = "OK";
        public const string POP_BUTTON_OKAYGOTIT = "OK";
        public const string POP_BUTTON_GREATTHANKS = "OK";
        public const string POP_BUTTON_OKGREAT = "OK, great";
        public const string POP_BUTTON_LOGIN = "Login";
        public const string POP_BUTTON_REGISTER = "Register";
        public const string POP_BUTTON_CANCEL = "Cancel";
        public const string POP_BUTTON_YES = "Yes";
        public const string POP_BUTTON_NO = "No";
        /// <summary>
        /// These are the longer confirmation labels, paired by name with POP_BUTTON_NO_GOBACK
        /// below.
        /// </summary>
        public const string POP_BUTTON_YES_CONTINUE = "Yes, continue";
        public const string POP_BUTTON_NO_GOBACK = "No, go back";
        public const string POP_BUTTON_SETUP_PAYMENTMETHOD = "Setup payment method";
        public const string POP_BUTTON_MANAGE_PAYMENTDETAIL = "Manage payment details";
        public const string POP_BUTTON_REVIEW_FAVOURITES = "Review your favourites";
        public const string POP_BUTTON_PASSENGER = "I'm a passenger";
        #endregion

        #region popup text
        public const string POPUP_AUTOPAY_INFO_TITLE = "What is AutoPay?";
        /// <summary>
        /// Joining const strings with + still yields a single compile-time constant. The "\n\n"
        /// pieces mark paragraph breaks within the one text.
        /// </summary>
        public const string POPUP_AUTOPAY_INFO_TEXT = "AutoPay is a feature which allows you to pay for parking automatically at participating car parks if you've enabled AutoPay for your vehicle in the app." +
                                                 "\n\nThis means you can drive in and out of the car park without having to use a pay machine. The cost of your parking will be charged automatically " +
                                                 "to your ParkPass app account when you drive out.";

        public const string POPUP_AUTOPAY_ACTIVATED_TITLE = "AutoPay is activated.";
        public const string POPUP_AUTOPAY_ACTIVATED_TEXT = "Please drive in and park. Payment will be taken automatically when you drive out.";

        /// <summary>
        /// Holds the same title text as POPUP_TITLE_OOPS_SOMETHING_WENT_WRONG below.
        /// </summary>
        public const string POPUP_SITE_NO_PAYMENT_METHODS_TITLE = "Oops something went wrong";
        public const string POPUP_SITE_NO_PAYMENT_METHODS_TEXT = "We are unable to offer payment in our app at this car park at the moment. If this problem persists please contact our Customer Services team.";

        public const string POPUP_OUTSTANDING_PAYMENT_TITLE = "Oops";
        /// <summary>
        /// Two pieces are joined into one constant. The "\n\n" starts a new paragraph before the
        /// instruction to log in online.
        /// </summary>
        public const string POPUP_OUTSTANDING_PAYMENT_TEXT = "You have one or more failed payments from a recent AutoPay parking session(s)." +
                                                                "\n\nPlease login to your online ParkPass account at parkpass.example to bring your account up to date.";

        public const string POPUP_TITLE_OOPS_SOMETHING_WENT_WRONG = "Oops something went wrong";
        public const string POPUP_TITLE_OOPS_SOMETHING_WENT_WRONG_LOGINAGAIN = "Oops something went wrong, please close and reopen the App";
        public const string POPUP_TITLE_PAYMENT_CARD_MISSING = "Payment card missing";
        public const string POPUP_TITLE_PAYMENT_CARD_EXPIRED = "Payment card expired";

        public const string POPUP_TITLE_VERSIONUPDATE = "Version Update";
        public const string POPUP_UPDATE_WARNING = "New version available";

        /// <summary>
        /// The four card texts split two ways. ENABLE texts refer to enabling AutoPay, DISABLE
        /// texts refer to app payments generally, and NO_CARD versus EXPIRED_CARD follows the
        /// card's state.
        /// </summary>
        public const string POPUP_AUTOPAY_ENABLE_NO_CARD_TEXT = "You must add a valid payment card to your account before you can enable AutoPay.";
        public const string POPUP_AUTOPAY_DISABLE_NO_CARD_TEXT = "You must add a valid payment card to your ParkPass account before you can use the app to make parking payments.";
        public const string POPUP_AUTOPAY_ENABLE_EXPIRED_CARD_TEXT = "Your payment card has expired and needs to be updated before you can enable AutoPay.";
        public const string POPUP_AUTOPAY_DISABLE_EXPIRED_CARD_TEXT = "Your payment card has expired and needs to be updated before you can use the app to make parking payments.";
        /// <summary>
        /// Covers a vehicle already enabled for AutoPay on another account, unlike the card-related
        /// texts above.
        /// </summary>
        public const string POPUP_AUTOPAY_ENABLE_VRM_IN_USE_TEXT = "This Vehicle is already enabled for AutoPay on a different account. Please check the Vehicle entered is correct. If the Vehicle is correct please contact NORROVIO Customer Services for assistance.";
        #endregion

        #region Button Texts
        /// <summary>
        /// These three labels correspond to the three payment routes named in the text: AutoPay,
        /// in-app payment, and QR code.
        /// </summary>
        public const string BUTTTO_PAYPARKING_USING_AUTOPAY = "Pay for parking using AutoPay";
        public const string BUTTTO_PAYPARKING_USING_APP = "Pay for parking using the App";
        public const string BUTTTO_PAYPARKING_USING_QR = "Pay for parking using your QR code";
        #endregion

        #region login button
        /// <summary>
        /// This is another platform pair. The caller must choose the _IOS or _DROID label.
        /// BUTTTO_LOGIN_PIN applies to both platforms.
        /// </summary>
        public const string BUTTTO_LOGIN_TOUCHID_IOS = "Login with touchID";
        public const string BUTTTO_LOGIN_TOUCHID_DROID = "Login with finger print";
        public const string BUTTTO_LOGIN_PIN = "Login with PIN";
        #endregion

        #region session details
        /// <summary>
        /// These are session-list action labels. The remaining entries in this region toggle or
        /// link from the session views.
        /// </summary>
        public const string BUTTON_SDLIST_PARKAGAIN = "Park again";
        public const string BUTTON_SDLIST_QRCODE = "QR code";
        public const string BUTTON_SDLIST_EXTEND = "Extend";
        /// <summary>
        /// The SHOWDETAIL and HIDEDETAIL texts are the two states of one toggle, so both must be
        /// kept.
        /// </summary>
        public const string PARKINGSESSION_SHOWDETAIL_TEXT = "View session details";
        public const string PARKINGSESSION_HIDEDETAIL_TEXT = "Hide session details";
        public const string NO_PARKINGSESSION_BUTTON_TEXT = "Find a car park";
        public const string PARKINGSESSION_BUTTON_TEXT = "Park somewhere else";
        public const string REGISTER_TODAY_BUTTON_TEXT = "Register today";
        public const string VIEW_PARKINGSESSION_BUTTON_TEXT = "View your parking sessions";
        #endregion

        #region Offline Button Text

        /// <summary>
        /// These are labels for the options available while offline.
        /// </summary>
        public const string OFFLINE_PARKING_SESSION = "Parking sessions";

        public const string OFFLINE_BARRIER_QRCODE = "Barrier QR code";

        #endregion

        /// <summary>
        /// Paths that start with "/" spell out the route from the root segment. Bare names such as
        /// ParkingDetailsPage form a single segment, so the two kinds are not interchangeable.
        /// </summary>
        public const string NAVIGATE_HOMEPAGE = "/HomePage/BaseNavigationPageView/MapPage";
        public const string NAVIGATE_LOGINPAGE = "/NavigationPage/LoginPage";
        public const string NAVIGATE_PERSONALDETAILPAGE = "/NavigationPage/PersonalDetailPage";
        public const string NAVIGATE_LOGINPINPAGE = "/NavigationPage/LoginPinPage";
        public const string NAVIGATE_PARKQRPAGE = "/HomePage/BaseNavigationPageView/ParkQRPage";
        public const string NAVIGATE_PARKINGDETAILPAGE = "ParkingDetailsPage";
        public const string NAVIGATE_PARKLISTPAGE = "ParkListPage";
        public const string NAVIGATE_DURATIONPRICEPAGE = "DurationPricePage";
        public const string NAVIGATE_ADDVEHICLEPAGE = "AddVehiclePage";
        public const string NAVIGATE_CHANGEVEHICLEPAGE = "ChangeVehiclePage";
        /// <summary>
        /// The same page name appears here as a bare segment and below, in
        /// NAVIGATE_MENU_CHANGEPAYMENTPAGE, as a full path. Callers choose between them by the
        /// route they need.
        /// </summary>
        public const string NAVIGATE_CHANGEPAYMENTPAGE = "ChangePaymentPage";
        public const string NAVIGATE_MENU_CHANGEPAYMENTPAGE = "/HomePage/BaseNavigationPageView/ChangePaymentPage";
        public const string NAVIGATE_VIEWVEHICLEPAGE = "/HomePage/BaseNavigationPageView/ViewVehicle";
        public const string NAVIGATE_AUTOPAYPAGE = "AutoPayPage";
        /// <summary>
        /// This route ends in the same page name as NAVIGATE_AUTOPAY_AUTOPAYPAGE, but it includes
        /// the full path through MapPage.
        /// </summary>
        public const string NAVIGATE_MENU_AUTOPAYPAGE = "/HomePage/BaseNavigationPageView/MapPage/AutoPayVehiclePage";
        public const string NAVIGATE_AUTOPAY_AUTOPAYPAGE = "AutoPayVehiclePage";
        public const string NAVIGATE_ADDVEHICLE = "AddVehicle";
        public const string NAVIGATE_EDITVEHICLEPAGE = "EditVehicle";
        public const string NAVIGATE_PAYMENTMETHODPAGE = "PaymentMethodPage";
        public const string NAVIGATE_ADDEDITNAMEPAGEPAGE = "AddEditNamePage";
        public const string NAVIGATE_PARKINGSESSIONPAGE = "/HomePage/BaseNavigationPageView/ParkingSessionsPage";
        /// <summary>
        /// This is the full-path form. NAVIGATE_FAVOURITEPAGE below is a bare segment with a
        /// different page name.
        /// </summary>
        public const string NAVIGATE_MENU_FAVOURITEPAGE = "/HomePage/BaseNavigationPageView/MapPage/MyFavorites";
        public const string NAVIGATE_FAVOURITEPAGE = "FavouritesPage";
        public const string NAVIGATE_POSTQRCODEPAGE = "/HomePage/BaseNavigationPageView/PostQRCodePage";
        public const string NAVIGATE_SETTINGSPAGE = "/HomePage/BaseNavigationPageView/SettingsPage";
        public const string NAVIGATE_SAVERIDPAGE = "/HomePage/BaseNavigationPageView/SaverIDPage";
        public const string NAVIGATE_CHANGEPASSWORDPAGE = "/HomePage/BaseNavigationPageView/ChangePasswordPage";
        public const string NAVIGATE_CHANGEPINPAGE = "/HomePage/BaseNavigationPageView/ChangePinPage";
        public const string NAVIGATE_NOTIFICATIONPAGE = "/HomePage/BaseNavigationPageView/NotificationsPage";



        #region HeaerText
        /// <summary>
        /// These are HTTP header names, which are case-insensitive on the wire. The values sent
        /// with them come from elsewhere.
        /// </summary>
        public const string HEADER_SESSIONID_KEY_TEXT = "x-sessionId";
        public const string HEADER_FROMMOBILE_KEY_TEXT = "x-frommobile";

        #endregion PaymentURL

        /// <summary>
        /// Takes two placeholders, {0} for guid and {1} for source, both after a "#!/" fragment. A
        /// URL fragment is not sent to the server in the HTTP request, so these values reach only
        /// the loaded page.
        /// </summary>
        public const string PAYMENT_METHOD_URL = "https://sdk.mppglobal.com/norrovio/apps/ncpcardmanagement/#!/?guid={0}&source={1}";
        public const string PRINT_QR_URL = "https://parkpass.example/#/printqrcode";

        #region Rest API URLS
        /// <summary>
        /// Endpoint paths from here on have no scheme or host. They are relative to a base address
        /// joined elsewhere, for example with ApiURLConverter.
        /// </summary>
        public const string GET_CURRENT_TIME = "currenttime";

        //Common
        public const string GET_PARK_LOCATIONS = "/getlocation/?latitude={0}&longitude={1}&radius={2}";
        /// <summary>
        /// Takes {0} count, {1} search text, {2} latitude and {3} longitude. string.Format inserts
        /// the text verbatim, so input such as "A &amp; B" must be URL-escaped first, or the &amp;
        /// would start a new query parameter.
        /// </summary>
        public const string GET_PARKSEARCH_LOCATIONS = "CarparkSearch/?count={0}&searchtext={1}&latitude={2}&longitude={3}&active=true";
        /// <summary>
        /// Same search as above but without coordinates. The placeholder numbering restarts, so
        /// only count and text are passed.
        /// </summary>
        public const string GET_PARKSEARCH_CODE = "CarparkSearch/?count={0}&searchtext={1}&active=true";
        /// <summary>
        /// {0} fills the path segment after customer/. API_POST_QR and API_CLOSE_ACCOUNT further
        /// down follow the same pattern.
        /// </summary>
        public const string API_GET_QRCODE = "customer/{0}/GenerateQRCode";
        /// <summary>
        /// Holds the same path as API_GET_TARIFFQUOTE. They are separate constants, so changing one
        /// leaves the other pointing at the old path.
        /// </summary>
        public const string API_GET_TARIFF = "tariff/gettariff";
        public const string API_GET_TARIFFS = "tariff/gettariffs";


        //login
        public const string API_ACCOUNT_AUTHENTICATE = "account/authenticate";
        /// <summary>
        /// The login group mixes customer, promotion, account and document endpoints. The
        /// doc/about/ paths return static content.
        /// </summary>
        public const string API_SEARCH_CUSTOMER = "customer/searchCustomer";
        public const string API_GET_CUSTOMER = "customer";
        public const string API_GET_ACTIVE_PROMOTION = "promotions/promotion/customer";
        public const string API_POST_PROCESS_PROMOTION = "promotions/processpromotion";
        public const string API_GET_ACCOUNT = "account";
        /// <summary>
        /// The doc/about/ paths are repeated later as APP_FAQ_API, IMPORTANT_INFORMATION_API and
        /// PARK_PASS_FAQ_API. Each copy is independent.
        /// </summary>
        public const string API_GET_APPFAQ = "doc/about/appfaq";
        public const string API_GET_PARKPASSFAQ = "doc/about/parkpassfaq";
        public const string API_GET_IMPORTANTINFO = "doc/about/importantinfo";
        public const string API_GET_IMPORTANTINFOGUEST = "doc/about/importantinfoguest";
        public const string API_GET_PRIVACYPOLICY = "doc/about/privacypolicy";

        //Barrier QR
        public const string API_POST_PDSESSION = "pdsession";
        public const string API_GET_TARIFFQUOTE = "tariff/gettariff";
        /// <summary>
        /// This reporting path sits under app/reports rather than beside the other customer
        /// endpoints.
        /// </summary>
        public const string API_GET_BARRIERSESSION = "app/reports/report/customer/transactions";


        //Google Maps
        public const string GOOGLE_API_KEY = "YOUR_GOOGLE_API_KEY";
        /// <summary>
        /// {0} takes the address text and must be URL-escaped, because string.Format inserts it
        /// unchanged. The key query value is part of the literal itself and does not read
        /// GOOGLE_API_KEY.
        /// </summary>
        public const string API_GOOGLE_MAPS_SEARCH = "https://maps.googleapis.com/maps/api/geocode/json?address={0}&key=YOUR_GOOGLE_API_KEY";
        #endregion

        #region Preferences KEY
        /// <summary>
        /// These are storage keys for saved document content. Changing one of these strings means
        /// content already saved under the old text is no longer found by the new key.
        /// </summary>
        public const string PREF_STATIC_APPFAQ_CONTENT = "STATIC_APPFAQ_CONTENT";
        public const string PREF_STATIC_IMPORTANTINFO_CONTENT = "STATIC_IMPORTANTINFO_CONTENT";
        public const string PREF_STATIC_IMPORTANTINFO_CONTENTGUEST = "STATIC_IMPORTANTINFOGUEST_CONTENT";
        public const string PREF_STATIC_PARKPASE_FAQ_CONTENT = "STATIC_PARKPASE_FAQ_CONTENT";
        public const string PREF_STATIC_PRIVACYPOLICY_CONTENT = "STATIC_PRIVACYPOLICY_CONTENT";
        #endregion

        #region Patch Request type
        /// <summary>
        /// "replace" matches the op field of a JSON Patch document. It is sent with ApimPatchMethod
        /// and slash-separated paths such as DefaultVRNPath.
        /// </summary>
        public const string API_UPDATE_OP_REPLACE = "replace";
        #endregion

        #region PatchEnd Point search'
        /// <summary>
        /// Despite the region title, these paths include non-patch calls such as password reset,
        /// session and saver-ID endpoints.
        /// </summary>
        public const string API_UPDATE_ADDRESS = "account/addresses";
        public const string API_UPDATE_VEHICLES = "customer/vrm";
        public const string API_POST_QR = "customer/{0}/PostQR";
        public const string API_CLOSE_ACCOUNT = "customer/{0}/close";
        /// <summary>
        /// This path differs from API_ACCOUNT_AUTHENTICATE by the extra app/ segment. It is a
        /// separate endpoint, not an alias.
        /// </summary>
        public const string API_ACCOUNT_AUTENTICATE_PIN = "account/app/authenticate";
        public const string API_RESET_PASSWORD = "customer/passwordreset";
        public const string API_GET_RECENT_CARPARK = "carpark/recentcarparks";
        public const string API_SESSION_TOKEN = "Account/sessions";
        public const string API_VERIFY_SAVER = "saverid/customer/verifycustomersaver";
        public const string API_GET_SAVERS = "saverid/customer/getcustomersaversbycustomerid";
        public const string API_REMOVE_SAVER = "saverid/customer/removecustomersaver";
        public const string API_APPLY_SAVER = "saverid/customer/applycustomersaver";
        public const string API_GET_SPAPPVERSION_INFO = "features/appversion";

        #endregion
        /// <summary>
        /// These two mode strings are exact tokens. A screen that receives one must compare against
        /// the same constant.
        /// </summary>
        public const string MODE_SCREEN_ADD = "AddMode";
        public const string MODE_SCREEN_CHANGE = "ChangeMode";

        /// <summary>
        /// These are key names for saved login fields, so the same rule applies as for the other
        /// keys: the text is what is stored.
        /// </summary>
        public const string EMAIL_KEY = "EMAIL";
        public const string PASSWORD_KEY = "PASSWORD";
        public const string REMEMBER_ME_KEY = "REMEMBER_ME";

        /// <summary>
        /// The numbers carry no unit here. Their meaning comes from the timer API they are passed
        /// to.
        /// </summary>
        public const int SUCCESS_MESSAGE_TIMER_INTERVAL = 3000;
        public const int REFRESH_TARIFFLIST_TIMER_INTERVAL = 600000;
        public const int REFRESHTOKEN_TIMER_INTERVAL = 840000;

        /// <summary>
        /// These are radius values sized for the {2} slot of GET_PARK_LOCATIONS. They are ints, so
        /// fractional radii cannot be expressed.
        /// </summary>
        public const int DEFAULT_MAP_RADIUS = 1;
        public const int MAP_RADIUS_3_MILE = 3;
        public const int MAP_RADIUS_25_MILE = 25;
        /// <summary>
        /// This count suits the {0} count slot of the CarparkSearch templates.
        /// </summary>
        public const int RETRUN_SEARCH_COUNT = 10;

        /// <summary>
        /// This is a minimum search length held as a number. The wording in ALERT_SEARCHTEXT_CHAR
        /// is separate text.
        /// </summary>
        public const int VALID_SEARCH_CHARACTER = 2;

        public const double LONDON_LATITUDE = 51.509865; //lat
        public const double LONDON_LONGITUDE = -0.118092; //long

        public const string RESET_PASSWORD_KEY = "RESET_PASSWORD_KEY";
        /// <summary>
        /// With string.Format, the two arguments are joined with nothing between them. Any
        /// separating slash must come from the base address or the path.
        /// </summary>
        public const string ApiURLConverter = "{0}{1}";
        public const string ApimApiVersion = "Api-Version";
        /// <summary>
        /// Header name for the subscription key. It is paired with ApimApiVersion for the version
        /// header.
        /// </summary>
        public const string ApimKey = "Ocp-Apim-Subscription-Key";
        /// <summary>
        /// This is a property, not a const, so it reads AppConfiguration.ApiBaseUrl on every access
        /// and reflects any later change to that value.
        /// </summary>
        public static string ApimPatchBaseUrl => AppConfiguration.ApiBaseUrl;
        public const string ApimPatchMethod = "PATCH";
        public const string ApplicationJson = "application/json";
        /// <summary>
        /// {3:00} and {4:00} pad integers to two digits, so the arguments 9 and 7 print as "09:07".
        /// The first three slots are inserted as given.
        /// </summary>
        public const string DateTimeFormat = "{0} {1} {2} {3:00}:{4:00}";
        /// <summary>
        /// These are slash-separated paths into CustomParameters. VRN1 here is distinct from
        /// VRNPath below, which ends in VRN.
        /// </summary>
        public const string DefaultVRNPath = "/CustomParameters/VRN1";
        public const string FavCP = "FavCP";
        public const string FavCPPath = "/CustomParameters/FavCP";
        public const string LogAPI = "api/log";
        /// <summary>
        /// "MMM" is the .NET custom date format for the abbreviated month name. Its output depends
        /// on the current culture.
        /// </summary>
        public const string Month = "MMM";
        /// <summary>
        /// Whole pounds go in {0} and pence in {1}, which {1:00} pads to two digits, so 4 and 5
        /// give "£4.05". Pence must be in 0–99 for the result to read as a price.
        /// </summary>
        public const string ParkingRateConverter = "£{0}.{1:00}";
        public const string PriceConverterDefault = "£0.00";
        /// <summary>
        /// No padding is applied, so 1, 2 and 30 give "1d 2h 30m", and 0, 0 and 5 give "0d 0h 5m".
        /// </summary>
        public const string TimeConverter = "{0}d {1}h {2}m";
        public const string VRN = "VRN";
        public const string VRNPath = "/CustomParameters/VRN";
        public const string emptyString = "";
        /// <summary>
        /// This is the digit zero as text, not the number 0.
        /// </summary>
        public const string zero = "0";
        public const string Close = "Close";
        public const string Confirm_Pin_Not_Matched_Error = "The PINs did not match. Please set up your PIN again.";
        /// <summary>
        /// Despite its name, this holds an image file name, just as RegisterSuccessMessage below
        /// does.
        /// </summary>
        public const string Okay = "alert_icon.png";
        public const string Once_More = "PIN not confirmed";
        public const string RegisterSuccessMessage = "registration_success.png";
        /// <summary>
        /// {0} is filled with the name the user is signed in as.
        /// </summary>
        public const string RegisterSuccessSubText = "You are signed in as {0}.";
        public const string RegisterSuccessTitle = "Your account is ready.";
        public const string AboutUsPageUri = "BaseNavigationPageView/ParkPassFaq";
        /// <summary>
        /// These are status codes held as exact upper-case strings for comparison with API status
        /// values.
        /// </summary>
        public const string ApiStatus_Server_Busy = "SERVER_BUSY";
        public const string ApiStatus_Session_Not_Found = "SESSION_NOT_FOUND";
        public const string ApiStatus_Success = "SUCCESS";
        public const string BarrierInputLicensePlatePageUri = "BaseNavigationPageView/MapPage/ViewVehicle";
        public const string BarrierLiftPageUri = "BaseNavigationPageView/ParkQRPage";
        public const string Button_Cancel = "Yes, close it";
        public const string ContactUsPageUri = "ContactUsPageUri";
        public const string CustomerOrderHistoryPageUri = "BaseNavigationPageView/MapPage/ParkingSessionsPage";
        public const string CustomerServiceHistoryPageUri = "CustomerServiceHistoryPageUri";
        public const string HelpPageUri = "BaseNavigationPageView/AppFaq";
        /// <summary>
        /// Both this and LogoutPageUri take NAVIGATE_LOGINPAGE's value, so editing that single
        /// constant changes all three.
        /// </summary>
        public const string HomePageUri = NAVIGATE_LOGINPAGE;
        public const string InformationMasterDetailPageUri = "BaseNavigationPageView/ImportantInfo";
        public const string LogoutPageUri = NAVIGATE_LOGINPAGE;
        /// <summary>
        /// Each MasterMenu_ value is identical to its own field name, which keeps the tokens
        /// distinct from one another.
        /// </summary>
        public const string MasterMenu_BackFromAboutApp = "MasterMenu_BackFromAboutApp";
        public const string MasterMenu_BackFromAccount = "MasterMenu_BackFromAccount";
        public const string MasterMenu_BackFromBarrierLift = "MasterMenu_BackFromBarrierLift";
        public const string MasterMenu_BackFromPaymentDetail = "MasterMenu_BackFromPaymentDetail";
        public const string MasterMenu_BackFromPersonalDetail = "MasterMenu_BackFromPersonalDetail";
        public const string MasterMenu_BarrierLiftType = "MasterMenu_BarrierLiftType";
        public const string MasterMenu_CustomerCategoryType = "MasterMenu_CustomerCategoryType";
        public const string MasterMenu_NoAction = "MasterMenu_NoAction";
        public const string MasterMenu_PaymentType = "MasterMenu_PaymentType";
        public const string MasterMenu_PresonalDetailType = "MasterMenu_PresonalDetailType";
        public const string MasterMenu_RemittanceType = "MasterMenu_RemittanceType";
        /// <summary>
        /// These page URIs start at BaseNavigationPageView without a leading slash, unlike the
        /// NAVIGATE_ full paths above.
        /// </summary>
        public const string MyProfilePageUri = "BaseNavigationPageView/MapPage/AddEditNamePage";
        public const string NewOrderRegistrationPageUri = "BaseNavigationPageView/MapPage";
        public const string PaymentPageUri = "BaseNavigationPageView/MapPage/ChangePaymentPage";
        public const string PopUpButton_Retry = "No";
        public const string PopUpButton_SignOut = "Yes";
        public const string PopUpButton_Try = "Stay";
        public const string PrimaryColor = "PrimaryColor";
        public const string ProfileSettingPageUri = "BaseNavigationPageView/ChangePinPage";
        public const string RemoveAccountPageUri = "RemoveAccountPageUri";
        /// <summary>
        /// This key's text is "FirstName". Renaming the field is safe, but changing the string
        /// would miss any value already saved under it.
        /// </summary>
        public const string SecureStorageValue_UserName = "FirstName";
        public const string SwitchLanguagePageUri = "SwitchLanguagePageUri";
        public const string TermsConditionPageUri = "BaseNavigationPageView/PrivacyPolicy";
        public const string UserContext = "UserContext";
        public const string VerifyTopupPageUri = "BaseNavigationPageView/MapPage/SaverIDPage";
        /// <summary>
        /// These two texts separate a missing connection from an unavailable service.
        /// WriteSttingsPermissionRequired covers the brightness permission.
        /// </summary>
        public const string InternetNotAvailable = "No internet connection. Your QR code needs one the first time it is shown.";
        public const string ServiceNotAvailable = "The service is not available. Please try again later.";
        public const string WriteSttingsPermissionRequired = "To show your QR code at full brightness, allow NORROVIO to change system settings.";
        /// <summary>
        /// Holds the same path as API_GET_APPFAQ, and the two API constants below repeat
        /// API_GET_IMPORTANTINFO and API_GET_PARKPASSFAQ.
        /// </summary>
        public const string APP_FAQ_API = "doc/about/appfaq";
        public const string AppImportantInformation = "AppImportantInformation";
        public const string App_FAQ = "App_FAQ";
        public const string IMPORTANT_INFORMATION_API = "doc/about/importantinfo";
        /// <summary>
        /// A const can only be set from another constant, so
        /// NavigationConstants.CheckInternetConnectionMsg must itself be a const for this to
        /// compile.
        /// </summary>
        public const string INTERNET_ERROR_MESSAGE = NavigationConstants.CheckInternetConnectionMsg;
        public const string OK = "Ok";
        public const string PARK_PASS_FAQ_API = "doc/about/parkpassfaq";
        public const string ParkPassFAQ = "ParkPassFAQ";
        /// <summary>
        /// Holds the retry label, a different member from PopUpButton_Retry above.
        /// </summary>
        public const string RETRY = "Retry";
    }
}
