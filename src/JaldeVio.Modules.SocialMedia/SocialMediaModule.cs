using JaldeVio.Modules.SocialMedia.Views;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;

namespace JaldeVio.Modules.SocialMedia
{
    /// <summary>
    /// Shows the social media sync page in the shell's region of that name.
    /// </summary>
    public class SocialMediaModule : IModule
    {
        public const string RegionName = "SocialMediaRegion";

        public void OnInitialized(IContainerProvider containerProvider)
        {
            containerProvider.Resolve<IRegionManager>().RegisterViewWithRegion(RegionName, typeof(SocialMediaSyncPageView));
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
        }
    }
}
