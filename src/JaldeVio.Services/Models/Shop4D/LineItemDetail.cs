/*
 * Groups the labor and parts lists that make up a Shop4D line item.
 */
using System.Collections.Generic;

namespace JaldeVio.Services.Models.Shop4D
{
    public class LineItemDetail
    {
        public List<Labor> Labor { get; set; }
        public List<Part> Parts { get; set; }
    }
}
