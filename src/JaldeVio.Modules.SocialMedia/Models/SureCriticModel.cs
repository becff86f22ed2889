/*
 * Reuses every YelpModel field for SureCritic reviews but replaces Yelp's trimming equality with
 * an exact one. All seven compared strings and AccountId must match, so surrounding whitespace
 * alone makes two reviews differ.
 */
namespace JaldeVio.Modules.SocialMedia.Models
{
public class SureCriticModel : YelpModel
{
    public override bool Equals(object item)
    {
        if (this == null && item == null) return true;
        if (this == null || item == null) return false;

        // Only another SureCriticModel can match here. A plain YelpModel makes the cast yield
        // null, so the result is false.
        var result = item as SureCriticModel;

        if (result == null) return false;

        return string.Equals(this.Name, result.Name)
        && string.Equals(this.RequestURL, result.RequestURL)
        && string.Equals(this.City, result.City)
        && string.Equals(this.State, result.State)
        && string.Equals(this.Date, result.Date)
        && string.Equals(this.Rating, result.Rating)
        && string.Equals(this.Comments, result.Comments)
        && this.AccountId == result.AccountId;
    }

    public override int GetHashCode()
    {
        return Tuple.Create(
            this.Name,
            this.City,
            this.State,
            this.Date,
            this.RequestURL,
            this.Rating,
            this.Comments).GetHashCode();
    }
}
}
