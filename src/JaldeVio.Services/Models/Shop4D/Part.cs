/*
 * Holds one Shop4D part line; price, cost and quantity all arrive as strings, not numbers.
 */
namespace JaldeVio.Services.Models.Shop4D
{
    public class Part
    {
        public string Description { get; set; }
        public string Price { get; set; }
        public string Cost { get; set; }
        public string Quantity { get; set; }
    }
}
