using System;
using System.Collections.Generic;
using TotalControlLite.DataFunctions;
using TotalControlLite.DataGateway;
using TotalControlLite.Interfaces;
using TotalControlLite.Model;
using TotalControlLite.SQLite;
using Xunit;

namespace TotalControlLite.Tests
{
    /// <summary>
    /// Uploading the offline sales stored by LocalData.
    /// </summary>
    public class OfflineTransactionTests
    {
        private readonly LocalData _local = new LocalData();

        public OfflineTransactionTests()
        {
            TestDatabase.Create();
            for (int i = 0; i < 120; i++)
            {
                _local.InsertOfflineTransaction(DateTime.Now, 1, 0, new[] { new StockItem { StockID = i, Stockprice = 1.50m } });
            }
        }

        [Fact]
        public void SalesGoUpInBatchesOfFiftyAndAreDeleted()
        {
            var service = new UploadService();

            var result = Send(service);

            Assert.Equal(1, result.Status);
            Assert.Equal(new[] { 50, 50, 20 }, service.Batches);
            Assert.Empty(_local.GetOfflineTransactions(1));
        }

        [Fact]
        public void RefusedBatchAndThoseAfterItStay()
        {
            var service = new UploadService { RefuseBatch = 2 };

            var result = Send(service);

            Assert.Equal(-3, result.Status);
            Assert.Equal(new[] { 50, 50 }, service.Batches);
            Assert.Equal(70, _local.GetOfflineTransactions(1).Count);
        }

        [Fact]
        public void AcceptedBatchThatCannotBeDeletedLocallyIsReported()
        {
            SQLLiteDB.ExecuteNonQuery("CREATE TRIGGER KeepSales BEFORE DELETE ON teaOfflineTransaction BEGIN SELECT RAISE(ABORT, 'kept'); END");
            var service = new UploadService();

            var result = Send(service);

            Assert.Equal(-1, result.Status);
            Assert.Equal(new[] { 50 }, service.Batches);
        }

        private AddOfflinePOSTransactionsResult Send(IRemoteData service)
        {
            return new OfflineTransaction(service, _local, new Configuration { SchoolID = 1, AuthToken = "TESTAUTHTOKEN" }, new Settings()).SendOfflineTransactions();
        }

        /// <summary>
        /// Takes offline uploads only, refusing the batch numbered RefuseBatch (from 1).
        /// </summary>
        private class UploadService : IRemoteData
        {
            public List<int> Batches { get; } = new List<int>();
            public int RefuseBatch { get; set; }

            public string Name => "Upload";

            public AddOfflinePOSTransactionsResult AddOfflinePOSTransactions(string AuthToken, int SchoolID, OfflineTransactionItem[] Transaction, string OperatorID = "", string LocationID = "", string POSUniqueID = "")
            {
                Batches.Add(Transaction.Length);
                return new AddOfflinePOSTransactionsResult { Status = Batches.Count == RefuseBatch ? -3 : 1, StatusMsg = string.Empty };
            }

            public POSLoginResult POSLogin(string Username, string Password, string UserPinNumber) => throw new NotSupportedException();
            public GetPOSMenuItemsResult GetPOSMenuItems(string AuthToken, int SchoolID) => throw new NotSupportedException();
            public GetPOSMenuItemsResultWithBarcode GetPOSMenuItemsWithBarcode(string AuthToken, int SchoolID) => throw new NotSupportedException();
            public GetStudentDetailsResult GetStudentDetails(string AuthToken, int SchoolID, string CardNumber) => throw new NotSupportedException();
            public AddPOSTransactionResult AddPOSTransaction(string AuthToken, int SchoolID, int TransactionType, string StudentCardNo, double CashAmount, double CardAmount, OutputStockItem[] StockItems, string OperatorID = "", string LocationID = "", string POSUniqueID = "") => throw new NotSupportedException();
            public RefundLastPOSTransactionResult RefundLastPOSTransaction(string AuthToken, int SchoolID, int TransactionID) => throw new NotSupportedException();
        }
    }
}
