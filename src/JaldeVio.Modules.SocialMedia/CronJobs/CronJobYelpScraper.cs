/*
 * Periodically collects Yelp reviews for each account URL stored in the database and inserts only
 * those newer than the latest stored review. Process picks either the JSON review-feed path or a
 * Selenium-driven HTML path, based on UseApi. Both paths request reviews newest first and stop at
 * the first one equal to the latest stored record, so Process reverses them before inserting.
 * BeforeProcess creates the Chrome driver (HTML path only) and a RestClient, and AfterProcess
 * disposes and clears them; Stop also calls AfterProcess. The HTML path depends on BeforeProcess
 * having run, because _driver is assigned only there.
 */
using HtmlAgilityPack;
using JaldeVio.Core.Utils;
using JaldeVio.Modules.SocialMedia.Models;
using JaldeVio.Modules.SocialMedia.Responses;
using JaldeVio.Modules.SocialMedia.Utils;
using Microsoft.Extensions.Configuration;
using OpenQA.Selenium;
using RestSharp;
using RestSharp.Serializers.NewtonsoftJson;
using Serilog;
using Serilog.Context;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;

namespace JaldeVio.Modules.SocialMedia.CronJobs
{
    public class CronJobYelpScraper : CronJobScraperBase
    {
        private ILogger Log { get; } = Serilog.Log.ForContext<CronJobYelpScraper>();

        /// <summary>
        /// Initialized to true with no setter, so Process takes the REST path and the Selenium
        /// branches in BeforeProcess and AfterProcess are skipped.
        /// </summary>
        public bool UseApi { get; } = true;

        private readonly string _yelpUrl;

        private IWebDriver _driver;
        /// <summary>
        /// Assigned in BeforeProcess and set to null in AfterProcess.
        /// </summary>
        private IRestClient _client;

        /// <summary>
        /// Binds the "SocialMediaScrape" configuration section and delegates to the config
        /// constructor.
        /// </summary>
        public CronJobYelpScraper(IConfigurationRoot configuration) : this(configuration.GetSection("SocialMediaScrape").Get<SocialMediaScrapConfig>())
        {

        }

        /// <summary>
        /// TimezoneId must be an id known to the host system, or FindSystemTimeZoneById throws
        /// before the job exists.
        /// </summary>
        public CronJobYelpScraper(SocialMediaScrapConfig config) : base(config.CronExpression, TimeZoneInfo.FindSystemTimeZoneById(config.TimezoneId))
        {
            _yelpUrl = config.YelpUrl;

        }

        public override void Start()
        {
            // Leftover Chrome driver processes are cleaned up before the base scheduler starts.
            SeleniumUtils.CleanUpChromeDrivers();
            base.Start();
        }

        public override void Stop()
        {
            // Releases the driver and client before the base class stops the schedule.
            AfterProcess();
            base.Stop();
        }

        protected override IList<SocialMediaUrlModel> GetItems()
        {
            return DatabaseAccess.Instance.GetScrapingUrls(ScrapConstants.Yelp);
        }

        protected override bool Process(SocialMediaUrlModel item)
        {
            try
            {
                // An empty URL returns true, the same result as a successful run, so it is not
                // reported as a failure.
                if (string.IsNullOrEmpty(item.Url))
                {
                    Log.Debug("Web url is empty");
                    return true;
                }

                // These properties are attached to every log entry written inside the block and
                // removed when it exits.
                using (LogContext.PushProperty("AccountID", item.AccountID))
                using (LogContext.PushProperty("BigID", item.BigID))
                using (LogContext.PushProperty("YelpUrl", item.Url))
                {
                    var latest = DatabaseAccess.Instance.GetLatestYelpRecord(item.AccountID);
                    // ToList runs the lazy iterator, so all HTTP requests happen here. Reverse
                    // puts the oldest first: a feed of R3, R2, R1 newer than latest is inserted as
                    // R1, R2, R3.
                    var models = (UseApi ? ParseYelpReviewRestApi(item.Url, item.AccountID, latest) :
                                                    ParseYelpReviews(item.Url, item.AccountID, latest))
                                                    .Reverse().ToList();
                    Log.Debug("{0} new records found", models.Count);
                    if (models.Count > 0)
                    {
                        DatabaseAccess.Instance.InsertYelpRecords(models);
                    }
                    // The stored total is read back only for logging.
                    var count = DatabaseAccess.Instance.GetYelpCount(item.AccountID);
                    Log.Debug("{0} records in database", count);
                }
            }
            catch (Exception ex)
            {
                // Any exception, including network or parsing errors, is logged and turns into
                // false.
                Log.Error(ex, "Failed to process item");
                return false;
            }

            return true;
        }

