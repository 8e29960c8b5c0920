using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using TotalControlLite.Model;

namespace TotalControlLite.Interfaces
{
    /// <summary>
    /// The local database and menu cache, as the start-up, the menu download, the offline upload
    /// and the screens use it.
    /// </summary>
    public interface ILocalData
    {
        bool DoesDatabaseExist(string path);
        void SetupLocalData();
        ObservableCollection<Layer> GetLocalLayerData();
        ObservableCollection<Menu> GetLocalMenuData(int LayerID);
        bool DoesLocalDataHaveMenu();
        void InsertLayers(List<Layer> Layers, bool TruncateTable);
        void InsertMenu(List<Menu> MenuItems, bool TruncateTable);
        void UpdateLastSchoolDetails(int schoolID, string schoolName);
        int GetLastSchoolID();
        AddPOSTransactionResult InsertOfflineTransaction(DateTime transactionDate, int schoolID, int transactionType, StockItem[] stockItem);
        List<OfflineTransactionItem> GetOfflineTransactions(int SchoolID);
        bool DeleteOfflineTransactions(int SchoolID, List<OfflineTransactionItem> transactions);
    }
}
