namespace JaldeVio.Services.Models.ShopBoss
{
    /// <summary>
    /// The Vehicle model based on Shop4D
    /// </summary>
    public class VehicleModel
    {
        /// <summary>
        /// The vehicle ID from Shop4D
        /// </summary>
        public string VehID { get; set; }
        /// <summary>
        /// The reference customer ID on the vehicle
        /// </summary>
        public string CustomerID { get; set; }
        /// <summary>
        /// The vehicle year
        /// </summary>
        public string VehYear { get; set; }
        /// <summary>
        /// The manufacturer
        /// </summary>
        public string VehMake { get; set; }
        /// <summary>
        /// The vehicle model
        /// </summary>
        public string VehModel { get; set; }
        /// <summary>
        /// The license number
        /// </summary>
        public string VehLicense { get; set; }
        /// <summary>
        /// The state the license plate is registered to
        /// </summary>
        public string VehState { get; set; }
        /// <summary>
        /// The VIN number
        /// </summary>
        public string Vin { get; set; }
        /// <summary>
        /// The vehicle engine
        /// </summary>
        public string VehEngine { get; set; }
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
