/*
 * Code-behind for the ShopBossSync user control, which does nothing beyond loading its
 * XAML-defined layout when constructed.
 */
using System.Windows.Controls;

namespace AlriVan.JaldeVio.WPF.Views
{
    /// <summary>
    /// Interaction logic for ShopBossSync.xaml
    /// </summary>
    public partial class ShopBossSync : UserControl
    {
        public ShopBossSync()
        {
            InitializeComponent();
        }
    }
}
