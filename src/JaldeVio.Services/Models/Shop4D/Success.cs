/*
 * Wraps one RepairOrderInfo entry inside a Shop4D repair-order response.
 */
namespace JaldeVio.Services.Models.Shop4D
{
    public class Success
    {
        public RepairOrderInfo RepairOrderInfo { get; set; }
    }
}
