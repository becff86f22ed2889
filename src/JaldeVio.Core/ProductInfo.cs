/*
 * Holds the product version as a compile-time constant.
 */
using System;

namespace JaldeVio.Core
{
    public static class ProductInfo
    {
        public const string Version = "1.0.0";
    }
}
