/*
 * Base for scheduled scrapers: a subclass supplies the URL items and how to process one, and
 * DoWork runs them in order with up to three passes. Each pass after the first retries only the
 * items the previous pass failed on. Optional BeforeProcess and AfterProcess hooks surround the
 * work. Cancellation propagates to the caller, while any other failure is logged and swallowed.
 */
using JaldeVio.Core;
using JaldeVio.Modules.SocialMedia.Models;
using Microsoft.Extensions.Configuration;
using ELVIREN.Web.Automation.RestSharp;
using Serilog;
using System;
using System.Collections.Generic;
using System.Threading;
using JaldeVio.Modules.SocialMedia.Factories;

#nullable disable

namespace JaldeVio.Modules.SocialMedia.CronJobs;

public abstract class CronJobScraperBase : CronJobServiceBase
{
    protected abstract IList<SocialMediaUrlModel> GetItems();

    protected abstract bool Process(SocialMediaUrlModel item);

    protected CronJobScraperBase(string expression, TimeZoneInfo timezone) : base(expression, timezone)
    {
    }

    public override void DoWork(CancellationToken ct = new())
    {
        try
        {
            ct.ThrowIfCancellationRequested();

            try
            {
                Log.Debug("{0} scrap started", GetType().Name);

                // GetItems sits inside the try whose finally calls AfterProcess, so AfterProcess
                // still runs if GetItems or BeforeProcess throws, even though BeforeProcess may
                // never have run.
                var listItems = GetItems();

                BeforeProcess();

                // Example: 10 items with 2 failing on pass one means pass two processes just those
                // 2, and a clean pass ends the loop early. After pass three, whatever still fails
                // is left unprocessed.
                for (var i = 0; i < 3; i++)
                {
                    if (i > 0)
                        Log.Debug("Retrying failed items. Attempt: {0}", i + 1);

                    var current = 0;
                    var badItems = new List<SocialMediaUrlModel>();

                    foreach (var item in listItems)
                    {
                        // Checked per item, so a cancel takes effect between items rather than in
                        // the middle of one.
                        ct.ThrowIfCancellationRequested();

                        current++;
                        Log.Debug("({0}/{1}) Scraping started for {2}", current, listItems.Count, item.AccountID);

                        if (!Process(item))
                        {
                            Log.Warning("Bad Url: {0}", item.Url);
                            // This runs on every failing pass, so an item that fails all three
                            // passes is recorded three times.
                            DatabaseAccess.Instance.InsertSocialMediaBadUrl(item);
                            badItems.Add(item);
                        }
                    }

                    if (badItems.Count == 0)
                        break;

                    listItems = badItems;
                }

                Log.Debug("{0} scrap complete", GetType().Name);
            }
            finally
            {
                AfterProcess();
            }
        }
        catch (OperationCanceledException)
        {
            // Rethrown before the general handler so callers can tell a cancel apart from a
            // failure. Every other exception stops the remaining work and reaches the caller only
            // as a log entry.
            throw;
        }
        catch (Exception ex)
        {
            Log.Error(ex, "Failed to sync");
        }
    }

    protected virtual void BeforeProcess()
    {
    }

    protected virtual void AfterProcess()
    {
    }
}
