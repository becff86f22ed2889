/*
 * Reads and writes the SQL Server bookkeeping behind mailbox and RSP user provisioning: facility
 * credentials still to create, mailboxes recorded as created, reset emails sent, usernames and
 * emails flagged invalid, shop snapshots and pending user creations. Every public method opens its
 * own connection from the "CSI" connection string, runs one Dapper command and disposes the
 * connection on return. Dapper buffers query results by default, so callers can enumerate them
 * after the connection is closed. Rows written by InsertEmailCreated feed the left join in
 * SelectCredentialsQuery, which is how created mailboxes are filtered out of
 * GetBluehostCredentials.
 */
using Dapper;
using AlriVan.JaldeVio.WPF.Models;
using JaldeVio.Models;
using JaldeVio.Modules.SocialMedia.Responses;
using Microsoft.Extensions.Configuration;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace AlriVan.JaldeVio.WPF.DataAccesses
{
    public class CsiDataAccess
    {
        /// <summary>
        /// Builds names from ClubCode and the facility number padded to five digits: clientfacnum
        /// 12 gives '00012', so club 4 yields username ACA_ELVIREN400012. The left join on the same
        /// email text drops facilities whose mailbox is already recorded as created, so this
        /// expression must match the RSPEmail values inserted below.
        /// </summary>
        private const string SelectCredentialsQuery = @"SELECT 'ACA_ELVIREN' + cast(f.ClubCode AS VARCHAR) + right('000' + f.clientfacnum, 5) AS RSPUserName
	,'<PASSWORD>' AS RSPPassword
	,'ELVIREN' + cast(f.ClubCode AS VARCHAR) + right('000' + f.clientfacnum, 5) + '@mailhost.example' AS RSPEmail
	,'<PASSWORD>' AS EmailPassword
	,f.facname
FROM csi.dbo.aaafacilities f
--JOIN csi.dbo.ACE_Single_Digit_ClubCode c ON f.clubcode = c.clubcodeint
left join csi.dbo.RSPEmailCreated e on e.RSPEmail='ELVIREN' + cast(f.clubcode AS VARCHAR) + right('000' + f.clientfacnum, 5) + '@mailhost.example'
WHERE acnm LIKE 'aaaaca'
	AND active = 1 and ISNULL(e.IsEmailCreated, 0)=0
ORDER BY RSPUserName ASC";

        /// <summary>
        /// Read once at construction, so later changes to the configuration are not picked up.
        /// </summary>
        private readonly string _connectionString;

        public CsiDataAccess(IConfigurationRoot configuration)
        {
            _connectionString = configuration.GetConnectionString("CSI");
        }

        /// <summary>
        /// Returns a new, unopened connection; Dapper opens a closed connection for the command and
        /// closes it afterwards, and each caller's using disposes it.
        /// </summary>
        private SqlConnection GetConnection()
        {
            return new SqlConnection(_connectionString);
        }

        public IEnumerable<BluehostCredentialsModel> GetBluehostCredentials()
        {
            using var connection = GetConnection();

            // Dapper matches columns to properties without regard to case, so the RSPUserName
            // alias fills a property named RSPUsername.
            return connection.Query<BluehostCredentialsModel>(SelectCredentialsQuery);
        }

        public IEnumerable<BindableRspEmailCreated> GetCreatedEmailList()
        {
            using var connection = GetConnection();

            // Only rows created after a fixed cutoff come back, newest first, while older rows
            // still count in the credentials query's join.
            string sql = "SELECT * FROM csi.dbo.RSPEmailCreated WHERE CreatedOn>'2022-08-17' ORDER BY CreatedOn DESC";

            return connection.Query<BindableRspEmailCreated>(sql);
        }
        public IEnumerable<BluehostCredentialsModel> GetRspResetAccounts()
        {
            using var connection = GetConnection();

            // Result columns of the stored procedure are mapped by name, the same way as in
            // GetBluehostCredentials.
            return connection.Query<BluehostCredentialsModel>("[csi].[dbo].[ToResetRspEmails]", commandType: CommandType.StoredProcedure);
        }

        public bool InsertEmailCreated(string email)
        {
            using var connection = GetConnection();

            // Only RSPEmail is set, so IsEmailCreated, which decides whether the facility drops
            // out of GetBluehostCredentials, is left to the table.
            return connection.Execute("INSERT INTO RSPEmailCreated (RSPEmail) VALUES (@Email)", new { Email = email }) > 0;
        }

        public bool InsertEmailCreated(IEnumerable<string> emails)
        {
            using var connection = GetConnection();

            // Dapper runs the insert once per email and sums the affected rows, so an empty
            // sequence returns false; no transaction is used, so a failure midway keeps the rows
            // already inserted.
            return connection.Execute("INSERT INTO RSPEmailCreated (RSPEmail) VALUES (@Email)", emails.Select(email => new { Email = email })) > 0;
        }
        public IEnumerable<string> GetCreatedEmails()
        {
            using var connection = GetConnection();

            return connection.Query<string>("SELECT RSPEmail FROM RSPEmailCreated");
        }

        public bool DeleteEmailCreated(string email)
        {
            using var connection = GetConnection();

            // Removes every row with that email, so the facility can reappear in the credentials
            // query.
            return connection.Execute("DELETE FROM RSPEmailCreated WHERE RSPEmail=@Email", new { Email = email }) > 0;
        }

        public bool InsertEmailSent(string username)
        {
            using var connection = GetConnection();

            // Returns true when the row was inserted.
            return connection.Execute("INSERT INTO RspResetEmailSent (RSPUsername) VALUES (@Username)", new { Username = username }) > 0;
        }

        public bool RemoveEmailSent(string username)
        {
            using var connection = GetConnection();

            // Deletes all rows for that username and returns true if any matched.
            return connection.Execute("DELETE FROM RspResetEmailSent WHERE RSPUsername=@Username", new { Username = username }) > 0;
        }

        public bool InsertInvalidRspUsername(string username, bool isValid)
        {
            using var connection = GetConnection();

            // The flag is stored inverted: isValid true writes IsInvalid 0 and false writes 1.
            return connection.Execute("INSERT INTO InvalidRSPUsername (RSPUsername, IsInvalid) VALUES (@Username, @IsInvalid)", new { Username = username, IsInvalid = !isValid }) > 0;
        }

        public IEnumerable<KeyValuePair<string, bool>> GetInvalidRspUsernames()
        {
            using var connection = GetConnection();

            // The Key and Value aliases let Dapper build each pair; a repeated username comes back
            // as separate pairs, which would make ToDictionary throw.
            return connection.Query<KeyValuePair<string, bool>>("SELECT RSPUsername as [Key], IsInvalid as [Value] FROM InvalidRSPUsername");
        }

        public bool RemoveInvalidUsername(string username)
        {
            using var connection = GetConnection();

            return connection.Execute("DELETE FROM InvalidRSPUsername WHERE RSPUsername=@Username", new { Username = username }) > 0;
        }
        /// <summary>
        /// With the default isValid false, passing only an email stores IsInvalid 1.
        /// </summary>
        public bool InsertInvalidRspEmail(string email, bool isValid = false)
        {
            using var connection = GetConnection();

            return connection.Execute("INSERT INTO InvalidRSPEmail (RSPEmail, IsInvalid) VALUES (@Email, @IsInvalid)", new { Email = email, IsInvalid = !isValid }) > 0;
        }

        public IEnumerable<KeyValuePair<string, bool>> GetInvalidRspEmails()
        {
            using var connection = GetConnection();

            return connection.Query<KeyValuePair<string, bool>>("SELECT RSPEmail as [Key], IsInvalid as [Value] FROM InvalidRSPEmail");
        }

        public bool RemoveInvalidEmail(string email)
        {
            using var connection = GetConnection();

            return connection.Execute("DELETE FROM InvalidRSPEmail WHERE RSPEmail=@Email", new { Email = email }) > 0;
        }

        public int InsertShops(IEnumerable<ShopDetailResponse> shops)
        {
            using var connection = GetConnection();

            var sql = @"INSERT INTO RspShops (ClubCode, ShopID, Name, City, State, ZipCode, Address1) VALUES (@ClubCode, @ShopID, @Name, @City, @State, @ZipCode, @Address1)";

            // Runs the insert once per shop, binding parameters by property name, and returns the
            // total rows inserted, 0 for an empty sequence.
            return connection.Execute(sql, shops);
        }

        public IEnumerable<ShopDetailResponse> GetShopsForCompare()
        {
            using var connection = GetConnection();

            // Only ShopID is selected, so every other ShopDetailResponse property keeps its
            // default.
            var sql = @"SELECT ShopID FROM RspShops";

            return connection.Query<ShopDetailResponse>(sql);
        }

        public IEnumerable<CreateRspUserModel> GetRspUsersToCreate()
        {
            using var connection = GetConnection();

            // Pending rows have IsCreated 0, and SetRspUserAsCreated sets it to 1, which drops
            // that user from the next call's result.
            var sql = @"SELECT * FROM [CreateRspUser] WHERE IsCreated=0";

            return connection.Query<CreateRspUserModel>(sql);
        }

        public int SetRspUserAsCreated(string username)
        {
            using var connection = GetConnection();

            // Updates every row with that username and stamps it with the server's current time;
            // the count is 0 when the username is unknown.
            var sql = "UPDATE [CreateRspUser] SET ISCREATED=1, CreatedOn=CURRENT_TIMESTAMP WHERE [Username]=@Username";

            return connection.Execute(sql, new { Username = username });
        }
    }
}