        #region Yelp with rest api with nuny  search
        /// <summary>
        /// Lazy iterator: nothing is requested until the caller enumerates it.
        /// </summary>
        public IEnumerable<YelpModel> ParseYelpReviewRestApi(string url, int accountId, YelpModel latest)
        {
            // A shared cookie container carries cookies set by the business page into the later
            // review-feed requests.
            var client = new RestClient(_yelpUrl)
            {
                CookieContainer = new CookieContainer()
            };

            client.UseNewtonsoftJson();

            var request = new RestRequest(url);
            var content = client.Get(request);
            // Non-greedy capture of the businessId JSON value embedded in the page, up to the next
            // quote.
            var businessIdMatch = Regex.Match(content.Content, "\"businessId\":\"(.*?)\"");
            if (!businessIdMatch.Success)
            {
                Log.Debug("Business Id not found");
                yield break;
            }
            
            // Result offset of the current page, starting at the first review.
            int start = 0;
            IRestResponse<YelpReviewResponse> response;
            do
            {
                request = new RestRequest($"/biz/{businessIdMatch.Groups[1]}/review_feed");
                request.AddQueryParameter("rl", "en");
                request.AddQueryParameter("sort_by", "date_desc");
                request.AddQueryParameter("start", start.ToString());

                response = client.Get<YelpReviewResponse>(request);
                // A failed page ends the enumeration; reviews already yielded are kept.
                if (!response.IsSuccessful)
                {
                    Log.Debug(response.ErrorException, "Failed to get yelp review. Content: {0}", response.Content);
                    break;
                }

                foreach (var item in response.Data.Reviews)
                {
                    var location = item.User.DisplayLocation;
                    // The last comma part becomes the state and the rest the city. For example,
                    // "Austin, TX" gives city "Austin" and state "TX". Text with no comma gives
                    // that text as the state and an empty city.
                    var locations = location.Split(',');
                    var city = location;
                    var state = location;
                    if (locations.Length > 0)
                    {
                        state = locations.Last().Trim();
                        city = string.Join(",", locations.Take(locations.Length - 1)).Trim();
                    }

                    var model = new YelpModel()
                    {
                        AccountId = accountId,
                        City = city,
                        State = state,
                        Comments = item.Comment.Text,
                        Date = item.LocalizedDate,
                        Name = item.User.AltText,
                        Rating = item.Rating.ToString(),
                        RequestURL = url,
                        IsDone = false
                    };

                    // With date_desc ordering, every review after the latest stored one is already
                    // in the database.
                    if (model.Equals(latest))
                    {
                        yield break;
                    }

                    yield return model;

                }

                // Next offset, for example StartResult 0 and ResultsPerPage 10 give 10. The loop
                // continues while that is below TotalResults.
                start = response.Data.Pagination.ResultsPerPage + response.Data.Pagination.StartResult;
            } while (start < response.Data.Pagination.TotalResults);


        }

        #endregion

