/*
 * Plain value structs that carry the canteen service's login, menu, sale, refund and
 * offline-upload results, plus the stock and offline-sale items inside them. Each result pairs a
 * Status code with a StatusMsg; the view model treats Status 1 as success and shows StatusMsg to
 * the operator otherwise.
 */
using System;

namespace TotalControlLite.Interfaces
{
    /// <summary>
    /// Results and items exchanged with the canteen service. The XML-RPC proxy maps each public
    /// field to a struct member of the same name.
    /// </summary>
    public struct POSLoginResult
    {
        /// <summary>
        /// The login screen reads 1 as an online login and -1 as an unreachable service, which
        /// becomes an offline login only when a menu is already cached; any other value keeps the
        /// login screen up.
        /// </summary>
        public int Status;
        public string StatusMsg;
        public string AuthToken;
        /// <summary>
        /// An online login copies SchoolID and AuthToken into the session Configuration that every
        /// later remote call sends.
        /// </summary>
        public int SchoolID;
        public string SchoolName;
        public string ABN;
    }

    public struct LayersCollectionItem
    {
        public int LayerID;
        public string LayerName;
    }

    public struct MenuItemCollectionItem
    {
        public int LayerID;
        public int StockID;
        public string StockName;
        /// <summary>
        /// Prices travel as double here, while the local model keeps decimal; the view model
        /// converts the decimal sale prices to double when it builds a sale.
        /// </summary>
        public double Price;
        public int ButtonPosition;
        public string RGBNumber;
        public bool VariablePrice;
    }

    public struct MenuItemCollectionItemWithBarcode
    {
        public int LayerID;
        public int StockID;
        public string StockName;
        public double Price;
        public int ButtonPosition;
        public string RGBNumber;
        public bool VariablePrice;
        public string Barcode;
    }

    public struct GetPOSMenuItemsResult
    {
        public int Status;
        public string StatusMsg;
        public LayersCollectionItem[] Layers;
        public MenuItemCollectionItem[] MenuItems;
    }

    /// <summary>
    /// Login asks for this barcode form of the menu through MenuData.GetMenuData, not the plain
    /// GetPOSMenuItemsResult.
    /// </summary>
    public struct GetPOSMenuItemsResultWithBarcode
    {
        public int Status;
        public string StatusMsg;
        public LayersCollectionItem[] Layers;
        public MenuItemCollectionItemWithBarcode[] MenuItems;
    }

    public struct AddOfflinePOSTransactionsResult
    {
        public int Status;
        public string StatusMsg;
    }

    public struct OutputStockItem
    {
        public int StockID;
        public double Price;
        public bool VariablePrice;
    }

    /// <summary>
    /// Offline sales are stored locally, listed per school by GetOfflineTransactions and removed by
    /// DeleteOfflineTransactions once they have been sent.
    /// </summary>
    public struct OfflineTransactionItem
    {
        public int OfflineTransactionID;
        public DateTime TransactionDate;
        public int TransactionType;
        public OutputStockItem[] StockItems;
    }

    public struct GetStudentDetailsResult
    {
        public int Status;
        public string StatusMsg;
        public double StudentBalance;
        public string StudentName;
        public string Details;
    }

    public struct AddPOSTransactionResult
    {
        public int Status;
        public string StatusMsg;
        /// <summary>
        /// The view model keeps this id from the last online sale and passes it to the refund call.
        /// </summary>
        public int TransactionID;
        public double StudentBalance;
    }

    public struct RefundLastPOSTransactionResult
    {
        public int Status;
        public string StatusMsg;
    }
}
