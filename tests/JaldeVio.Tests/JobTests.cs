/*
 * Runs the cron jobs and HTTP clients end to end against the StandIns fixture: its SQL database
 * and the pages served under ServicesUrl. Url reseeding and review reading go straight to the
 * database through the fixture. A scraper test then calls DoWork and checks the stored rows. The
 * last test uses a job subclass that blocks inside DoWork, to check how Start, Stop and
 * ScheduleJob interact.
 */
using JaldeVio.Core;
using JaldeVio.Modules.SocialMedia;
using JaldeVio.Modules.SocialMedia.CronJobs;
using JaldeVio.Modules.SocialMedia.Models;
using Microsoft.Extensions.Configuration;
using Xunit;

namespace JaldeVio.Tests;

[Collection("StandIns")]
public class JobTests
{
    private readonly StandIns _standIns;

    public JobTests(StandIns standIns) => _standIns = standIns;

    /// <summary>
    /// Empties both URL tables, then adds one row per account. BigID is "B" plus the account, so
    /// 301 gives 'B301'. The values are spliced into the SQL text, so a URL must hold no single
    /// quote.
    /// </summary>
    private void Urls(string site, params (int Account, string Url)[] urls)
    {
        _standIns.Sql.RunScript("DELETE FROM SocialMediaUrls; DELETE FROM SocialMediaBadUrls;");
        foreach (var (account, url) in urls)
        {
            _standIns.Sql.RunScript($"INSERT INTO SocialMediaUrls (BigID, AccountID, SMSite, Url) VALUES ('B{account}', {account}, '{site}', '{url}')");
        }
    }

    /// <summary>
    /// Ordering by ID gives the rows in the order they were inserted.
    /// </summary>
    private List<dynamic> Reviews(string table, int account) =>
        _standIns.Query($"SELECT * FROM {table} WHERE AccountId={account} ORDER BY ID").ToList();

    [Fact]
    public void VinDecoder_StoresDecodedAndFailureRows()
    {
        // The first VIN has surrounding spaces and must still decode. The third must fail.
        _standIns.Sql.RunScript("DELETE FROM Vins; DELETE FROM DecodedVins;" +
            "INSERT INTO Vins (Vin, Vin8, Vin10) VALUES (' 1HGCM82633A004352 ', '1HGCM826', '3'), ('5YJ3E1EA7KF317000', '5YJ3E1EA', 'K'), ('1ZZZZ99990A000000', '1ZZZZ999', '0');");

        new CronJobVinDecoder(_standIns.Configuration).DoWork();

        var rows = _standIns.Query("SELECT Year, AMake, AModel, ASubModel, Vin8, Success FROM DecodedVins ORDER BY ID")
            .Select(x => $"{x.Year} {x.AMake} {x.AModel} {x.ASubModel} {x.Vin8} {x.Success}").ToList();
        // A failed decode still stores a row, with Year 0 and empty make, model and submodel. That
        // gives "0", four spaces, then the Vin8.
        Assert.Equal(new[] { "2003 Honda Accord EX 1HGCM826 True", "2019 Tesla Model 3 Long Range 5YJ3E1EA True", "0    1ZZZZ999 False" }, rows);
        // Failure rows count as decoded, so no VIN is left for the next run.
        Assert.Empty(DatabaseAccess.Instance.GetVins());
    }

    [Fact]
    public void RspClient_RefusedLoginThrowsThePortalsMessage()
    {
        var error = Assert.Throws<Exception>(() => RspClient.Instance.Login("rsp-user", "wrong"));
        Assert.Equal("Invalid username or password", error.Message);
    }

