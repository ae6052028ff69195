/*
 * Customer account, payment and vehicle models. MppAccountInfo, CustomerModel and Result repeat
 * largely the same profile fields, and each derives DOB by parsing DateOfBirth on every read.
 * Cards and PayPal reach an account through CustomerPaymentDetail and then PaymentDetail.
 * MPPCustomerModel ties one customer's promotions, vehicles and session flags to an embedded
 * MppAccountInfo, and YourDetailResponse wraps a Result.
 */
using System;
using System.Collections.Generic;

namespace NORROVIO.Models
{
    /// <summary>
    /// Account profile embedded in MPPCustomerModel, with typed AddressModel addresses and a
    /// payment-detail chain.
    /// </summary>
    public class MppAccountInfo
    {
        public bool IsCardsExpired { get; set; }

        /// <summary>
        /// Cards sit two hops down, at PaymentDetails.PaymentDetails.Cards, because
        /// CustomerPaymentDetail itself wraps a PaymentDetail.
        /// </summary>
        public CustomerPaymentDetail PaymentDetails { get; set; }

        public int AccountId { get; set; }

        public string AccountReference { get; set; }

        public string Status { get; set; }

        public bool Verified { get; set; }

        public string Email { get; set; }

        public string ClientUserId { get; set; }

        public string Salutation { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string MobileNumber { get; set; }

        public string DateOfBirth { get; set; }

        public string Gender { get; set; }

        public List<AddressModel> Addresses { get; set; }

        public Dictionary<string, object> CustomParameters { get; set; }

        public string SessionToken { get; set; }

        public DateTime DOB
        {
            get
            {
                // DateTime.Parse uses the current culture. It throws ArgumentNullException on a
                // null DateOfBirth and FormatException on unreadable text, so read DOB only once
                // DateOfBirth is set.
                return DateTime.Parse(DateOfBirth);
            }
        }

        public bool MarketingAllowed { get; set; }
    }

    public class CustomerPaymentDetail
    {
        public PaymentDetail PaymentDetails { get; set; }
    }

    public class PaymentDetail
    {
        public Cards[] Cards { get; set; }

        public Paypal PayPal { get; set; }
    }
    public class Paypal
    {
        public string PaymentDetailId { get; set; }

    }

    /// <summary>
    /// Stored card with its billing address fields, all kept as strings, including ExpiryDate.
    /// </summary>
    public class Cards
    {
        public string AssociatedName { get; set; }

        public string BillingHouseName { get; set; }

        public string BillingHouseFlatNumber { get; set; }

        public string BillingStreet { get; set; }

        public string BillingDistrict { get; set; }

        public string BillingTownCity { get; set; }

        public string BillingCounty { get; set; }

        public string BillingPostcode { get; set; }

        public string BillingCountry { get; set; }

        public string CardNumber { get; set; }

        public string CardType { get; set; }

        public string ExpiryDate { get; set; }

        public bool IsDefault { get; set; }

        public string IssueCode { get; set; }

        public string PaymentDetailId { get; set; }


        public string FormatedCard
        {
            get
            {
                // Takes the last four characters, so "************1234" gives "1234". CardNumber
                // must be non-null and at least four characters long, or Substring throws.
                return CardNumber.Substring(CardNumber.Length - 4);
            }
        }
    }

    /// <summary>
    /// Profile shaped like MppAccountInfo, but with untyped Addresses and a StartDateTime stamp.
    /// </summary>
    public class CustomerModel
    {
        /// <summary>
        /// Set to local DateTime.Now when the object is constructed; Newtonsoft overwrites it only
        /// if the JSON supplies a value.
        /// </summary>
        public DateTime StartDateTime { get; set; } = DateTime.Now;

        public bool IsCardsExpired { get; set; }

        public CustomerPaymentDetail PaymentDetails { get; set; }

        public int AccountId { get; set; }

        public string AccountReference { get; set; }

