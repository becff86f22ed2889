/*
 * Vehicle data as returned by the VIN decoder. Every field is a string except Engine, which is
 * typed object.
 */
namespace JaldeVio.Modules.SocialMedia.Responses
{
    public class VehicleResponse
    {
        public string Text { get; set; }
        public string VehicleType { get; set; }
        /// <summary>
        /// Year stays a string, so the decoder job checks that it is non-empty before calling
        /// int.Parse.
        /// </summary>
        public string Year { get; set; }
        public string Make { get; set; }
        public string Model { get; set; }
        public object Engine { get; set; }
        public string Trim { get; set; }
        public string Color { get; set; }
        public string TagNumber { get; set; }
        public string TagState { get; set; }
        public string Vin { get; set; }
        public string Odometer { get; set; }
    }
}
