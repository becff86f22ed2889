/*
 * A scheduled scraper that collects Google reviews for each account URL stored in the database and
 * saves only the ones newer than the latest stored review. Process loads that latest record, calls
 * GoogleScraping, and inserts the result in reverse order. GoogleScraping fetches a set of named
 * scrape parameters at run time, uses two of them to cut an identifier out of the account URL, and
 * builds review-dialog requests from it through one proxy. It then hands each page to
 * ParseGoogleRecords and follows next-page tokens until a page has no token or the stored latest
 * review appears. The XPath expressions that locate reviews and their fields come from that same
 * parameter set rather than being fixed in code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using HtmlAgilityPack;
using JaldeVio.Modules.SocialMedia.Models;
using JaldeVio.Modules.SocialMedia.Responses;
using Microsoft.Extensions.Configuration;
using Serilog;
using Serilog.Context;

namespace JaldeVio.Modules.SocialMedia.CronJobs
{
    public class CronJobGoogleScraper : CronJobScraperBase
    {
        private ILogger Log { get; } = Serilog.Log.ForContext<CronJobGoogleScraper>();

        /// <summary>
        /// Base address that GetInitialUrl and GetPaginatedUrl put in front of the review-dialog
        /// path; set once from configuration.
        /// </summary>
        private readonly string _googleUrl;

        public CronJobGoogleScraper(IConfiguration configuration) : this(
            configuration.GetSection("SocialMediaScrape").Get<SocialMediaScrapConfig>())
        {
        }

        /// <summary>
        /// The cron expression and time zone go to the base class; FindSystemTimeZoneById throws
        /// TimeZoneNotFoundException when the configured id is unknown, so construction fails on a
        /// bad id.
        /// </summary>
        public CronJobGoogleScraper(SocialMediaScrapConfig config) : base(
            config.CronExpression,
            TimeZoneInfo.FindSystemTimeZoneById(config.TimezoneId))
        {
            _googleUrl = config.GoogleUrl;
        }

        /// <summary>
        /// Returns reviews newest first, stopping just before the first record that Equals latest;
        /// any exception clears what was gathered, so the caller gets either the full set of new
        /// reviews or an empty list.
        /// </summary>
        public IList<GoogleModel> GoogleScraping(int accountId, string url, GoogleModel latest)
        {
            var googleReviews = new List<GoogleModel>();
            try
            {
                if (string.IsNullOrEmpty(url))
                {
                    Log.Debug("Url is empty");
                    return googleReviews;
                }

                // The Google parameter set is looked up once per call and passed down to
                // ParseGoogleRecords, so the same set drives every page of one scrape.
                var parameters = AlriVanClient.Instance.Get_ScrapeURLParameters(ScrapType.Google);

                if (parameters == null || parameters.Length == 0)
                {
                    Log.Debug("No scrap parameter found");
                    return googleReviews;
                }

                var IndexOf = parameters.FirstOrDefault(x => x.ScrapeParam == "IndexOf")?.ScrapeValue;
                var breakURL = parameters.FirstOrDefault(x => x.ScrapeParam == "breakURL")?.ScrapeValue;
                var IndexOfResponse = parameters.FirstOrDefault(x => x.ScrapeParam == "IndexOfResponse")?.ScrapeValue;
                var ReviewCount = parameters.FirstOrDefault(x => x.ScrapeParam == "ReviewCount")?.ScrapeValue;
                var OverAllRating = parameters.FirstOrDefault(x => x.ScrapeParam == "OverAllRating")?.ScrapeValue;

                // A result of -1 (marker absent) and a result of 0 (marker at the very start of
                // the URL) both end the scrape with no reviews.
                if (url.IndexOf(IndexOf) <= 0)
                {
                    return googleReviews;
                }

                // Example with markers "M" and "!B" on the URL "xxM12!Babc,9": cutting from "M"
                // gives "M12!Babc,9", cutting from "!B" and removing every "!B" gives "abc,9", and
                // the text before the first comma, "abc", becomes hexValue.
                var strSub = url;
                int subIndexof = url.IndexOf(IndexOf);
                strSub = strSub.Substring(subIndexof, strSub.Length - subIndexof);
                subIndexof = strSub.IndexOf(breakURL);
                strSub = strSub.Substring(subIndexof, strSub.Length - subIndexof).Replace(breakURL, "");
                // With no comma left, IndexOf returns -1 and Substring throws, so the catch block
                // returns an empty list.
                string hexValue = strSub.Substring(0, strSub.IndexOf(','));

                // One proxy is taken here and reused for the first page and every later page of
                // this scrape.
                IWebProxy webProxy = AlriVanClient.Instance.GetProxy();
                var responseText = AlriVanClient.Instance.GetUsingProxy(GetInitialUrl(hexValue), webProxy);
                var doc = new HtmlDocument();
                // The response is trimmed to start at the IndexOfResponse marker before parsing;
                // if the marker is missing, Substring(-1) throws and the scrape returns nothing.
                int indexof = responseText.IndexOf(IndexOfResponse);

                var sub = responseText.Substring(indexof);
                doc.LoadHtml(sub);

                // Commas are stripped before the first run of digits is taken, so "1,234 reviews"
                // gives "1234"; a missing ReviewCount node throws a NullReferenceException here,
                // which the catch block handles.
                string rev = new Regex("\\d+").Match(doc.DocumentNode.SelectSingleNode(ReviewCount).InnerHtml.Replace(",", "")).Value;

                // The default label applies when the span exists without an aria-label; if the
                // span is missing, the value is null and is only logged.
                var ratingLabel = doc.DocumentNode.SelectSingleNode("//span[contains(@class,'GrWnYc')]")
                    ?.GetAttributeValue("aria-label", "Rated NA out of 5");
                var _ggl_secondScraperValue =
                    doc.DocumentNode.SelectSingleNode("//span[contains(@class,'z5jxId')]")?.InnerText;

                string ovrAvg = doc.DocumentNode.SelectSingleNode(OverAllRating).InnerHtml;
                Log.Verbose("{0} {1}", ratingLabel, _ggl_secondScraperValue);

                // Pages are ordered newestFirst, so everything before the stored latest record is
                // new; returning on the match also stops the lazy parser and skips further pages.
                foreach (var record in ParseGoogleRecords(doc, 0, url, accountId, parameters))
                {
                    if (record.Equals(latest))
                    {
                        return googleReviews;
                    }

                    googleReviews.Add(record);
                }

                Log.Verbose("{0} items scraped", googleReviews.Count);

                // Each pass reads the next-page token from the document just parsed, so the loop
                // ends when a page has no token element or an empty token.
                while (true)
                {
                    var node = doc.DocumentNode.SelectSingleNode("//div[@data-next-page-token]");
                    if (node == null)
                    {
                        break;
                    }
                    var token = node.Attributes["data-next-page-token"]?.Value;
                    if (string.IsNullOrEmpty(token))
                    {
                        break;
                    }
                    // The request keeps the same hexValue and proxy, and only the token changes
                    // from page to page.
                    responseText = AlriVanClient.Instance.GetUsingProxy(GetPaginatedUrl(hexValue, token), webProxy);
                    doc = new HtmlDocument();
                    indexof = responseText.IndexOf(IndexOfResponse);
                    // Together these lines equal responseText.Substring(indexof): the page is cut
                    // at the IndexOfResponse marker in the same way as the first page.
                    strSub = responseText;
                    subIndexof = indexof;
                    sub = strSub.Substring(subIndexof, strSub.Length - subIndexof);
                    doc.LoadHtml(sub);


                    foreach (var record in ParseGoogleRecords(doc, 0, url, accountId, parameters))
                    {
                        if (record.Equals(latest))
                        {
                            return googleReviews;
                        }

                        googleReviews.Add(record);
                    }

                    Log.Verbose("{0} items scraped", googleReviews.Count);
                }
                return googleReviews;
            }
            catch (Exception ex)
            {
                // Partial results are dropped, so a failure on a later page does not insert an
                // incomplete run.
                googleReviews.Clear();
                Log.Error(ex, "Failed to google scrap");
            }

            return googleReviews;
        }

        /// <summary>
        /// Asks for the first page, starting at index 0 with at most 20 reviews sorted newest
        /// first; hexValue fills the part of feature_id after "0x0%3A0x", where %3A is an encoded
        /// colon.
        /// </summary>
        private string GetInitialUrl(string hexValue)
        {
            return
                $"{_googleUrl}/async/reviewDialog?ei=AK-CWoS-H4f4vATi1ZfgDQ&async=feature_id:0x0%3A0x{hexValue},review_source:All%20reviews,sort_by:newestFirst,start_index:0,partner_start_index:0,is_owner:false,filter_text:,async_id_prefix:,_pms:s,_fmt:pc,max_num:20";
        }

        /// <summary>
        /// Same request as GetInitialUrl except that next_page_token replaces start_index, so the
        /// server decides where the page begins.
        /// </summary>
        private string GetPaginatedUrl(string hexValue, string token)
        {
            return
                $"{_googleUrl}/async/reviewDialog?ei=AK-CWoS-H4f4vATi1ZfgDQ&async=feature_id:0x0%3A0x{hexValue},review_source:All%20reviews,sort_by:newestFirst,next_page_token:{token},partner_start_index:0,is_owner:false,filter_text:,async_id_prefix:,_pms:s,_fmt:pc,max_num:20";

        }
        /// <summary>
        /// Returns true for a missing URL or a completed scrape and false only when an exception
        /// escapes, for example from the database calls.
        /// </summary>
        protected override bool Process(SocialMediaUrlModel item)
        {
            try
            {
                if (string.IsNullOrEmpty(item.Url))
                {
                    Log.Debug("Web url is empty for account id: {0}", item.AccountID);
                    return true;
                }

                // These properties are attached to every log event written inside the block,
                // including those from GoogleScraping, and are removed when the block ends.
                using (LogContext.PushProperty("AccountID", item.AccountID))
                using (LogContext.PushProperty("BigID", item.BigID))
                using (LogContext.PushProperty("WebUrl", item.Url))
                {
                    var latest = DatabaseAccess.Instance.GetLatestGoogleRecord(item.AccountID);
                    // GoogleScraping yields newest first, so reversing it inserts the oldest new
                    // review first and the newest last.
                    var records = GoogleScraping(item.AccountID, item.Url, latest).Reverse().ToList();

                    Log.Debug("{0} new records found", records.Count);
                    if (records.Count > 0)
                    {
                        DatabaseAccess.Instance.InsertGoogleRecords(records);
                    }
                    var count = DatabaseAccess.Instance.GetGoogleCount(item.AccountID);
                    Log.Verbose("{0} records in database", count);
                }
                return true;
            }
            catch (Exception ex)

            {
                Log.Error(ex, "Failed to process item");
                return false;
            }
        }

        /// <summary>
        /// Only URLs stored under the Google scrape constant are processed by this job.
        /// </summary>
        protected override IList<SocialMediaUrlModel> GetItems() =>
            DatabaseAccess.Instance.GetScrapingUrls(ScrapConstants.Google);

        /// <summary>
        /// This is a lazy iterator, so nothing is parsed until the caller enumerates it, and a
        /// caller that stops early leaves the remaining nodes unparsed. The id parameter is not
        /// read. Each field is read only when its paired "*HtmlDoc" expression finds a node, which
        /// serves as a presence check.
        /// </summary>
        public IEnumerable<GoogleModel> ParseGoogleRecords(HtmlDocument doc, int id, string Url, int AccountID, ScrapUrlParameterResponse[] parameters)
        {
            var getReviews = parameters.FirstOrDefault(x => x.ScrapeParam == "getReviews")?.ScrapeValue;
            var AuthorHtmlDoc = parameters.FirstOrDefault(x => x.ScrapeParam == "AuthorHtmlDoc")?.ScrapeValue;
            var drAuthor = parameters.FirstOrDefault(x => x.ScrapeParam == "Author")?.ScrapeValue;
            var DateHtmlDoc = parameters.FirstOrDefault(x => x.ScrapeParam == "DateHtmlDoc")?.ScrapeValue;
            var drDate = parameters.FirstOrDefault(x => x.ScrapeParam == "Date")?.ScrapeValue;
            var StarRatingHtmlDoc = parameters.FirstOrDefault(x => x.ScrapeParam == "StarRatingHtmlDoc")?.ScrapeValue;
            var drStarRating = parameters.FirstOrDefault(x => x.ScrapeParam == "StarRating")?.ScrapeValue;
            var Attributes = parameters.FirstOrDefault(x => x.ScrapeParam == "Attributes")?.ScrapeValue;
            var DescriptionHtmlDoc = parameters.FirstOrDefault(x => x.ScrapeParam == "DescriptionHtmlDoc")?.ScrapeValue;
            var drDescription = parameters.FirstOrDefault(x => x.ScrapeParam == "Description")?.ScrapeValue;
            var DescriptionElseHtmlDoc = parameters.FirstOrDefault(x => x.ScrapeParam == "DescriptionElseHtmlDoc")?.ScrapeValue;
            var DescriptionElse = parameters.FirstOrDefault(x => x.ScrapeParam == "DescriptionElse")?.ScrapeValue;
            string Author = string.Empty;
            string Date = string.Empty;
            string StarRating = string.Empty;
            string Description = string.Empty;

            // SelectNodes returns null when nothing matches, so a page without reviews yields no
            // records instead of throwing.
            HtmlNodeCollection reviewNodes = doc.DocumentNode.SelectNodes(getReviews);
            if (reviewNodes == null)
            {
                yield break;
            }

            // Loading each review's inner HTML into its own document makes an expression that
            // starts with "//" search only that review, not the whole page; one document is reused
            // for every review.
            var reviewDoc = new HtmlDocument();
            foreach (var reviewNode in reviewNodes)
            {
                reviewDoc.LoadHtml(reviewNode.InnerHtml);

                if (reviewDoc.DocumentNode.SelectSingleNode(AuthorHtmlDoc) != null)
                {
                    Author = reviewDoc.DocumentNode.SelectSingleNode(drAuthor).InnerHtml;
                }

                if (reviewDoc.DocumentNode.SelectSingleNode(DateHtmlDoc) != null)
                {
                    Date = reviewDoc.DocumentNode.SelectSingleNode(drDate).InnerHtml;
                }

                if (reviewDoc.DocumentNode.SelectSingleNode(StarRatingHtmlDoc) != null)
                {
                    // The attribute named by the Attributes parameter holds a text label, and only
                    // its first run of digits is kept, so "Rated 4.0 out of 5" gives "4".
                    StarRating = reviewDoc.DocumentNode.SelectSingleNode(drStarRating).Attributes[Attributes].Value;
                    StarRating = Regex.Match(StarRating, "\\d+").Value;
                }

                // The primary description expression wins, and the DescriptionElse expression is
                // tried only when the primary presence check finds nothing.
                if (reviewDoc.DocumentNode.SelectSingleNode(DescriptionHtmlDoc) != null)
                {
                    Description = reviewDoc.DocumentNode.SelectSingleNode(drDescription).InnerHtml;
                }

                else if (reviewDoc.DocumentNode.SelectSingleNode(DescriptionElseHtmlDoc) != null)
                {
                    Description = reviewDoc.DocumentNode.SelectSingleNode(DescriptionElse).InnerHtml;
                }

                // IsDone starts as false on every scraped record.
                yield return new GoogleModel
                {
                    RequestURL = Url,
                    Name = Author,
                    Date = Date,
                    Rating = StarRating,
                    Comments = Description,
                    AccountId = AccountID,
                    IsDone = false
                };
            }
        }
    }
}
