/*
 * A scheduled scraper that collects review records for each account URL of the SureCritic type and
 * stores those newer than the latest saved one. BeforeProcess picks a proxy, and
 * GetSureCriticClient attaches it to every REST client built afterwards. ParseSureCriticReview
 * requests the URL with ".js" appended and reads the response as script text. GetText pulls the
 * HTML strings out of its .html("...") calls, and the pages are walked through their next-page
 * links. The reviews come newest first and stop at the stored latest record. Process reverses them
 * so the oldest is inserted first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using HtmlAgilityPack;
using JaldeVio.Modules.SocialMedia.Extensions;
using JaldeVio.Modules.SocialMedia.Models;
using Microsoft.Extensions.Configuration;
using RestSharp;
using Serilog;
using Serilog.Context;

namespace JaldeVio.Modules.SocialMedia.CronJobs
{
    public class CronJobSureCriticScraper : CronJobScraperBase
    {
        /// <summary>
        /// Set by BeforeProcess and read whenever GetSureCriticClient builds a client, so every
        /// request made after that call shares this proxy.
        /// </summary>
        private System.Net.IWebProxy _proxy;
        private ILogger Log { get; } = Serilog.Log.ForContext<CronJobSureCriticScraper>();

        public CronJobSureCriticScraper(IConfigurationRoot configuration) : this(
            configuration.GetSection("SocialMediaScrape").Get<SocialMediaScrapConfig>())
        {
        }

        public CronJobSureCriticScraper(SocialMediaScrapConfig config) : base(
            config.CronExpression,
            TimeZoneInfo.FindSystemTimeZoneById(config.TimezoneId))
        {
        }

        protected override IList<SocialMediaUrlModel> GetItems() =>
            DatabaseAccess.Instance.GetScrapingUrls(ScrapConstants.SureCritic);

        protected override void BeforeProcess()
        {
            _proxy = AlriVanClient.Instance.GetProxy();
        }

        /// <summary>
        /// A missing URL counts as handled (true); any exception, including ones raised while the
        /// lazy parser is being enumerated, is logged and returns false.
        /// </summary>
        protected override bool Process(SocialMediaUrlModel item)
        {
            try
            {
                if (string.IsNullOrEmpty(item.Url))
                {
                    Log.Debug("Web url is empty");
                    return true;
                }

                using (LogContext.PushProperty("AccountID", item.AccountID))
                using (LogContext.PushProperty("BigID", item.BigID))
                using (LogContext.PushProperty("WebUrl", item.Url))
                {
                    var latest = DatabaseAccess.Instance.GetLatestSureCriticRecords(item.AccountID);
                    // Reverse buffers the whole lazy sequence, so every page request happens here,
                    // and the newest-first records are flipped so the oldest is inserted first.
                    var records = ParseSureCriticReview(item.Url, item.AccountID, latest).Reverse().ToList();

                    Log.Debug("{0} new records found", records.Count);
                    if (records.Count > 0)
                    {
                        DatabaseAccess.Instance.InsertSureCriticRecords(records);
                    }
                    var count = DatabaseAccess.Instance.GetSureCriticCount(item.AccountID);
                    Log.Verbose("{0} records in database", count);
                }

                return true;
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Error processing {0}", item.AccountID);
                return false;
            }
        }

        /// <summary>
        /// A lazy iterator: requests are sent only as the caller enumerates, and stopping at the
        /// record equal to latest also stops any further page requests.
        /// </summary>
        public IEnumerable<SureCriticModel> ParseSureCriticReview(string url, int accountId, SureCriticModel latest)
        {
            var baseUrl = new Uri(url).GetLeftPart(UriPartial.Authority);
            var request = new RestRequest(url.Trim() + ".js");
            request.AddQueryParameter("department_id", "");
            request.AddQueryParameter("search", "");
            request.AddQueryParameter("sort", "");
            request.AddHeader("X-Requested-With", "XMLHttpRequest");

            var client = GetSureCriticClient(baseUrl);
            // The first page and every later page go through the WithRetry extension on the same
            // client and proxy.
            var response = client.WithRetry(x => x.Get(request));

            var document = new HtmlDocument();
            // The pattern captures the quoted argument of $('#brp-reviews-title').html("..."). The
            // lazy .*? stops at the first ") that is followed by a semicolon, and GetText
            // unescapes the captured text into HTML.
            var title = GetText(response.Content, "\\('#brp-reviews-title'\\)\\.html\\(\\\"(.*?)\\\"\\);");
            document.LoadHtml(title);
            var totalReview = document.DocumentNode.SelectSingleNode("//div[2]/div[2]")?.InnerText;
            // Only the digits are kept, so "1,204 Reviews" gives "1204"; if the node is missing,
            // Where throws on the null value and Process reports a failure.
            totalReview = new string(totalReview!.Where(char.IsDigit).ToArray());
            // The skip happens only when the digits are exactly "0"; any other count goes on to
            // parsing.
            if ("0".Equals(totalReview))
            {
                Log.Verbose("Skipping due to 0 reviews");
                yield break;
            }
            while (true)
            {
                var pagination = GetText(response.Content, "\\('#reviews-pagination'\\)\\.html\\(\\\"(.*?)\\\"\\);");
                document.LoadHtml(pagination);
                var pageInfo = document.DocumentNode.SelectSingleNode("//div[contains(@class, 'pageInfo')]")?.InnerText ?? "Page Info: NA";
                pageInfo = System.Web.HttpUtility.HtmlDecode(pageInfo);
                Log.Verbose(pageInfo);
                // The next-page link has to be read now, because LoadHtml(comments) below replaces
                // the content of the shared document.
                string nextPageLink = document.DocumentNode.SelectSingleNode("//a[contains(@class, 'next_page')]")
                    ?.GetAttributeValue("href", string.Empty);

                var comments = GetText(response.Content, "\\('\\.reviews-container'\\)\\.html\\(\\\"(.*?)\\\"\\);");
                document.LoadHtml(comments);
                var reviews = document.DocumentNode.SelectNodes("//div[contains(@class, 'review-row')]") ?? Enumerable.Empty<HtmlNode>();
                foreach (var review in reviews)
                {
                    var name = review.SelectSingleNode(".//div[contains(@class, 'reviewer')]/span")?.InnerText;
                    // A location of "Austin, TX" gives city "Austin" and state "TX"; text without
                    // a comma puts the same value in both, and a missing node gives "NA" for each.
                    var location = review.SelectSingleNode(".//div[contains(@class, 'reviewer-location')]")?.InnerText ?? "NA/NA";
                    var city = location.Split(',').First().Trim();
                    var state = location.Split(',').Last().Trim();
                    var date = review.SelectSingleNode(".//div[contains(@class, 'review-date')]")?.InnerText;
                    var comment = review.SelectSingleNode(".//div[contains(@class, 'row')]/span")?.InnerText;
                    // The title "4.5/5" yields matches "4.5" and "5", so rating is "4.5"; the
                    // default "0/0" gives "0" and "0", while a title with fewer than two numbers
                    // makes ratings[1] throw.
                    var ratings = Regex.Matches(
                        review.SelectSingleNode(".//div[contains(@class, 'star-rating-lg')]/span/img")
                            ?.GetAttributeValue("title", "0/0"), "[0-9.]+");
                    var rating = ratings[0].Value;
                    var total = ratings[1].Value;

                    var model = new SureCriticModel
                    {
                        AccountId = accountId,
                        Comments = comment,
                        City = city,
                        Rating = rating,
                        State = state,
                        Date = date,
                        Name = name,
                        RequestURL = url,
                        IsDone = false,
                    };
                    // The match is checked before yielding, so the stored latest record itself is
                    // never returned again.
                    if (model.Equals(latest))
                    {
                        yield break;
                    }
                    yield return model;
                }

                // The href is HTML-decoded, which turns "&amp;" back into "&" before the link is
                // used; an empty or missing link ends the loop.
                nextPageLink = System.Web.HttpUtility.HtmlDecode(nextPageLink);
                if (string.IsNullOrEmpty(nextPageLink))
                {
                    break;
                }

                // The next-page link becomes the request resource against the client's base URL,
                // and the first request's empty query parameters are not added again.
                request = new RestRequest(nextPageLink);
                request.AddHeader("X-Requested-With", "XMLHttpRequest");
                response = client.WithRetry(x => x.Get(request));
            }
        }

        /// <summary>
        /// Returns the first capture group of selection with regex escapes removed, so a captured
        /// &lt;div class=\"x\"&gt; becomes &lt;div class="x"&gt;; without a match it returns an
        /// empty string, which loads as an empty document.
        /// </summary>
        private static string GetText(string fullText, string selection)
        {
            var match = Regex.Match(fullText, selection);
            if (!match.Success || match.Groups.Count < 2)
            {
                return string.Empty;
            }

            return Regex.Unescape(match.Groups[1].Value);
        }

        /// <summary>
        /// A new client is built on each call and takes whatever proxy _proxy holds at that moment.
        /// </summary>
        private IRestClient GetSureCriticClient(string baseUrl)
        {
            return new RestClient(baseUrl)
            {
                Proxy = _proxy
            };
        }
    }
}
