/*
 * Implements the remote-data interface against a server whose address comes from the system
 * settings, using the same XML-RPC proxy interface as the online canteen client. Each method is a
 * direct pass-through with no timeout handling and no try/catch, so exceptions from the proxy
 * reach the caller rather than becoming a Status value.
 */
using System;
using CookComputing.XmlRpc;
using TotalControlLite.Interfaces;
using TotalControlLite.Model;

namespace TotalControlLite.DataGateway
{
    class DataTCXMLRPC : IRemoteData 
    {
        IoocXMLRPC TotalControlProxy;

        Settings _settings;

        public string Name
        {
            get
            {
                return "TotalControlXMLRPC";
            }
        }

        /// <summary>
        /// Settings and its SystemSettings must be non-null, since the address is read from them
        /// without a check.
        /// </summary>
        public DataTCXMLRPC(Settings settings)
        {
            _settings = settings;

            TotalControlProxy = (IoocXMLRPC)XmlRpcProxyGen.Create(typeof(IoocXMLRPC));

            // No web proxy and no timeout are set here, unlike the online canteen client.
            TotalControlProxy.Url = _settings.SystemSettings.SystemAddress;

        }


        public POSLoginResult POSLogin(string Username, string Password, string UserPinNumber)
        {
            POSLoginResult result;

            result = TotalControlProxy.POSLogin(Username, Password, UserPinNumber);

            return result;
            
        }

        public GetPOSMenuItemsResult GetPOSMenuItems(string AuthToken, int SchoolID)
        {
            GetPOSMenuItemsResult result;

            result = this.TotalControlProxy.GetPOSMenuItems(AuthToken, SchoolID);

            return result;
        }

        public GetPOSMenuItemsResultWithBarcode GetPOSMenuItemsWithBarcode(string AuthToken, int SchoolID)
        {
            GetPOSMenuItemsResultWithBarcode result;

            result = this.TotalControlProxy.GetPOSMenuItemsWithBarcode(AuthToken, SchoolID);

            return result;
        }

        public AddOfflinePOSTransactionsResult AddOfflinePOSTransactions(string AuthToken, int SchoolID, OfflineTransactionItem[] Transaction, string OperatorID = "", string LocationID = "", string POSUniqueID = "")
        {
            // Offline uploads are refused; a caller holding this implementation gets
            // NotSupportedException.
            throw new NotSupportedException();
        }


        public GetStudentDetailsResult GetStudentDetails(string AuthToken, int SchoolID, string CardNumber)
        {
            GetStudentDetailsResult result;

            result = this.TotalControlProxy.GetStudentDetails(AuthToken, SchoolID, CardNumber);

            return result;
        }

        public AddPOSTransactionResult AddPOSTransaction(string AuthToken, int SchoolID, int TransactionType, string StudentCardNo, double CashAmount, double CardAmount, OutputStockItem[] StockItems, string OperatorID = "", string LocationID = "", string POSUniqueID = "")
        {
            AddPOSTransactionResult result;

            // Calls the older AddPOSTransaction method, so OperatorID, LocationID and POSUniqueID
            // are accepted but not sent.
            result = TotalControlProxy.AddPOSTransaction(AuthToken, SchoolID, TransactionType, StudentCardNo, CashAmount, 
                                                            CardAmount, StockItems);
            return result;
        }

        public RefundLastPOSTransactionResult RefundLastPOSTransaction(string AuthToken, int SchoolID, int TransactionID)
        {
            RefundLastPOSTransactionResult result;

            result = this.TotalControlProxy.RefundLastPOSTransaction(AuthToken, SchoolID, TransactionID);

            return result;
        }
    }
}
