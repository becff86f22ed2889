// The host's part for the cron jobs: logging, the settings, and the job named on the command line,
// run once. Usage: dotnet run --project examples/JaldeVio.Example -- vin|google|yelp|surecritic
using JaldeVio.Core;
using JaldeVio.Modules.SocialMedia.CronJobs;
using Serilog;

Log.Logger = new LoggerConfiguration()
    .MinimumLevel.Verbose()
    .Enrich.FromLogContext()
    .WriteTo.Console(outputTemplate: "[{Timestamp:HH:mm:ss} {Level:u3}] {SourceContext}: {Message:lj}{NewLine}{Exception}")
    .CreateLogger();

var configuration = AppSettings.Configuration;
CronJobServiceBase job = args.FirstOrDefault() switch
{
    "vin" => new CronJobVinDecoder(configuration),
    "google" => new CronJobGoogleScraper(configuration),
    "yelp" => new CronJobYelpScraper(configuration),
    "surecritic" => new CronJobSureCriticScraper(configuration),
    _ => null
};

if (job == null)
{
    Console.Error.WriteLine("Usage: JaldeVio.Example vin|google|yelp|surecritic");
    return 1;
}

job.DoWork();
Log.CloseAndFlush();
return 0;