        public string Status { get; set; }

        public bool Verified { get; set; }

        public string Email { get; set; }

        public string ClientUserId { get; set; }

        public string Salutation { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string MobileNumber { get; set; }

        public string DateOfBirth { get; set; }

        public string Gender { get; set; }

        /// <summary>
        /// This is List&lt;object&gt;, unlike the AddressModel lists elsewhere, so entries come
        /// back from Newtonsoft as JObject.
        /// </summary>
        public List<object> Addresses { get; set; }

        public Dictionary<string, object> CustomParameters { get; set; }

        public string SessionToken { get; set; }

        public DateTime DOB
        {
            get
            {
                // Same parsing rule and exceptions as MppAccountInfo.DOB.
                return DateTime.Parse(DateOfBirth);
            }
        }

        public bool MarketingAllowed { get; set; }
    }

    /// <summary>
    /// Joins one customer's promotions, vehicles, session window and flags with the embedded
    /// MppAccountInfo account data.
    /// </summary>
    public class MPPCustomerModel
    {
        public string CompanyId { get; set; }
        public string CompanyCustomerId { get; set; }
        public string CustomerId { get; set; }
        public string RecognitionCarrierId { get; set; }
        public string RecognitionCarrierType { get; set; }
        public List<CustomerPromotion> Promotions { get; set; }
        public List<CustomerVehicle> Vehicles { get; set; }
        /// <summary>
        /// Non-nullable, so a missing value reads as DateTime.MinValue rather than null.
        /// </summary>
        public DateTime StartDateTime { get; set; }
        public DateTime EndDateTime { get; set; }
        public string State { get; set; }
        public bool IsPDSessionAvailable { get; set; }
        public bool IsBarrierSessionActive { get; set; }
        public string AccountNumber { get; set; }

        public MppAccountInfo MppAccountInfo { get; set; }
    }

    /// <summary>
    /// Profile variant that also carries CustomerVehicles and types SessionToken as object.
    /// </summary>
    public class Result
    {
        public int AccountId { get; set; }

        public string AccountReference { get; set; }

        public string Status { get; set; }

        public bool Verified { get; set; }

        public string Email { get; set; }

        public string ClientUserId { get; set; }

        public string Salutation { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string MobileNumber { get; set; }

        public string DateOfBirth { get; set; }

        public string Gender { get; set; }

        public DateTime DOB
        {
            get
            {
                // Parses on each read and throws on a null or malformed DateOfBirth, as the other
                // DOB properties do.
                return DateTime.Parse(DateOfBirth);
            }
        }
        public List<AddressModel> Addresses { get; set; }

        public List<CustomerVehicle> CustomerVehicles { get; set; }

        public Dictionary<string, object> CustomParameters { get; set; }

        public object SessionToken { get; set; }


        public bool MarketingAllowed { get; set; }
    }

    /// <summary>
    /// Members match the public property names of System.Threading.Tasks.Task&lt;T&gt;, with the
    /// customer details held under Result.
    /// </summary>
    public class YourDetailResponse
    {
        public Result Result { get; set; }

        public int Id { get; set; }

        public object Exception { get; set; }

        public string Status { get; set; }

        public bool IsCanceled { get; set; }

        public bool IsCompleted { get; set; }

        public int CreationOptions { get; set; }

        public object AsyncState { get; set; }

        public bool IsFaulted { get; set; }
    }
    /// <summary>
    /// Postal address whose camelCase property names match the JSON keys without attributes.
    /// </summary>
    public class AddressModel
    {
        public bool sendNotification { get; set; }

        public string addressType { get; set; }

        public string houseName { get; set; }

        public string houseNumber { get; set; }

        public string street { get; set; }

        public string townCity { get; set; }

        public string district { get; set; }

        public string state { get; set; }

        public string county { get; set; }

        public string postCode { get; set; }

        public string country { get; set; }
        public bool isDefault { get; set; }
    }
}
