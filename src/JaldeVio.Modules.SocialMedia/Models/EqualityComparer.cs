/*
 * Supplies value-based comparers for the three review models, which can be passed to hash-based
 * collections or LINQ set operations. Each comparer treats two nulls as equal and one null as
 * unequal, then compares chosen string fields with ordinal, case-sensitive string.Equals plus
 * AccountId. It hashes exactly those fields through a Tuple, so items it calls equal always get
 * the same hash.
 */
using System.Diagnostics.CodeAnalysis;

namespace JaldeVio.Modules.SocialMedia.Models
{
public class EqualityComparer
{
    /// <summary>
    /// The shared instances sit in public, writable static fields, so an assignment by any caller
    /// replaces them for every other caller.
    /// </summary>
    public static IEqualityComparer<YelpModel> Yelp = new YelpEqualityComparer();
    /// <summary>
    /// This one is typed as the concrete class, unlike its neighbours, but it still implements
    /// IEqualityComparer&lt;GoogleModel&gt;.
    /// </summary>
    public static GoogleEqualityComparer Google = new GoogleEqualityComparer();
    public static IEqualityComparer<SureCriticModel> SureCritic = new SureCriticEqualityComparer();
}

public class YelpEqualityComparer : IEqualityComparer<YelpModel>
{
    public bool Equals(YelpModel? x, YelpModel? y)
    {
        if (x == null && y == null) return true;
        if (x == null || y == null) return false;

        // Values are compared untrimmed, so "Ann" and "Ann " differ here even though
        // YelpModel.Equals matches them. Rating and RequestURL are not part of this key.
        return string.Equals(x.Name, y.Name)
        && string.Equals(x.City, y.City)
        && string.Equals(x.Date, y.Date)
        && string.Equals(x.State, y.State)
        && string.Equals(x.Comments, y.Comments)
        && x.AccountId == y.AccountId;
    }

    public int GetHashCode([DisallowNull] YelpModel item)
    {
        return Tuple.Create(item.Name,
            item.City,
            item.Date,
            item.State,
            item.Comments,
            item.AccountId).GetHashCode();
    }
}

public class SureCriticEqualityComparer : IEqualityComparer<SureCriticModel>
{
    public bool Equals(SureCriticModel? x, SureCriticModel? y)
    {
        if (x == null && y == null) return true;
        if (x == null || y == null) return false;

        return string.Equals(x.Name, y.Name)
        && string.Equals(x.City, y.City)
        && string.Equals(x.Date, y.Date)
        && string.Equals(x.State, y.State)
        && string.Equals(x.Comments, y.Comments)
        && x.AccountId == y.AccountId;
    }

    public int GetHashCode([DisallowNull] SureCriticModel item)
    {
        return Tuple.Create(item.Name,
            item.City,
            item.Date,
            item.State,
            item.Comments,
            item.AccountId).GetHashCode();
    }
}

public class GoogleEqualityComparer : IEqualityComparer<GoogleModel>
{
    public bool Equals(GoogleModel? x, GoogleModel? y)
    {
        if (x == null && y == null) return true;
        if (x == null || y == null) return false;

        // City and State are left out because GoogleModel has neither. Date is compared here,
        // although GoogleModel.Equals ignores it.
        return string.Equals(x.Name, y.Name)
        && string.Equals(x.Date, y.Date)
        && string.Equals(x.Comments, y.Comments)
        && x.AccountId == y.AccountId;
    }

    public int GetHashCode([DisallowNull] GoogleModel item)
    {
        return Tuple.Create(item.Name,
            item.Date,
            item.Comments,
            item.AccountId).GetHashCode();
    }
}
}
