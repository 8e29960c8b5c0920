using System;
using System.Collections.Generic;
using TotalControlLite.DataGateway;
using TotalControlLite.Model;
using TotalControlLite.SQLite;
using Xunit;

namespace TotalControlLite.Tests
{
    /// <summary>
    /// LocalData on a fresh database. Menu holds a WPF brush, so the menu cache is not reached here.
    /// </summary>
    public class LocalDataTests
    {
        private readonly LocalData _local = new LocalData();

        private static readonly StockItem[] Items =
        {
            new StockItem { StockID = 3, Stockprice = 2.50m, VariablePrice = false },
            new StockItem { StockID = 16, Stockprice = 4.20m, VariablePrice = true }
        };

        public LocalDataTests()
        {
            TestDatabase.Create();
        }

        [Fact]
        public void LayersAreStoredAndReplaced()
        {
            Assert.False(_local.DoesLocalDataHaveMenu());

            _local.InsertLayers(new List<Layer> { new Layer { LayerID = 1, LayerName = "Favourites" } }, true);
            _local.InsertLayers(new List<Layer> { new Layer { LayerID = 2, LayerName = "Wraps" }, new Layer { LayerID = 3, LayerName = "Drinks" } }, true);

            var rows = _local.SelectLayers().Rows;
            Assert.Equal(2, rows.Count);
            Assert.Equal("Wraps", rows[0]["LayerName"]);
            Assert.Equal(3, Convert.ToInt32(rows[1]["LayerIndex"]));
            Assert.True(_local.DoesLocalDataHaveMenu());
        }

        [Fact]
        public void FailedLayerInsertIsRolledBackAndTheNextOneWorks()
        {
            SQLLiteDB.ExecuteNonQuery("CREATE TRIGGER NamedLayers BEFORE INSERT ON teaLayer WHEN NEW.LayerName IS NULL BEGIN SELECT RAISE(ABORT, 'no name'); END");

            Assert.ThrowsAny<Exception>(() => _local.InsertLayers(new List<Layer> { new Layer { LayerID = 1, LayerName = "Favourites" }, new Layer { LayerID = 2 } }, true));
            Assert.Equal(0, _local.SelectLayers().Rows.Count);

            _local.InsertLayers(new List<Layer> { new Layer { LayerID = 3, LayerName = "Drinks" } }, true);
            Assert.Equal(1, _local.SelectLayers().Rows.Count);
        }

        [Fact]
        public void OfflineSaleIsStoredReadBackAndDeleted()
        {
            var stored = _local.InsertOfflineTransaction(DateTime.Now, 1, 1, Items);
            _local.InsertOfflineTransaction(DateTime.Now, 2, 0, Items);

            Assert.Equal(1, stored.Status);
            var pending = _local.GetOfflineTransactions(1);
            var sale = Assert.Single(pending);
            Assert.Equal(stored.TransactionID, sale.OfflineTransactionID);
            Assert.Equal(21, sale.TransactionType);
            Assert.Equal(2, sale.StockItems.Length);
            Assert.Equal(4.20, sale.StockItems[1].Price);
            Assert.True(sale.StockItems[1].VariablePrice);

            Assert.True(_local.DeleteOfflineTransactions(1, pending));
            Assert.Empty(_local.GetOfflineTransactions(1));
            Assert.Single(_local.GetOfflineTransactions(2));
        }

        [Fact]
        public void CardTerminalSaleIsHeldFetchedAndCleared()
        {
            Assert.Null(_local.FetchEftposTransaction());

            Assert.True(_local.AddEftposTransaction(1, "2676578212", 0m, 6.70m, Items));

            var held = _local.FetchEftposTransaction();
            Assert.Equal("2676578212", held.CardNumber);
            Assert.Equal(6.70m, held.CardAmount);
            Assert.Equal(2, held.StockItems.Count);
            Assert.True(held.StockItems[1].VariablePrice);
            Assert.True(_local.DeleteEftposTransactions());
            Assert.Null(_local.FetchEftposTransaction());
        }

        [Fact]
        public void SettingsRowKeepsSchoolMenuTimeAndVersion()
        {
            var updated = new DateTime(2026, 3, 4, 12, 30, 0);

            _local.UpdateLastSchoolDetails(7, "Hillview");
            _local.UpdateLastMenuUpdateTime(updated);

            Assert.Equal(7, _local.GetLastSchoolID());
            Assert.Equal("Hillview", _local.GetLastSchoolName());
            Assert.Equal(updated.ToString(), _local.GetLastMenuUpdateDateTime());
            Assert.Equal("1", _local.CheckDatabaseVersion(0));
        }
    }
}
