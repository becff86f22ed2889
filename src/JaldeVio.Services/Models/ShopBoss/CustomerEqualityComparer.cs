/*
 * Treats two CustomerModel objects as equal when their CustomerID strings match ignoring case, so
 * a set or Distinct collapses "ab1" and "AB1" into one. A null model or null ID hashes to 0 and
 * equals only another null model or null ID.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace JaldeVio.Services.Models.ShopBoss
{
    public class CustomerEqualityComparer : IEqualityComparer<CustomerModel>
    {
        public bool Equals(CustomerModel x, CustomerModel y)
        {
            return String.Equals(x?.CustomerID, y?.CustomerID, StringComparison.OrdinalIgnoreCase);
        }

        public int GetHashCode([DisallowNull] CustomerModel obj)
        {
            return obj?.CustomerID == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(obj.CustomerID);
        }
    }
}
