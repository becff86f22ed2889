/*
 * Holds sales totals, with parts and labor as doubles and sublet as an integer.
 */
namespace JaldeVio.Services.Models.Shop4D
{
    public class Sales
    {
        public double Parts { get; set; }
        public double Labor { get; set; }
        public int Sublet { get; set; }
    }
}
