/*
 * Describes the XML-RPC wire contract for the CookComputing XML-RPC.NET library, which builds a
 * client proxy at runtime from this interface rather than needing a hand-written class. Inheriting
 * IXmlRpcProxy gives that proxy its connection settings, such as the target URL. The methods
 * mirror IRemoteData, except that transaction posting is split into a base call and a V2 call that
 * also carries operator, location and device IDs.
 */
using System.Net.Sockets;
using System.Net.Security;
using CookComputing.XmlRpc;

namespace TotalControlLite.Interfaces {
    public interface IoocXMLRPC : IXmlRpcProxy {
        #region Methods available through XML-RPC

        /// <summary>
        /// The attribute string is the method name sent to the server, so renaming the C# method is
        /// harmless but editing the string changes the remote call.
        /// </summary>
        [XmlRpcMethod("POSLogin")]
        POSLoginResult POSLogin(string Username, string Password, string UserPinNumber);

        [XmlRpcMethod("GetPOSMenuItems")]
        GetPOSMenuItemsResult GetPOSMenuItems(string AuthToken, int SchoolID);

        [XmlRpcMethod("GetPOSMenuItemsWithBarcode")]
        GetPOSMenuItemsResultWithBarcode GetPOSMenuItemsWithBarcode(string AuthToken, int SchoolID);

        [XmlRpcMethod("AddOfflinePOSTransactions")]
        AddOfflinePOSTransactionsResult AddOfflinePOSTransactions(string AuthToken, int SchoolID, OfflineTransactionItem[] Transaction);

        /// <summary>
        /// Unlike IRemoteData, these identifiers are required here, so callers must choose
        /// explicitly between this and the base call.
        /// </summary>
        [XmlRpcMethod("AddOfflinePOSTransactionsV2")]
        AddOfflinePOSTransactionsResult AddOfflinePOSTransactionsV2(string AuthToken, int SchoolID, OfflineTransactionItem[] Transaction, string OperatorID, string LocationID, string POSUniqueID);

        [XmlRpcMethod("GetStudentDetails")]
        GetStudentDetailsResult GetStudentDetails(string AuthToken, int SchoolID, string StudentCardNo);

        [XmlRpcMethod("AddPOSTransaction")]
        AddPOSTransactionResult AddPOSTransaction(string AuthToken, int SchoolID, int TransactionType, string StudentCardNo, double CashAmount, double CardAmount, OutputStockItem[] StockItems);

        [XmlRpcMethod("AddPOSTransactionV2")]
        AddPOSTransactionResult AddPOSTransactionV2(string AuthToken, int SchoolID, int TransactionType, string StudentCardNo, double CashAmount, double CardAmount, OutputStockItem[] StockItems, string OperatorID, string LocationID, string POSUniqueID);

        [XmlRpcMethod("RefundLastPOSTransaction")]
        RefundLastPOSTransactionResult RefundLastPOSTransaction(string AuthToken, int SchoolID, int TransactionID);
        #endregion

    }
}
