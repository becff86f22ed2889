/*
 * Boots the Prism WPF application: startup builds a global Serilog logger that sends every event,
 * from Verbose up, to a shared in-memory sink and to a Seq server, then hands off to Prism. Prism
 * then registers configuration, that sink and the data-access singletons in the container, loads
 * the social-media module and resolves MainWindow as the shell.
 */
using AlriVan.JaldeVio.WPF.DataAccesses;
using AlriVan.JaldeVio.WPF.Models;
using AlriVan.JaldeVio.WPF.Views;
using JaldeVio.Core;
using JaldeVio.Core.Utils;
using JaldeVio.DataAccesses;
using Microsoft.Extensions.Configuration;
using Prism.DryIoc;
using Prism.Ioc;
using Prism.Modularity;
using Serilog;

namespace AlriVan.JaldeVio.WPF
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : PrismApplication
    {
        InMemorySink _sink;

        protected override void OnStartup(System.Windows.StartupEventArgs e)
        {
            // Created first so the same instance can feed the logger here and be registered for
            // injection later.
            _sink = new InMemorySink();
            
            Log.Logger = new Serilog.LoggerConfiguration()
            .MinimumLevel.Verbose()
            .Enrich.FromLogContext()
            .Enrich.WithMachineName()
            .Enrich.WithEnvironmentUserName()
            .Enrich.WithProperty("IP", NetworkUtils.GetLocalIPAddress())
            .WriteTo.Sink(_sink)
            .WriteTo.Seq(global::JaldeVio.Core.Constants.SeqUrl, apiKey: "YOUR_SEQ_API_KEY")
            .Enrich.WithProperty(global::JaldeVio.Core.Constants.Application, "JaldeVio")
            .CreateLogger();

            // Must come last, because Prism's startup calls RegisterTypes, which registers _sink,
            // so the sink must already exist.
            base.OnStartup(e);
        }

        protected override System.Windows.Window CreateShell()
        {
            return Container.Resolve<MainWindow>();
        }

        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Registered under both the interface and its declared type, so consumers can ask for
            // either.
            containerRegistry.RegisterInstance<IConfiguration>(AppSettings.Configuration);
            containerRegistry.RegisterInstance(AppSettings.Configuration);
            containerRegistry.RegisterInstance(_sink);
            containerRegistry.RegisterSingleton<CsiDataAccess>();
            containerRegistry.RegisterSingleton<AutoRepairSmsDataAccess>();
            containerRegistry.RegisterSingleton<AccountInfoDataAccess>();
            containerRegistry.RegisterSingleton<AutoRepairSMSTransferInfoDataAccess>();
        }

        protected override void ConfigureModuleCatalog(IModuleCatalog moduleCatalog)
        {
            base.ConfigureModuleCatalog(moduleCatalog);

            
            moduleCatalog.AddModule<global::JaldeVio.Modules.SocialMedia.SocialMediaModule>();
        }
    }
}
