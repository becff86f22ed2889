using System;
using Microsoft.Extensions.Configuration;

namespace JaldeVio.Core
{
    /// <summary>
    /// The program's settings, read from the appsettings.json beside the running assembly unless a
    /// host sets another configuration.
    /// </summary>
    public static class AppSettings
    {
        public static IConfigurationRoot Configuration { get; set; } = new ConfigurationBuilder()
            .SetBasePath(AppContext.BaseDirectory)
            .AddJsonFile("appsettings.json", optional: true)
            .Build();
    }
}
