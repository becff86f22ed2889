namespace JaldeVio.Services.Models.ShopBoss
{
    /// <summary>
    /// The Repair Order model based on Shop4D
    /// </summary>
    public class RepairOrderModel
    {
        /// <summary>
        /// The repair order ID from Shop4D
        /// </summary>
        public string ROID { get; set; }
        /// <summary>
        /// The customer ID on the repair order
        /// </summary>
        public string CustomerID { get; set; }
        /// <summary>
        /// The vehicle ID on the repair order
        /// </summary>
        public string VehID { get; set; }
        /// <summary>
        /// The total amount of the repair order
        /// </summary>
        public string TotalRO { get; set; }
        /// <summary>
        /// Kept as a raw string, like the other values, without parsing.
        /// </summary>
        public string VehicleMiles { get; set; }
        public string MilesOut { get; set; }
        /// <summary>
        /// The RO date
        /// </summary>
        public string DateIn { get; set; }
        /// <summary>
        /// Kept separate from DateIn as a raw string.
        /// </summary>
        public string TimeIn { get; set; }
        /// <summary>
        /// The external ID. Used if this model is deserialized into another model
        /// </summary>
        public string BigID { get; set; }
        /// <summary>
        /// Determines if this model has been uploaded yet or not
        /// </summary>
        public bool IsDone { get; set; }
    }
}
