using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace JaldeVio.Services.Models.ShopBoss
{
    /// <summary>
    /// Determines if two vehicles are equal
    /// </summary>
    public class VehicleEqualityComparer : IEqualityComparer<VehicleModel>
    {
        /// <summary>
        /// Compares the VehID
        /// </summary>
        public bool Equals(VehicleModel x, VehicleModel y)
        {
            // Case-insensitive, so "v1" and "V1" are the same vehicle, and two null VehIDs are
            // equal.
            return String.Equals(x?.VehID, y?.VehID, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Gets the hash code of the VehID in the model
        /// </summary>
        public int GetHashCode([DisallowNull] VehicleModel obj)
        {
            // Uses the same comparer as Equals to keep equal vehicles hashing alike; a null VehID
            // gives 0.
            return obj?.VehID == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(obj.VehID);
        }
    }
}
