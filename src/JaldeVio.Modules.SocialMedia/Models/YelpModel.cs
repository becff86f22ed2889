/*
 * Holds one Yelp review row and defines equality that ignores leading and trailing whitespace, so
 * text fetched again with extra spaces still matches.
 */
namespace JaldeVio.Modules.SocialMedia.Models
{
public class YelpModel : ISocialMediaItem
{
    public int ID { get; set; }
    public string RequestURL { get; set; }
    public string Name { get; set; }
    public string City { get; set; }
    public string State { get; set; }
    public string Date { get; set; }
    public string Comments { get; set; }
    public string? Rating { get; set; }
    public int AccountId { get; set; }
    public string InsertedDate { get; set; }
    public bool IsDone { get; set; } = false;

    public override bool Equals(object item)
    {
        if (this == null && item == null) return true;
        if (this == null || item == null) return false;

        var result = item as YelpModel;

        if (result == null) return false;

        // Each field is trimmed null-safely, so two nulls match while a null and a non-null value
        // do not. For example, " Ann" against "Ann" passes, but "ann" against "Ann" fails because
        // the comparison stays ordinal.
        if (!string.Equals(this.Name?.Trim(), result.Name?.Trim())) return false;

        if (!string.Equals(this.RequestURL?.Trim(), result.RequestURL?.Trim())) return false;

        if (!string.Equals(this.City?.Trim(), result.City?.Trim())) return false;

        if (!string.Equals(this.State?.Trim(), result.State?.Trim())) return false;

        if (!string.Equals(this.Date?.Trim(), result.Date?.Trim())) return false;

        if (!string.Equals(this.Rating?.Trim(), result.Rating?.Trim())) return false;

        // Comments, ID, InsertedDate and IsDone take no part, so two items whose review text alone
        // differs still count as equal.
        return this.AccountId == result.AccountId;

    }

    /// <summary>
    /// Hashes the fields trimmed, as Equals compares them, and without AccountId.
    /// </summary>
    public override int GetHashCode()
    {
        return Tuple.Create(
            this.Name?.Trim(),
            this.City?.Trim(),
            this.State?.Trim(),
            this.Date?.Trim(),
            this.RequestURL?.Trim(),
            this.Rating?.Trim()).GetHashCode();
    }
}
}
