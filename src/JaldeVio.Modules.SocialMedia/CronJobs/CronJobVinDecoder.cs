/*
 * Decodes stored VINs on a schedule and writes each outcome back to the database. DoWork loads the
 * VIN rows, logs in to RspClient once with the RSP username and password from configuration,
 * decodes each trimmed VIN, inserts one VinInsertModel per row whether decoding worked or not, and
 * finally logs both counts.
 */
using System;
using System.Linq;
using System.Threading;
using JaldeVio.Core;
using JaldeVio.Modules.SocialMedia.Models;
using Microsoft.Extensions.Configuration;
using Serilog;

namespace JaldeVio.Modules.SocialMedia.CronJobs
{
    public class CronJobVinDecoder : CronJobServiceBase
    {
        /// <summary>
        /// Written as Serilog.Log because inside this class the property's own name, Log, hides the
        /// static Serilog class.
        /// </summary>
        private ILogger Log { get; } = Serilog.Log.ForContext<CronJobVinDecoder>();

        /// <summary>
        /// Binds the SocialMediaScrape section; if the section is absent, Get returns null and the
        /// chained constructor throws when it reads config.
        /// </summary>
        public CronJobVinDecoder(IConfigurationRoot configuration)
            : this(configuration.GetSection("SocialMediaScrape").Get<SocialMediaScrapConfig>())
        {

        }

        /// <summary>
        /// FindSystemTimeZoneById throws if TimezoneId is not a zone known to the host.
        /// </summary>
        public CronJobVinDecoder(SocialMediaScrapConfig config)
            : base(config.CronExpression, TimeZoneInfo.FindSystemTimeZoneById(config.TimezoneId))
        {
        }

        public override void DoWork(CancellationToken ct = default)
        {
            try
            {
                ct.ThrowIfCancellationRequested();
                var vins = DatabaseAccess.Instance.GetVins();
                var rspuser = AppSettings.Configuration.GetSection("RSP")["Username"];
                var rsppass = AppSettings.Configuration.GetSection("RSP")["Password"];
                RspClient.Instance.Login(rspuser, rsppass);
                int successful = 0;
                int failed = 0;
                int index = 0;
                int total = vins.Count();
                foreach (var vinModel in vins)
                {
                    index++;
                    var vehicle = RspClient.Instance.VinDecoder(vinModel.Vin.Trim());
                    // A result with no Year counts as a failure, but the row is still inserted,
                    // with Year 0, empty names and Success false.
                    if (vehicle is null || string.IsNullOrEmpty(vehicle.Year))
                    {
                        failed++;
                        Log.Warning("({0}/{1}) Invalid vin: {2}", index, total, vinModel.Vin);
                        var vinInsertModel = new VinInsertModel()
                        {
                            AMake = "", AModel = "", ASubModel = "", Success = false, 
                            Vin10 = vinModel.Vin10, Vin8 = vinModel.Vin8, Year = 0
                        };
                        DatabaseAccess.Instance.InsertVin(vinInsertModel);
                        continue;
                    }
                    successful++;
                    Log.Information("({0}/{1}) Vin decoded: {2}", index, total, vinModel.Vin);
                    var vinModelNew = new VinInsertModel()
                    {
                        AMake = vehicle.Make, AModel = vehicle.Model, ASubModel = vehicle.Trim, Success = true,
                        Vin10 = vinModel.Vin10, Vin8 = vinModel.Vin8, Year = int.Parse(vehicle.Year)
                    };
                    DatabaseAccess.Instance.InsertVin(vinModelNew);
                }
                Log.Information("{0} invalid vin(s), {1} vin(s) decoded", failed, successful);
            }
            catch (OperationCanceledException)
            {
                // Cancellation goes back to the caller. Any other exception is logged below and
                // swallowed, so the VINs not yet reached are left unprocessed.
                throw;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Failed to decode vin");
            }
        }
    }
}
