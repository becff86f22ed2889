/*
 * Code-behind for the ApplicationTools view, which only loads its XAML-defined layout when
 * constructed.
 */
namespace AlriVan.JaldeVio.WPF.Views
{
    /// <summary>
    /// Interaction logic for ApplicationTools.xaml
    /// </summary>
    public partial class ApplicationTools
    {
        public ApplicationTools()
        {
            InitializeComponent();
        }
    }
}
