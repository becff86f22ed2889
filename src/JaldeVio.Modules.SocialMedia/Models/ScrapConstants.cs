/*
 * String keys identifying review and social sites, one per constant.
 */
namespace JaldeVio.Modules.SocialMedia.Models;

public class ScrapConstants
{
    /// <summary>
    /// The values mix casing and suffixes: some end in Review or URL, others are bare lowercase
    /// names. Compare against these constants, never against strings built from the constant names.
    /// </summary>
    public const string CitySearch = "CitySearchReview";
    public const string Yelp = "yelp";
    public const string FacebookReview = "facebookReview";
    public const string GooglePlus = "googleplus";
    public const string SureCritic = "SureCriticReviewsURL";
    public const string MerchantCircle = "MerchantCircleReview";
    public const string Google = "GoogleReview";
    public const string GoogleMobile = "GoogleMobileReview";
    public const string BetterBusinessBureau = "BetterBusinessBureauReview";
    public const string Facebook = "facebook";
    public const string Pinterest = "pinterest";
    public const string NAPACSIURL = "NAPACSIURL";
    public const string Carwise = "CarWiseReviewsURL";
    public const string CarFax = "CarFaxReviewsURL";
    public const string JudysBook = "JudysBookReview";
    public const string Twitter = "twitter";
    public const string Dexknows = "DexknowsReview";
    public const string InsiderPages = "InsiderPagesReview";
}
