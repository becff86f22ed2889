/*
 * Copies ShopBoss customers, repair orders and vehicles into three tables of the
 * "AutoRepairSMSTransferInfo" database. For each Bigid it can also read back the distinct ids
 * already stored. Each entity has a batch insert and a lookup, and every method opens its own
 * connection. Errors are logged and swallowed: inserts return -1 and lookups return an empty
 * sequence, so a failed lookup looks the same as a Bigid with no rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dapper;
using JaldeVio.Services.Models.ShopBoss;
using Microsoft.Extensions.Configuration;
using Serilog;
using System.Data.SqlClient;

namespace JaldeVio.DataAccesses
{
    public class AutoRepairSMSTransferInfoDataAccess
    {
        private readonly string _connectionString;

        public AutoRepairSMSTransferInfoDataAccess(IConfigurationRoot configuration)
        {
            _connectionString = configuration.GetConnectionString("AutoRepairSMSTransferInfo");
        }

        private SqlConnection GetConnection()
        {
            return new SqlConnection(_connectionString);
        }

        /// <summary>
        /// Dapper runs the INSERT once per item and returns the sum of affected rows, so an empty
        /// batch gives 0 and three customers give 3. No transaction wraps the loop: if the second
        /// row fails, the first stays inserted and the method still returns -1.
        /// </summary>
        public int InsertCustomers(IEnumerable<CustomerModel> items)
        {
            try
            {
                using var connection = GetConnection();
                return connection.Execute(
                    @"INSERT INTO [ShopBoss_Customers]
           ([CustomerID]
           ,[CustomerFirst]
           ,[CustomerLast]
           ,[CustomerAddress]
           ,[CustomerCity]
           ,[CustomerState]
           ,[CustomerZip]
           ,[CustomerPhone]
           ,[CellPhone]
           ,[email]
           ,[Bigid]
           ,[IsDone])
     VALUES
           (@CustomerID
           ,@CustomerFirst
           ,@CustomerLast
           ,@CustomerAddress
           ,@CustomerCity
           ,@CustomerState
           ,@CustomerZip
           ,@CustomerPhone
           ,@CellPhone
           ,@Email
           ,@Bigid
           ,@IsDone)", items);
            }
            catch (Exception e)
            {
                Log.Error(e, "Failed to insert customer");
                return -1;
            }
        }

        /// <summary>
        /// Returns one CustomerModel per distinct CustomerID for the given bigId, with only
        /// CustomerID filled in. Dapper buffers rows by default, so the sequence is fully read
        /// before the using disposes the connection.
        /// </summary>
        public IEnumerable<CustomerModel> GetCustomerIDs(string bigId)
        {
            try
            {
                using var connection = GetConnection();
                return connection.Query<CustomerModel>(
                    @"SELECT DISTINCT(CustomerID) as [CustomerID] FROM [ShopBoss_Customers] WHERE BigId=@BigID",
                    new {BigID = bigId});
            }
            catch (Exception e)
            {
                // A failed read is logged only at Debug level.
                Log.Debug(e, "Failed to get unique customer ids");
                return Enumerable.Empty<CustomerModel>();
            }
        }

        /// <summary>
        /// Same batch behaviour as InsertCustomers: one INSERT per item, summed affected rows, and
        /// -1 on the first failure, with earlier rows left in place.
        /// </summary>
        public int InsertRepairOrders(IEnumerable<RepairOrderModel> items)
        {
            try
            {
                using var connection = GetConnection();
                return connection.Execute(
                    @"INSERT INTO [dbo].[ShopBoss_RepairOrders]
           ([ROID]
           ,[CustomerID]
           ,[VehID]
           ,[TotalRO]
           ,[VehicleMiles]
           ,[MilesOut]
           ,[DateIn]
           ,[TimeIn]
           ,[Bigid]
           ,[IsDone])
     VALUES
           (@ROID
           ,@CustomerID
           ,@VehID
           ,@TotalRO
           ,@VehicleMiles
           ,@MilesOut
           ,@DateIn
           ,@TimeIn
           ,@Bigid
           ,@IsDone)", items);
            }
            catch (Exception e)
            {
                Log.Error(e, "Failed to insert repair orders");
                return -1;
            }
        }

        /// <summary>
        /// Yields RepairOrderModel objects carrying only ROID, one per distinct repair order stored
        /// for bigId.
        /// </summary>
        public IEnumerable<RepairOrderModel> GetRepairOrderIds(string bigId)
        {
            try
            {
                using var connection = GetConnection();
                return connection.Query<RepairOrderModel>(
                    @"SELECT DISTINCT(ROID) as [ROID] FROM [ShopBoss_RepairOrders] WHERE BigId=@BigID",
                    new { BigID = bigId });
            }
            catch (Exception e)
            {
                Log.Debug(e, "Failed to get unique repair order ids");
                return Enumerable.Empty<RepairOrderModel>();
            }
        }

        /// <summary>
        /// Batch insert of vehicles, with the same per-item execution and the same -1 result on
        /// error as the other inserts.
        /// </summary>
        public int InsertVehicles(IEnumerable<VehicleModel> items)
        {
            try
            {
                using var connection = GetConnection();
                return connection.Execute(
                    @"INSERT INTO [dbo].[ShopBoss_Vehicles]
           ([VehID]
           ,[CustomerID]
           ,[VehYear]
           ,[VehMake]
           ,[VehModel]
           ,[VehLicense]
           ,[VehState]
           ,[Vin]
           ,[VehEngine]
           ,[Bigid]
           ,[IsDone])
     VALUES
           (@VehID
           ,@CustomerID
           ,@VehYear
           ,@VehMake
           ,@VehModel
           ,@VehLicense
           ,@VehState
           ,@Vin
           ,@VehEngine
           ,@BigID
           ,@IsDone)", items);
            }
            catch (Exception e)
            {
                Log.Error(e, "Failed to insert repair orders");
                return -1;
            }
        }

        /// <summary>
        /// Yields VehicleModel objects carrying only VehID, one per distinct vehicle stored for
        /// bigId; errors give an empty sequence.
        /// </summary>
        public IEnumerable<VehicleModel> GetVehicleIds(string bigId)
        {
            try
            {
                using var connection = GetConnection();
                return connection.Query<VehicleModel>(
                    @"SELECT DISTINCT(VehID) as [VehID] FROM [ShopBoss_Vehicles] WHERE BigId=@BigID",
                    new {BigID = bigId});
            }
            catch (Exception e)
            {
                Log.Debug(e, "Failed to get unique repair order ids");
                return Enumerable.Empty<VehicleModel>();
            }
        }
    }
}
