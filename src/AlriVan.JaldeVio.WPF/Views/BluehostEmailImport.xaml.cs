/*
 * Code-behind for the BluehostEmailImport view, which only loads its XAML-defined layout when
 * constructed.
 */
namespace AlriVan.JaldeVio.WPF.Views
{
    /// <summary>
    /// Interaction logic for BluehostEmailImport.xaml
    /// </summary>
    public partial class BluehostEmailImport
    {
        public BluehostEmailImport()
        {
            InitializeComponent();
        }
    }
}
