using System;

namespace JaldeVio.Services.Models.Shop4D
{
    /// <summary>
    /// The Repair Order model from Shop4D
    /// </summary>
    public class RepairOrderModel
    {
        /// <summary>
        /// The reference customer ID on a repair order
        /// </summary>
        public int? CustomerId { get; set; }
        /// <summary>
        /// The reference vehicle ID on a repair order
        /// </summary>
        public int? VehicleId { get; set; }
        /// <summary>
        /// The repair order number
        /// </summary>
        public int? RoNumber { get; set; }
        /// <summary>
        /// The service writer for the repair order
        /// </summary>
        public string ServiceWriter { get; set; }
        /// <summary>
        /// The repair order date
        /// </summary>
        public DateTime? RoDate { get; set; }
        /// <summary>
        /// The pay date for the repair order. This is needed so only non-invoiced repair orders are collected
        /// </summary>
        public DateTime? PayDate { get; set; }
        /// <summary>
        /// If payment is comming from insurance
        /// </summary>
        public string Source { get; set; }
        /// <summary>
        /// If there is only parts on the repair order
        /// </summary>
        public string PartsOnly { get; set; }
        /// <summary>
        /// The total amount of the parts
        /// </summary>
        public decimal? Parts { get; set; }
        /// <summary>
        /// The total amount of the labor
        /// </summary>
        public decimal? Labor { get; set; }
        /// <summary>
        /// The discount applied to the parts
        /// </summary>
        public decimal? DiscountParts { get; set; }
        /// <summary>
        /// The discount applied to the labor
        /// </summary>
        public decimal? DiscountLabor { get; set; }
        /// <summary>
        /// The external ID. Used if this model is deserialized into another model
        /// </summary>
        public string BigId { get; set; }
        /// <summary>
        /// Determines if this model has been uploaded yet or not
        /// </summary>
        public bool IsDone { get; set; }
    }
}
