/*
 * A customer's promotion or saver: type, value, validity and entitlement dates, status, and the
 * car parks it covers, each summarised by a CarParkSummary.
 */
using System;
using System.Collections.Generic;

namespace NORROVIO.Models
{
    public class CustomerPromotion
    {
        public string Id { get; set; }
        public PromotionType PromotionType { get; set; }
        public decimal PromotionValue { get; set; }
        public PromotionValueType PromotionValueType { get; set; }
        public DateTime EffectiveFrom { get; set; }
        public DateTime EffectiveTo { get; set; }
        public DateTime SaverCalculatedCustomerEntitlementStartDate { get; set; }
        public DateTime SaverCalculatedCustomerEntitlementEndDate { get; set; }

        public string PromotionName { get; set; }
        public string VoucherCode { get; set; }
        public DateTime AddedDate { get; set; }

        /// <summary>
        /// This is the only nullable date here; the others fall back to DateTime.MinValue when
        /// absent.
        /// </summary>
        public DateTime? RemovedDate { get; set; }

        public int PromotionStatus { get; set; }
        /// <summary>
        /// These four fields are strings rather than bool or number, so compare the text itself.
        /// </summary>
        public string DiscountAmounts { get; set; }
        public string IsDefaultSaver { get; set; }
        public string CanBeDeleted { get; set; }
        public string DeletionState { get; set; }
        public string PromotionValueTypeName { get; set; }

        public string SaverReferenceId { get; set; }

        public string SaverCarParkType { get; set; }

        public List<CarParkSummary> CarParkSummary { get; set; }
    }


    public class CarParkSummary
    {
        public string CarParkCode { get; set; }

        public string EquipmentType { get; set; }

        public string CarParkTitle { get; set; }

        /// <summary>
        /// CanExtend is text here, unlike the bool on BaseSessionModel.
        /// </summary>
        public string CanExtend { get; set; }

        public string MobilePaymentServiceId { get; set; }
    }
}
