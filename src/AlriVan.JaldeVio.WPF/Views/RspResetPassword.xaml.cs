/*
 * Code-behind for the RspResetPassword view, which does nothing beyond loading its XAML-defined
 * layout when constructed.
 */
using System.Windows.Controls;

namespace AlriVan.JaldeVio.WPF.Views
{
    /// <summary>
    /// Interaction logic for RspResetPassword.xaml
    /// </summary>
    public partial class RspResetPassword 
    {
        public RspResetPassword()
        {
            InitializeComponent();
        }
    }
}