        #region Yelp with web search
        /// <summary>
        /// Builds the whole list eagerly. The service total bounds the scraping, and a missing
        /// business or zero total returns an empty list without touching the driver.
        /// </summary>
        public IEnumerable<YelpModel> ParseYelpReviews(string url, int accountId, YelpModel latest)
        {
            var models = new List<YelpModel>();

            var serviceClient = new YelpServiceClient();

            // The business id is the last path segment of the URL.
            var parts = url.Split('/');
            var businessId = parts.Last();
            var business = serviceClient.GetBusinessReviews(businessId);
            if (business == null || business.Total == 0)
            {
                return models;
            }

            _driver.Navigate().GoToUrl(url + "?sort_by=date_desc");
            string content = _driver.FindElement(By.TagName("html")).GetAttribute("outerHTML");
            var htmlDocument = new HtmlDocument();
            htmlDocument.LoadHtml(content);
            // Number of consecutive passes that may add nothing before giving up.
            int retry = 3;

            do
            {
                // Snapshot of the count, used to detect whether this pass found anything new.
                var total = models.Count;
                foreach (var item in ParseDocument(htmlDocument.DocumentNode))
                {
                    item.AccountId = accountId;
                    item.RequestURL = url;
                    if (item.Equals(latest))
                    {
                        return models;
                    }

                    models.Add(item);
                }

                // Stops once as many reviews as the service reports have been collected.
                if (models.Count >= business.Total)
                {
                    Log.Verbose("{0} items scraped", models.Count);
                    break;
                }

                // When a pass adds nothing, the same page is re-read after 1.5 s, up to three
                // times.
                if (total == models.Count)
                {
                    if (retry > 0)
                    {
                        Log.Verbose("Retrying after 1.5s delay");
                        Thread.Sleep(1500);
                        retry--;
                    }
                    else
                    {
                        Log.Verbose("Failed to parse reviews");
                        break;
                    }
                }
                else
                {
                    // Progress resets the retry budget. The next page starts at the number already
                    // collected, for example start=20 after 20 reviews.
                    retry = 3;
                    Log.Verbose("{0} items scraped", models.Count);
                    var newUrl = $"{url}?start={models.Count}&sort_by=date_desc";
                    _driver.Navigate().GoToUrl(newUrl);
                }

                // Reads the current DOM again for the next pass, either the new page or the same
                // page after the delay.
                content = _driver.FindElement(By.TagName("html")).GetAttribute("outerHTML");
                htmlDocument.LoadHtml(content);
            } while (true);

            return models;
        }

        private IEnumerable<YelpModel> ParseDocument(HtmlNode source)
        {
           
            // Each list item under the aria-live "polite" container is one review; no match yields
            // nothing.
            var divs = source.SelectNodes("//div[contains(@aria-live, 'polite')]/div/ul/li");
            if(divs != null)
            {
                if(divs.Count == 0)
                {
                    yield break;
                }

                foreach (var item in divs)
                {
                    var name = item.SelectSingleNode(".//div[contains(@class, 'user-passport-info')]/span/a")?.InnerText;
                    // Empty comma parts are dropped. The first part is the city and the second the
                    // state, and a missing part leaves that value null.
                    var locations = item.SelectSingleNode(".//div[contains(@class, 'user-passport-info')]/div/div/span")?.InnerText.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    var city = locations?.ElementAtOrDefault(0)?.Trim();
                    var state = locations?.ElementAtOrDefault(1)?.Trim();
                    // The rating is the first run of digits and dots in the aria-label, for
                    // example "4.5 star rating" gives "4.5".
                    var ratingText = item.SelectSingleNode(".//div[contains(@class, 'i-stars__')]")?.GetAttributeValue("aria-label", "-1 star rating");
                    var rating = Regex.Match(ratingText, @"[0-9.]+").Value;
                    var comments = item.SelectSingleNode(".//span[contains(@class, 'raw__')]")?.InnerText;
                    // The date is read from one span class, with a second class as the fallback
                    // when the first is missing or empty.
                    var date = item.SelectSingleNode(".//span[contains(@class, 'css-e81eai')]")?.InnerText;
                    if(string.IsNullOrEmpty(date))
                    {
                        date = item.SelectSingleNode(".//span[contains(@class, 'css-wc5edd')]")?.InnerText;
                    }

                    // AccountId and RequestURL are filled in by ParseYelpReviews.
                    var model = new YelpModel()
                    {
                        Name = name.Trim(),
                        City = city?.Trim(),
                        State = state?.Trim(),
                        Comments = comments.Trim(),
                        Date = date.Trim(),
                        Rating = rating.Trim(),
                        IsDone = false
                    };

                    yield return model;
                }
            }
        }
        #endregion

        protected override void BeforeProcess()
        {
            // A Chrome driver is created only for the HTML path.
            if (!UseApi)
            {
                _driver = SeleniumUtils.GetChromeWebDriver();
            }
            // Routes requests through the proxy supplied by AlriVanClient.
            _client = new RestClient("https://en.yelp.com.ph")
            {
                Proxy = AlriVanClient.Instance.GetProxy()
            };

            _client.UseNewtonsoftJson();
        }

        protected override void AfterProcess()
        {
            try
            {
                // Exceptions during cleanup are logged and not rethrown.
                if (!UseApi)
                {
                    _driver?.Dispose();
                }

                _client = null;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Failed to execute after process");
            }

            // The driver reference is cleared even when disposal was skipped or threw.
            _driver = null;
        }
    }
}
