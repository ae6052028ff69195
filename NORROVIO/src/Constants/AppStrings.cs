// generated-constants
namespace NORROVIO.Utilities
{
    /// <summary>
    /// Routes, command parameters, keys and texts of the parking details page.
    /// </summary>
    public static class AppStrings
    {
        /// <summary>
        /// Values here are of several kinds: display sentences, image file names ending in .png,
        /// tokens equal to their names, and routes copied from AppConstants.
        /// </summary>
        public const string ActiveSessionAlertId = "Already parked";
        public const string ActiveType = "Active";
        /// <summary>
        /// Route constants reference AppConstants, so several names share one route: MainPage and
        /// NBParkingDetailsPage both give NAVIGATE_HOMEPAGE, ParkingDetailsPage and
        /// ParkingDetalsPage give NAVIGATE_PARKINGDETAILPAGE, and TariffPage and
        /// RateDurationPopUpPage give NAVIGATE_DURATIONPRICEPAGE.
        /// </summary>
        public const string AddNewCardPage = AppConstants.NAVIGATE_CHANGEPAYMENTPAGE;
        public const string AppName = "NORROVIO";
        public const string Are_you_sure_you_want_to_cancel_the_parking_session = "Your parking is paid. Register now to keep your vehicle, card and parking history for next time.";
        public const string AttentionText = "attention.png";
        public const string Card_Decline_Error_Message = "Your card was declined. Please check your card details or use another card.";
        public const string Choose_tariff_duration_before_paying = "Please choose a tariff duration before paying.";
        public const string Enter_Email = "Please enter your email address.";
        /// <summary>
        /// These match what bool.ToString() returns, False and True with a capital first letter, so
        /// a bool carried as text compares equal to them.
        /// </summary>
        public const string False = "False";
        public const string GOT_IT = "Got it";
        public const string GO_BACK = "GO_BACK";
        public const string GuestRegisterAlertId = "Register";
        public const string Guest_Register_Title = "attention.png";
        public const string How_Are_My_Prices_Calculated = "info.png";
        public const string ISSUE = "issue.png";
        public const string Invalid_Email = "Please enter a valid email address.";
        /// <summary>
        /// IsEnabledVehicle, IsPaidParking, NavigatedFrom and TransctionType equal their own names,
        /// so any exact comparison must use that same spelling.
        /// </summary>
        public const string IsEnabledVehicle = "IsEnabledVehicle";
        public const string IsPaidParking = "IsPaidParking";
        public const string MainPage = AppConstants.NAVIGATE_HOMEPAGE;
        public const string My_Prices_Are_Calculated = "Your price is worked out from the car park's tariff for the duration you choose, less any saver applied.";
        public const string NBParkingDetailsPage = AppConstants.NAVIGATE_HOMEPAGE;
        public const string NBTermsOfUsePage = NavigationKeys.RegisterNavigationPath;
        public const string NavigatedFrom = "NavigatedFrom";
        public const string NoTariffAlertId = "No tariff";
        public const string OKText = "OK";
        public const string PARKING_CANCEL_COMMND = "PARKING_CANCEL_COMMND";
        public const string Parking = "Parking";
        public const string ParkingDetailsPage = AppConstants.NAVIGATE_PARKINGDETAILPAGE;
        public const string ParkingDetalsPage = AppConstants.NAVIGATE_PARKINGDETAILPAGE;
        /// <summary>
        /// The 15 minutes is fixed in the text; nothing here computes it.
        /// </summary>
        public const string ParkingExpiringContent = "Your parking session expires in 15 minutes.";
        public const string ParkingExpiringTitle = "Parking expiring";
        /// <summary>
        /// A .json file name, unlike the .png image names around it.
        /// </summary>
        public const string PaymentProgressAnimation = "payment_progress_animation.json";
        public const string Payment_Failed_Please_Try_Again = "Payment failed. Please try again.";
        public const string Payment_In_Progress = "Payment in progress";
        public const string Please_Add_Card = "Please add a payment card.";
        public const string Please_Enter_Vehicle_Number = "Please enter your vehicle registration number.";
        public const string PrimaryColor = "PrimaryColor";
        public const string ProgressAlertId = "";
        public const string RATE_UPDATE_COMMND = "RATE_UPDATE_COMMND";
        public const string REGISTER = "Register";
        public const string RateDurationPopUpPage = AppConstants.NAVIGATE_DURATIONPRICEPAGE;
        /// <summary>
        /// Request statuses are upper-case words; DECLINE and DECLINED are separate values, so a
        /// case-sensitive match on one does not match the other.
        /// </summary>
        public const string RequestStatusDECLINE = "DECLINE";
        public const string RequestStatusDECLINED = "DECLINED";
        public const string RequestStatusFAILED = "FAILED";
        public const string RequestStatusSUCCEEDED = "SUCCEEDED";
        public const string RequestStatusUNAUTHENTICATED = "UNAUTHENTICATED";
        /// <summary>
        /// Rt_ values equal their names except Rt_Close, Rt_Privacy_Policy_Got_It and
        /// Rt_Privacy_Policy_Ok, which come from Resource; a const can only be set from another
        /// constant, so those Resource members must be const strings too.
        /// </summary>
        public const string Rt_Add_Card = "Rt_Add_Card";
        public const string Rt_Add_New_Card_Add_New_Card_Button = "Rt_Add_New_Card_Add_New_Card_Button";
        public const string Rt_Back = "Rt_Back";
        public const string Rt_CMD = "Rt_CMD";
        public const string Rt_Cancel = "Rt_Cancel";
        public const string Rt_Change_Card = "Rt_Change_Card";
        public const string Rt_Close = Resource.Close;
        public const string Rt_Confirm_Payment = "Rt_Confirm_Payment";
        public const string Rt_Decline = "Rt_Decline";
        public const string Rt_Dismiss = "Rt_Dismiss";
        public const string Rt_Duration = "Rt_Duration";
        public const string Rt_Edit_Tariff = "Rt_Edit_Tariff";
        public const string Rt_Favorite = "Rt_Favorite";
        public const string Rt_Guest_Terms = "Rt_Guest_Terms";
        public const string Rt_Info_Ok = "Rt_Info_Ok";
        public const string Rt_Login = "Rt_Login";
        public const string Rt_Main_Page = "Rt_Main_Page";
        public const string Rt_Prices_Info = "Rt_Prices_Info";
        public const string Rt_Privacy_Policy = "Rt_Privacy_Policy";
        public const string Rt_Privacy_Policy_Got_It = Resource.GotIt;
        public const string Rt_Privacy_Policy_Ok = Resource.Ok;
        public const string Rt_Swipe_To_Pay = "Rt_Swipe_To_Pay";
        public const string Rt_Tariff = "Rt_Tariff";
        public const string Rt_Terms = "Rt_Terms";
        public const string Rt_Vehicle = "Rt_Vehicle";
        public const string Rt_vcm = "Rt_vcm";
        /// <summary>
        /// Same value as ActiveType, so the two cannot be told apart by value.
        /// </summary>
        public const string SessionIn = "Active";
        public const string Session_Expired_Please_Try_Again_Later = "Your session has expired. Please try again later.";
        public const string Something_Went_Wrong_Please_Try_Again = "Something went wrong. Please try again.";
        /// <summary>
        /// A time-zone id in the IANA database form, a region and a city, not a Windows zone name.
        /// </summary>
        public const string SouthAfricaZoneId = "Africa/Johannesburg";
        public const string TariffPage = AppConstants.NAVIGATE_DURATIONPRICEPAGE;
        public const string Tariff_Not_Available_For_Selected_Time = "No tariff is available for the selected time.";
        public const string TransctionType = "TransctionType";
        public const string True = "True";
        public const string VALIDATE_LOGIN = "Not now";
        public const string VehiclePage = AppConstants.NAVIGATE_CHANGEVEHICLEPAGE;
        public const string Vehicle_Already_Parked_At_Car_Park = "Your vehicle is already parked at this car park.";
        /// <summary>
        /// ISO 4217 currency code of the South African rand.
        /// </summary>
        public const string ZAR = "ZAR";
        /// <summary>
        /// Custom .NET date formats: dd is the two-digit day, MMMM the full month name, MMM its
        /// abbreviated name and yyyy the four-digit year, so day 5 of March starts as 05 March with
        /// the first and 05 Mar with the second; month names follow the culture used.
        /// </summary>
        public const string ddMMMMyyyy = "dd MMMM yyyy";
        public const string ddMMMyyyy = "dd MMM yyyy";
        /// <summary>
        /// hh is the 12-hour clock with a leading zero and tt the AM or PM designator, so 14:05
        /// formats as 02:05 PM in an English culture.
        /// </summary>
        public const string hhmmtt = "hh:mm tt";
    }
}
