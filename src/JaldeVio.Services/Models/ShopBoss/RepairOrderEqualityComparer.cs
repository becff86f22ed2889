using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace JaldeVio.Services.Models.ShopBoss
{
    /// <summary>
    /// Determines if two repair orders are equal
    /// </summary>
    public class RepairOrderEqualityComparer : IEqualityComparer<RepairOrderModel>
    {
        /// <summary>
        /// Compares the RO ID
        /// </summary>
        public bool Equals(RepairOrderModel x, RepairOrderModel y)
        {
            // Case-insensitive, so "ro12" and "RO12" count as the same repair order, and two null
            // IDs compare equal.
            return String.Equals(x?.ROID, y?.ROID, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns the hashcode of the ROID
        /// </summary>
        public int GetHashCode([DisallowNull] RepairOrderModel obj)
        {
            // Must use the same comparison as Equals so that equal ROIDs land in the same hash
            // bucket; null IDs hash to 0.
            return obj?.ROID == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(obj.ROID);
        }
    }
}
