/*
 * Wraps the list of Success entries returned for a repair-order query.
 */
using System.Collections.Generic;

namespace JaldeVio.Services.Models.Shop4D
{
    public class RepairOrderResponse
    {
        public List<Success> Success { get; set; }
    }
}
