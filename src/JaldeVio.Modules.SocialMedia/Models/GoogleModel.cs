/*
 * Holds one Google review row and defines its own equality over Name, RequestURL, Rating, Comments
 * and AccountId, using exact ordinal string comparison.
 */
namespace JaldeVio.Modules.SocialMedia.Models
{
public class GoogleModel : ISocialMediaItem
{
    public int ID { get; set; }
    public string RequestURL { get; set; }
    public string Name { get; set; }
    public string Date { get; set; }
    public string? Rating { get; set; }
    public string Comments { get; set; }

    public int AccountId { get; set; }

    public string InsertedDate { get; set; }

    public bool IsDone { get; set; } = false;

    public override bool Equals(object item)
    {
        if (this == null && item == null) return true;
        if (this == null || item == null) return false;

        var result = item as GoogleModel;

        if (result == null) return false;

        // Date, ID, InsertedDate and IsDone take no part, so the same review read at different
        // times still compares equal.
        return string.Equals(this.Name, result.Name)
        && string.Equals(this.RequestURL, result.RequestURL)
        && string.Equals(this.Rating, result.Rating)
        && string.Equals(this.Comments, result.Comments)
        && this.AccountId == result.AccountId;
    }

    public override int GetHashCode()
    {
        // AccountId is compared but not hashed. Equal items still hash alike because the hashed
        // fields are a subset of the compared ones.
        return Tuple.Create(
            this.Name,
            this.RequestURL,
            this.Rating,
            this.Comments).GetHashCode();
    }
}
}