    [Fact]
    public void AlriVanClient_SendsItsCredentialsOnlyOverHttpsOrLoopback()
    {
        Assert.NotEmpty(AlriVanClient.Instance.GetRspSettings());

        AppSettings.Configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string> { ["AlriVan:BaseUrl"] = "http://alrivan.invalid/" }).Build();
        try
        {
            // A plain http base URL on a host other than loopback must make the client refuse to
            // send its credentials.
            Assert.Throws<InvalidOperationException>(() => AlriVanClient.Instance.GetRspSettings());
        }
        finally
        {
            // AppSettings.Configuration is static and shared by every test, so it is always
            // restored.
            AppSettings.Configuration = _standIns.Configuration;
        }
    }

    [Fact]
    public void SureCriticScraper_StoresNewReviewsOldestFirstAcrossPages()
    {
        Urls(ScrapConstants.SureCritic, (301, $"{_standIns.ServicesUrl}/surecritic/joes-garage"));
        var job = new CronJobSureCriticScraper(_standIns.Configuration);

        job.DoWork();
        var stored = Reviews("SureCriticReviews", 301);
        // The three reviews span more than one page and are stored oldest first.
        Assert.Equal(new[] { "Lee", "Dan", "Maria" }, stored.Select(x => (string)x.Name));
        Assert.Equal(("Round Rock", "TX", "4.5", "Fair price, it's a good shop."), ((string)stored[1].City, (string)stored[1].State, (string)stored[1].Rating, (string)stored[1].Comments));

        job.DoWork();
        // A second run finds nothing new, so the count stays 3.
        Assert.Equal(3, DatabaseAccess.Instance.GetSureCriticCount(301));
    }

    [Fact]
    public void GoogleScraper_PagesUntilTheLatestStoredReview()
    {
        var url = $"{_standIns.ServicesUrl}/maps/place/Joes+Garage/data=!4m2!1s0x0:0x1a2b3c4d,!8m2";
        Urls(ScrapConstants.Google, (401, url));
        // This stored review is the latest one. The scraper must stop paging when it reaches it
        // and store only Bob and Ann.
        DatabaseAccess.Instance.InsertGoogleRecords(new[] { new GoogleModel { AccountId = 401, RequestURL = url, Name = "Cid", Date = "a month ago", Rating = "4", Comments = "Friendly staff" } });

        new CronJobGoogleScraper(_standIns.Configuration).DoWork();

        Assert.Equal(new[] { "Cid", "Bob", "Ann" }, Reviews("GoogleReviews", 401).Select(x => (string)x.Name));
        Assert.Equal("5", DatabaseAccess.Instance.GetLatestGoogleRecord(401).Rating);
    }

    [Fact]
    public void YelpScraper_PagesTheReviewFeed()
    {
        Urls(ScrapConstants.Yelp, (501, $"{_standIns.ServicesUrl}/biz/joes-garage-austin"));

        new CronJobYelpScraper(_standIns.Configuration).DoWork();

        var stored = Reviews("YelpReviews", 501);
        Assert.Equal(new[] { "Jo M.", "Sam R.", "Pat K." }, stored.Select(x => (string)x.Name));
        Assert.Equal(("Cedar Park", "TX", "3"), ((string)stored[1].City, (string)stored[1].State, (string)stored[1].Rating));
    }

    [Fact]
    public void ScraperBase_RetriesAFailingUrlAndRecordsItAsBad()
    {
        // The URL has no scheme or host, so every fetch fails. The three bad-URL rows show three
        // tries.
        Urls(ScrapConstants.SureCritic, (601, "joes-garage"));

        new CronJobSureCriticScraper(_standIns.Configuration).DoWork();

        Assert.Equal(3, _standIns.Query("SELECT * FROM SocialMediaBadUrls WHERE AccountID=601 AND Url='joes-garage'").Count());
    }

    [Fact]
    public void ShopBossClients_ReturnTheInvoicesOfARange()
    {
        var clients = new Func<DateTime, DateTime, System.Xml.XmlDocument>[]
        {
            (start, end) => new Services.Clients.ShopBossClient(_standIns.Configuration).GetInvoices("SB-1", "key-1", start, end),
            (start, end) => new Services.ShopBoss.ShopBossClient(_standIns.Configuration).GetInvoices("SB-1", "key-1", start, end),
        };
        foreach (var getInvoices in clients)
        {
            var xml = getInvoices(new DateTime(2024, 3, 1), new DateTime(2024, 3, 10));
            Assert.Equal(new[] { "1001" }, xml.SelectNodes("//invoice/number").Cast<System.Xml.XmlNode>().Select(x => x.InnerText));
            // A range with no invoices gives null, not an empty document.
            Assert.Null(getInvoices(new DateTime(2024, 4, 1), new DateTime(2024, 4, 30)));
        }
    }

    [Fact]
    public void Schedule_StartRunsDoWorkAfterFiveSecondsAndStopDuringARunEndsTheSchedule()
    {
        using var job = new CountingJob();
        job.Start();
        // The cron expression never comes due during the test, so this run can only come from
        // Start.
        Assert.True(job.Ran.Wait(TimeSpan.FromSeconds(15)));
        // Stop is called while DoWork is still blocked, so the test checks how a stop during a run
        // is handled.
        job.Stop();
        job.Finish.Release();
        Thread.Sleep(500);
        // The half second gives the released run time to finish. ScheduleJob must not have been
        // called once.
        Assert.Equal(0, job.Scheduled);
    }

    private class CountingJob : CronJobServiceBase
    {
        public SemaphoreSlim Ran { get; } = new(0);

        public SemaphoreSlim Finish { get; } = new(0);

        public int Scheduled { get; private set; }

        /// <summary>
        /// "0 0 1 1 *" fires only at midnight on January 1, so the schedule adds no run of its own.
        /// </summary>
        public CountingJob() : base("0 0 1 1 *", TimeZoneInfo.Utc)
        {
        }

        public override void DoWork(CancellationToken ct = default)
        {
            Ran.Release();
            // Holds the run open until the test releases Finish.
            Finish.Wait();
        }

        protected override void ScheduleJob()
        {
            Scheduled++;
            base.ScheduleJob();
        }
    }
}
