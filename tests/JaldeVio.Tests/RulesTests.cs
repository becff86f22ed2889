/*
 * Unit tests of the review models' Equals and GetHashCode, the equality comparers, the Chunks
 * extension and IsRecentItem. No database or fixture is needed. The three factories fill in a full
 * valid model, and each parameter changes one field, so each assertion isolates one rule.
 */
using JaldeVio.Modules.SocialMedia.Extensions;
using JaldeVio.Modules.SocialMedia.Models;
using JaldeVio.Modules.SocialMedia.Responses;
using JaldeVio.Services.Models.ShopBoss;
using Xunit;

namespace JaldeVio.Tests;

public class RulesTests
{
    private static YelpModel Yelp(string name = "Joe", string comments = "Great") => new()
    {
        Name = name, City = "Austin", State = "TX", Date = "1/2/2024", Rating = "5", Comments = comments,
        RequestURL = "http://x/biz/a", AccountId = 7
    };

    private static SureCriticModel SureCritic(string comments = "Great") => new()
    {
        Name = "Joe", City = "Austin", State = "TX", Date = "1/2/2024", Rating = "5", Comments = comments,
        RequestURL = "http://x/shop", AccountId = 7
    };

    private static GoogleModel Google(string date = "a week ago", string rating = "5") => new()
    {
        Name = "Ann", Date = date, Rating = rating, Comments = "Fine", RequestURL = "http://x/g", AccountId = 3
    };

    [Fact]
    public void ModelsEquals_FollowEachSitesRule()
    {
        // Yelp: trimmed fields, Comments left out.
        Assert.Equal(Yelp(), Yelp(name: " Joe "));
        // The hash must also ignore the padding, or equal items would land in different hash
        // buckets.
        Assert.Equal(Yelp().GetHashCode(), Yelp(name: " Joe ").GetHashCode());
        Assert.Equal(Yelp(), Yelp(comments: "Other"));
        Assert.NotEqual(Yelp(), Yelp(name: "Jim"));
        Assert.False(Yelp().Equals(null));

        // SureCritic: Comments count, and a plain YelpModel is never equal.
        Assert.Equal(SureCritic(), SureCritic());
        Assert.NotEqual(SureCritic(), SureCritic(comments: "Other"));
        var yelp = Yelp();
        yelp.RequestURL = "http://x/shop";
        // RequestURL is set to match, and the result is still false, so the model type itself
        // takes part in SureCritic equality.
        Assert.False(SureCritic().Equals(yelp));

        // Google: Date left out, Rating counts; equal items hash alike.
        Assert.Equal(Google(), Google(date: "a month ago"));
        Assert.Equal(Google().GetHashCode(), Google(date: "a month ago").GetHashCode());
        Assert.NotEqual(Google(), Google(rating: "4"));
    }

    [Fact]
    public void Comparers_UseTheirOwnFields()
    {
        // The second model has no RequestURL and a different Rating, yet it matches. The Yelp
        // comparer ignores both fields but, unlike YelpModel.Equals, counts Comments.
        Assert.True(EqualityComparer.Yelp.Equals(Yelp(), new YelpModel
        {
            Name = "Joe", City = "Austin", State = "TX", Date = "1/2/2024", Comments = "Great", AccountId = 7, Rating = "1"
        }));
        Assert.False(EqualityComparer.Yelp.Equals(Yelp(), Yelp(comments: "Other")));
        // Unlike GoogleModel.Equals, the Google comparer counts Date.
        Assert.False(EqualityComparer.Google.Equals(Google(), Google(date: "a month ago")));
        Assert.True(EqualityComparer.Google.Equals(null, null));
        // Two nulls are equal, but null against a model is not.
        Assert.False(EqualityComparer.SureCritic.Equals(SureCritic(), null));

        var customers = new CustomerEqualityComparer();
        // IDs compare without regard to case, and the hash follows suit, so "c1" and "C1" match.
        Assert.True(customers.Equals(new CustomerModel { CustomerID = "c1" }, new CustomerModel { CustomerID = "C1" }));
        Assert.Equal(customers.GetHashCode(new CustomerModel { CustomerID = "c1" }), customers.GetHashCode(new CustomerModel { CustomerID = "C1" }));
        Assert.False(new RepairOrderEqualityComparer().Equals(new RepairOrderModel { ROID = "ro1" }, new RepairOrderModel { ROID = "ro2" }));
        Assert.True(new VehicleEqualityComparer().Equals(new VehicleModel { VehID = "v1" }, new VehicleModel { VehID = "V1" }));
        Assert.True(new ShopDetailComparer().Equals(new ShopDetailResponse { ShopID = "ab1" }, new ShopDetailResponse { ShopID = "AB1" }));
    }

    [Fact]
    public void Chunks_SplitsInOrderAndYieldsNothingForBadInput()
    {
        var chunks = Enumerable.Range(1, 5).Chunks(2).Select(x => x.ToArray()).ToList();
        // Five items in chunks of two give [1,2], [3,4], then the remainder [5].
        Assert.Equal(new[] { new[] { 1, 2 }, new[] { 3, 4 }, new[] { 5 } }, chunks);
        Assert.Empty(Enumerable.Range(1, 5).Chunks(0));
        // A size of 0 or a null source gives an empty sequence, not an exception.
        Assert.Empty(((IEnumerable<int>)null).Chunks(2));
    }

    [Fact]
    public void IsRecentItem_ComparesTheItemsDateWithLastUpdated()
    {
        var item = Yelp();
        item.Date = "2024-03-10";
        Assert.True(item.IsRecentItem(new DateTime(2024, 3, 9)));
        // The item must be strictly later than lastUpdated. The same day does not count.
        Assert.False(item.IsRecentItem(new DateTime(2024, 3, 10)));
        // With no lastUpdated, any item whose date parses is recent.
        Assert.True(item.IsRecentItem(null));
        item.Date = "not a date";
        // An unparseable date is never recent, even with no lastUpdated.
        Assert.False(item.IsRecentItem(null));
    }
}
