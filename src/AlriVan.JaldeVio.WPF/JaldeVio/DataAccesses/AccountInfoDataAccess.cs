/*
 * Loads account records with Dapper from the "AccountInfo" database: every Shop4DAccountdetail
 * row, or only the accounts that hold both a ShopBoss shop id and a key. Each call opens its own
 * short-lived connection and maps columns to model properties by name.
 */
using System.Linq;
using Dapper;
using AlriVan.JaldeVio.WPF.Models.ShopBoss;
using JaldeVio.Services.Models.Shop4D;
using Microsoft.Extensions.Configuration;
using System.Data.SqlClient;

namespace JaldeVio.DataAccesses
{
    public class AccountInfoDataAccess
    {
        private readonly string _connectionString;

        public AccountInfoDataAccess(IConfigurationRoot configuration)
        {
            _connectionString = configuration.GetConnectionString("AccountInfo");
        }

        private SqlConnection GetConnection()
        {
            return new SqlConnection(_connectionString);
        }

        public AccountInfoModel[] GetShop4DAccount()
        {
            using var connection = GetConnection();
            return connection.Query<AccountInfoModel>(
                "Select AccountFullName,companyid,username,password,bigid from Shop4DAccountdetail").ToArray();
        }

        public AccountDetailBindableBase[] GetShopBossAccounts()
        {
            using var connection = GetConnection();
            // isnull folds NULL into blank, so rows with either column NULL or blank are dropped,
            // and V2Reports..Accounts reads another database's default schema.
            var sql = "SELECT BigID,ShopBossShopID,ShopBossKey FROM V2Reports..Accounts WHERE isnull(ShopBossShopID,'')<>'' AND isnull(ShopBossKey,'')<>''";
            return connection.Query<AccountDetailBindableBase>(sql).ToArray();
        }
    }
}
