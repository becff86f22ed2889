using System.Windows;
using AlriVan.JaldeVio.WPF.Models;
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
        /// Loads the XAML and shows the log dialog, fed by the App's in-memory sink, in its tab.
        /// </summary>
        public MainWindow(InMemorySink sink)
        {
            InitializeComponent();
            LogTab.Content = new LogDialog(sink);
        }
    }
}
