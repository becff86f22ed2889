/*
 * VinModel is the row the VIN decoder job reads in. VinInsertModel is what it writes back, with
 * Year 0, empty names and Success false when decoding fails.
 */
namespace JaldeVio.Modules.SocialMedia.Models;

public class VinInsertModel
{
    public int Year { get; set; }
    public string AMake { get; set; }
    public string AModel { get; set; }
    public string ASubModel { get; set; }
    public string Vin8 { get; set; }
    public string Vin10 { get; set; }
    public bool Success { get; set; }
}

public class VinModel
{
    public string Vin { get; set; }
    public string Vin8 { get; set; }
    public string Vin10 { get; set; }
}
