/*
 * Code-behind for the AaaAppointmentGenerator view, which only loads its XAML-defined layout when
 * constructed.
 */
namespace AlriVan.JaldeVio.WPF.Views
{
    /// <summary>
    /// Interaction logic for AaaAppointmentGenerator.xaml
    /// </summary>
    public partial class AaaAppointmentGenerator
    {
        public AaaAppointmentGenerator()
        {
            InitializeComponent();
        }
    }
}
