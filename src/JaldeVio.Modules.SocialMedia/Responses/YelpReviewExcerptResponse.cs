/*
 * Declares the classes that Yelp review and error JSON is deserialized into.
 * YelpReviewExcerptResponse is what YelpServiceClient.GetBusinessReviews returns.
 * YelpReviewResponse carries a Pagination block and a list of Review items with nested User and
 * Comment objects, and ErrorResponse wraps an Error code and description. The null! initializers
 * only silence nullable warnings, so a property stays null whenever the JSON lacks its key.
 */
namespace JaldeVio.Modules.SocialMedia.Responses
{
public class YelpReviewExcerptResponse
{
    /// <summary>
    /// Reviews and Total are filled independently during deserialization, so nothing here
    /// guarantees that Total equals Reviews.Length.
    /// </summary>
    public YelpExcerptReview[] Reviews { get; set; } = null!;
    public int Total { get; set; }
    public string[] Possible_Languages { get; set; } = null!;
}

public class ErrorResponse
{
    /// <summary>
    /// The lower-case name is kept as it stands. It holds the nested Error with its code and
    /// description.
    /// </summary>
    public Error error { get; set; } = null!;
}

public class Error
{
    public string Code { get; set; } = null!;
    public string Description { get; set; } = null!;
}

public class Category
{
    public string Alias { get; set; } = null!;
    public string Title { get; set; } = null!;
}

public class Coordinates
{
    public double Latitude { get; set; }
    public double Longitude { get; set; }
}

public class Hour
{
    public List<Open> Open { get; set; } = null!;
    public string HoursType { get; set; } = null!;
    public bool IsOpenNow { get; set; }
}

public class Filters
{
    public string LanguageCode { get; set; } = null!;
    public string Query { get; set; } = null!;
    public string SortType { get; set; } = null!;
}

public class ReviewLanguage
{
    public string Code { get; set; } = null!;
    public int Count { get; set; }
}

public class Pagination
{
    public int ResultsPerPage { get; set; }
    public int StartResult { get; set; }
    public int TotalResults { get; set; }
}

public class User
{
    public string MarkupDisplayName { get; set; } = null!;
    public string DisplayLocation { get; set; } = null!;
    public string AltText { get; set; } = null!;
}

public class Comment
{
    public string Text { get; set; } = null!;
    public string Language { get; set; } = null!;
}

/// <summary>
/// Counts holds an integer per reaction, while UserFeedback holds a boolean per reaction, so the
/// two share member names but not types.
/// </summary>
public class Counts
{
    public int Useful { get; set; }
    public int Funny { get; set; }
    public int Cool { get; set; }
}

public class UserFeedback
{
    public bool Useful { get; set; }
    public bool Funny { get; set; }
    public bool Cool { get; set; }
}

public class Feedback
{
    public Counts Counts { get; set; } = null!;
    public UserFeedback UserFeedback { get; set; } = null!;
    /// <summary>
    /// VoterText, like every object-typed member in this file, takes whatever shape the serializer
    /// produces, because no concrete type is declared for it.
    /// </summary>
    public object VoterText { get; set; } = null!;
}

public class Owner
{
    public string Id { get; set; } = null!;
    public string AvatarSrc { get; set; } = null!;
    public string AvatarSrcSet { get; set; } = null!;
    public string DisplayName { get; set; } = null!;
    public string Role { get; set; } = null!;
}

public class BusinessOwnerReply
{
    public string Id { get; set; } = null!;
    public string Comment { get; set; } = null!;
    public Owner Owner { get; set; } = null!;
    public string LocalizedDate { get; set; } = null!;
}

public class PreviousReview
{
    public string Id { get; set; } = null!;
    public string UserId { get; set; } = null!;
    public Business Business { get; set; } = null!;
    public User User { get; set; } = null!;
    public Comment Comment { get; set; } = null!;
    public string LocalizedDate { get; set; } = null!;
    /// <summary>
    /// LocalizedDateVisited is typed object, unlike the string LocalizedDate, so code reading it
    /// must inspect its runtime type.
    /// </summary>
    public object LocalizedDateVisited { get; set; } = null!;
    /// <summary>
    /// Rating is an int here, whereas YelpModel.Rating is a nullable string, so copying one into
    /// the other needs a conversion.
    /// </summary>
    public int Rating { get; set; }
    public List<object> Photos { get; set; } = null!;
    public List<object> LightboxMediaItems { get; set; } = null!;
    public string PhotosUrl { get; set; } = null!;
    public int TotalPhotos { get; set; }
    public Feedback Feedback { get; set; } = null!;
    public bool IsUpdated { get; set; }
    public List<BusinessOwnerReply> BusinessOwnerReplies { get; set; } = null!;
    public object AppreciatedBy { get; set; } = null!;
    /// <summary>
    /// PreviousReviews is typed object even though a PreviousReview class exists, so nested history
    /// is not bound to that class.
    /// </summary>
    public object PreviousReviews { get; set; } = null!;
    public object Tags { get; set; } = null!;
}

/// <summary>
/// Review carries only a subset of PreviousReview's members: user, comment, the two dates and
/// rating.
/// </summary>
public class Review
{
    public User User { get; set; } = null!;
    public Comment Comment { get; set; } = null!;
    public string LocalizedDate { get; set; } = null!;
    public object LocalizedDateVisited { get; set; } = null!;
    public int Rating { get; set; }
}

public class YelpReviewResponse
{
    public Pagination Pagination { get; set; } = null!;
    public List<Review> Reviews { get; set; } = null!;
}
}
