/*
 * Shop data keyed by ShopID, with its postal Location nested inside. ShopDetailComparer treats two
 * shops as equal by ShopID alone, ignoring case.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using Newtonsoft.Json;

namespace JaldeVio.Modules.SocialMedia.Responses
{
    public class ShopDetailResponse
    {
        [JsonProperty("_id")]
        public string Id { get; set; }
        public string ClubCode { get; set; }
        public string ShopID { get; set; }
        public string Name { get; set; }
        public LocationDetailResponse Location { get; set; }

        // direct referenced values to make it easy on Shops configuration for AccountDetailResponse
        public string City => Location.City;
        public string State => Location.State;
        public string ZipCode => Location.Zip;
        public string Address1 => Location.Street;
    }

    /// <summary>
    /// Because equality and hashing both ignore case, shops with IDs "ab1" and "AB1" collapse into
    /// one under Distinct or in a HashSet. Every other field is ignored.
    /// </summary>
    public class ShopDetailComparer : IEqualityComparer<ShopDetailResponse>
    {
        public bool Equals(ShopDetailResponse x, ShopDetailResponse y)
        {
            return string.Equals(x.ShopID, y.ShopID, System.StringComparison.OrdinalIgnoreCase);
        }

        public int GetHashCode([DisallowNull] ShopDetailResponse obj)
        {
            return System.StringComparer.OrdinalIgnoreCase.GetHashCode(obj.ShopID);
        }
    }
}
