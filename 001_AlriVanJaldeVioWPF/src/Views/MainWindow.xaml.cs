using System.Windows;
using MaterialDesignExtensions.Controls;
using MaterialDesignThemes.Wpf;

namespace AlriVan.JaldeVio.WPF.Views
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : MaterialWindow
    {
        /// <summary>
        /// Only loads the XAML; the window adds no behaviour of its own.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
