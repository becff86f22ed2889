/*
 * Code-behind of the social media sync page; its constructor only builds the layout declared in
 * XAML.
 */
using System.Windows.Controls;

namespace JaldeVio.Modules.SocialMedia.Views
{
    /// <summary>
    /// Interaction logic for SocialMediaSyncPageView.xaml
    /// </summary>
    public partial class SocialMediaSyncPageView : UserControl
    {
        public SocialMediaSyncPageView()
        {
            InitializeComponent();
        }
    }
}
