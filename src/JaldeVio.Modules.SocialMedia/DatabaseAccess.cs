/*
 * Holds the SQL of the social-media jobs: the URLs to scrape per site, bad URLs, and the newest
 * row, the count and the inserts of Google, Yelp and SureCritic reviews per account, plus the VINs
 * still to decode and their results. The private helpers GetLatest, GetCount and InsertReviews
 * share one statement shape across the review tables. They splice a table name and column list
 * into the text, while values go in as parameters. Instance is one shared object with no state of
 * its own.
 */
using System.Collections.Generic;
using System.Linq;
using JaldeVio.Core.Contract.Data;
using JaldeVio.Modules.SocialMedia.Factories;
using JaldeVio.Modules.SocialMedia.Models;

#nullable disable

namespace JaldeVio.Modules.SocialMedia;

/// <summary>
/// The cron jobs' queries on the AutoRepairSMS database; each call goes through a data access that
/// GenericDataFactory creates from the current settings.
/// </summary>
public class DatabaseAccess
{
    public static DatabaseAccess Instance { get; } = new DatabaseAccess();

    /// <summary>
    /// Being an expression-bodied property, Data is evaluated on every use and never stored, so a
    /// method that touched it twice would get two data accesses.
    /// </summary>
    private static IGenericDataAccess Data => GenericDataFactory.Create();

    /// <summary>
    /// Column list shared by the three review tables; Yelp and SureCritic append City and State to
    /// it.
    /// </summary>
    private const string ReviewColumns = "ID, RequestURL, Name, Date, Rating, Comments, AccountId, IsDone";

    /// <summary>
    /// Rows come back ordered by AccountID, so the URLs of one account sit next to each other.
    /// </summary>
    public IList<SocialMediaUrlModel> GetScrapingUrls(string site) =>
        Data.Query<SocialMediaUrlModel>("SELECT BigID, AccountID, SMSite, Url, LastDate FROM SocialMediaUrls WHERE SMSite=@Site ORDER BY AccountID",
            param: new { Site = site }).ToList();

    /// <summary>
    /// Takes the same model that GetScrapingUrls returns, so a failing URL can be written back as
    /// it is; LastDate is not stored.
    /// </summary>
    public void InsertSocialMediaBadUrl(SocialMediaUrlModel item) =>
        Data.Execute("INSERT INTO SocialMediaBadUrls (BigID, AccountID, SMSite, Url) VALUES (@BigID, @AccountID, @SMSite, @Url)", item);

    /// <summary>
    /// GetLatest orders by ID descending and takes TOP 1, so this gives the row with the highest ID
    /// for the account, or null when the account has no Google rows.
    /// </summary>
    public GoogleModel GetLatestGoogleRecord(int accountId) => GetLatest<GoogleModel>("GoogleReviews", ReviewColumns, accountId);

    /// <summary>
    /// Google rows have no City or State, which is why this insert has its own column list instead
    /// of going through InsertReviews.
    /// </summary>
    public void InsertGoogleRecords(IEnumerable<GoogleModel> records) =>
        Data.Execute("INSERT INTO GoogleReviews (RequestURL, Name, Date, Rating, Comments, AccountId, IsDone) VALUES (@RequestURL, @Name, @Date, @Rating, @Comments, @AccountId, @IsDone)", records);

    public int GetGoogleCount(int accountId) => GetCount("GoogleReviews", accountId);

    public YelpModel GetLatestYelpRecord(int accountId) => GetLatest<YelpModel>("YelpReviews", ReviewColumns + ", City, State", accountId);

    public void InsertYelpRecords(IEnumerable<YelpModel> records) => InsertReviews("YelpReviews", records);

    public int GetYelpCount(int accountId) => GetCount("YelpReviews", accountId);

    public SureCriticModel GetLatestSureCriticRecords(int accountId) => GetLatest<SureCriticModel>("SureCriticReviews", ReviewColumns + ", City, State", accountId);

    /// <summary>
    /// Passing SureCriticModel records where InsertReviews takes IEnumerable&lt;YelpModel&gt;
    /// relies on the covariance of IEnumerable, so SureCriticModel must convert to YelpModel, and
    /// both tables get the same columns.
    /// </summary>
    public void InsertSureCriticRecords(IEnumerable<SureCriticModel> records) => InsertReviews("SureCriticReviews", records);

    public int GetSureCriticCount(int accountId) => GetCount("SureCriticReviews", accountId);

    /// <summary>
    /// Stored VINs whose Vin8 and Vin10 pattern has no decoded row yet.
    /// </summary>
    public IEnumerable<VinModel> GetVins() =>
        Data.Query<VinModel>("SELECT v.Vin, v.Vin8, v.Vin10 FROM Vins v WHERE NOT EXISTS (SELECT 1 FROM DecodedVins d WHERE d.Vin8=v.Vin8 AND d.Vin10=v.Vin10) ORDER BY v.ID");

    /// <summary>
    /// Every inserted row removes its Vin8 and Vin10 pair from what GetVins returns, whatever
    /// Success holds, so a failed decode is not offered again. Stored VINs that share one pair also
    /// drop out together. For example, two VINs with the same pair both come back until one decoded
    /// row for that pair is inserted.
    /// </summary>
    public void InsertVin(VinInsertModel item) =>
        Data.Execute("INSERT INTO DecodedVins (Year, AMake, AModel, ASubModel, Vin8, Vin10, Success) VALUES (@Year, @AMake, @AModel, @ASubModel, @Vin8, @Vin10, @Success)", item);

    // The table names below are the fixed ones of this class, never a caller's text.
    private static T GetLatest<T>(string table, string columns, int accountId) =>
        Data.Query<T>($"SELECT TOP 1 {columns} FROM {table} WHERE AccountId=@AccountId ORDER BY ID DESC",
            param: new { AccountId = accountId }).FirstOrDefault();

    /// <summary>
    /// COUNT(*) always yields exactly one row, so First does not throw for an account without
    /// reviews; it returns 0.
    /// </summary>
    private static int GetCount(string table, int accountId) =>
        Data.Query<int>($"SELECT COUNT(*) FROM {table} WHERE AccountId=@AccountId", param: new { AccountId = accountId }).First();

    /// <summary>
    /// Serves the Yelp and SureCritic tables, whose rows carry City and State beside the columns
    /// Google uses.
    /// </summary>
    private static void InsertReviews(string table, IEnumerable<YelpModel> records) =>
        Data.Execute($"INSERT INTO {table} (RequestURL, Name, City, State, Date, Rating, Comments, AccountId, IsDone) VALUES (@RequestURL, @Name, @City, @State, @Date, @Rating, @Comments, @AccountId, @IsDone)", records);
}
