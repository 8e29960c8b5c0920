/*
 * Declares the operations a point-of-sale client needs from a remote service: login, menu
 * retrieval with or without barcodes, student lookup by card number, live and offline transaction
 * posting, and refund of a transaction by ID. Every method except POSLogin takes an AuthToken and
 * a SchoolID, and Name identifies the implementation.
 */
namespace TotalControlLite.Interfaces
{
    public interface IRemoteData
    {
        string Name { get; }
        POSLoginResult POSLogin(string Username, string Password, string UserPinNumber);
        GetPOSMenuItemsResult GetPOSMenuItems(string AuthToken, int SchoolID);
        GetPOSMenuItemsResultWithBarcode GetPOSMenuItemsWithBarcode(string AuthToken, int SchoolID);
        /// <summary>
        /// The trailing operator, location and device identifiers are optional and default to empty
        /// strings, whereas the XML-RPC proxy accepts them only through its separate V2 methods.
        /// </summary>
        AddOfflinePOSTransactionsResult AddOfflinePOSTransactions(string AuthToken, int SchoolID, OfflineTransactionItem[] Transaction, string OperatorID = "", string LocationID = "", string POSUniqueID = "");
        GetStudentDetailsResult GetStudentDetails(string AuthToken, int SchoolID, string CardNumber);
        AddPOSTransactionResult AddPOSTransaction(string AuthToken, int SchoolID, int TransactionType, string StudentCardNo, double CashAmount, double CardAmount, OutputStockItem[] StockItems, string OperatorID = "", string LocationID = "", string POSUniqueID = "");
        RefundLastPOSTransactionResult RefundLastPOSTransaction(string AuthToken, int SchoolID, int TransactionID);
    }
}
