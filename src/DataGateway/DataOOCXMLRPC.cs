/*
 * Talks to the remote canteen service through an XML-RPC proxy built once per instance, and
 * implements the remote-data interface used by the rest of the program. The constructor fixes the
 * endpoint, routes traffic through a configured web proxy when the settings enable one, and starts
 * with the short timeout. Each method forwards its arguments to the matching proxy call and hands
 * back the reply object, whose Status field carries success or failure. The proxy's Timeout is
 * state shared by every call on the instance, which is why each method sets it on entry.
 */
using System;
using CookComputing.XmlRpc;
using TotalControlLite.Interfaces;
using TotalControlLite.Model;
using System.Net;

namespace TotalControlLite.DataGateway
{
    /// <summary>
    /// Client for the online canteen service over XML-RPC. Every call except
    /// AddOfflinePOSTransactions turns an exception into Status -2 with the exception message, so
    /// callers check Status instead of catching. Each call sets the timeout it needs first, so a 20
    /// s timeout left by an earlier call does not carry over.
    /// AddPOSTransaction gives Status -1 instead, as a sale is not to be sent twice.
    /// </summary>
    public class DataOOCXMLRPC : IRemoteData 
    {
        /// <summary>
        /// Generated proxy shared by every method; its Url, Proxy and Timeout are all set on this
        /// one object.
        /// </summary>
        IoocXMLRPC OOCProxy;

        Settings _settings;

        public DataOOCXMLRPC(Settings settings)
        {
            _settings = settings;

            OOCProxy = (IoocXMLRPC)XmlRpcProxyGen.Create(typeof(IoocXMLRPC));

            OOCProxy.Url = "https://app.canteen-service.example/POS/xmlrpc/OOCPosService.ashx";


            // With null settings no web proxy is configured and the service is reached directly.
            if (_settings != null)
            {
                if (_settings.ProxySettings.ProxyEnabled == true)
                {
                    WebProxy proxy = new WebProxy();

                    // ProxyAddress must be an absolute URI, or the Uri constructor throws and
                    // construction fails.
                    proxy.Address = new Uri(_settings.ProxySettings.ProxyAddress);

                    proxy.Credentials = new NetworkCredential(_settings.ProxySettings.ProxyUsername, _settings.ProxySettings.ProxyPassword);

                    OOCProxy.Proxy = proxy;
                }
            }

            this.SetShortTimeout();
        }

        public string Name
        {
            get
            {
                return "PribeZoXMLRPC";
            }
        }

        public object GetVersionUpdate(string CurrentClientVersion)
        {
            return "Im the OOCXMLRPC Version";
        }

        public POSLoginResult POSLogin(string Username, string Password, string UserPinNumber)
        {
            this.SetShortTimeout();

            POSLoginResult result = new POSLoginResult();

            try
            {
                result = this.OOCProxy.POSLogin(Username, Password, UserPinNumber);

                return result;
            }
            catch(Exception e)
            {
                // Starts from a fresh result so the catch block has an object to fill; a
                // successful call replaces it with the server's reply.
                result.Status = -2;
                result.StatusMsg = e.Message.ToString();
                return result;
            }

        }

        public GetPOSMenuItemsResult GetPOSMenuItems(string AuthToken, int SchoolID)
        {
            // The long timeout is reset to short only after a successful reply; after an exception
            // it stays at 20 s until the next call sets its own.
            this.SetLongTimeout();

            GetPOSMenuItemsResult result = new GetPOSMenuItemsResult();

            try
            {
                result = this.OOCProxy.GetPOSMenuItems(AuthToken,SchoolID);
                this.SetShortTimeout();
                return result;
            }
            catch (Exception e)
            {
                result.Status = -2;
                result.StatusMsg = e.Message.ToString();
                return result;
            }
    }

        public GetPOSMenuItemsResultWithBarcode GetPOSMenuItemsWithBarcode(string AuthToken, int SchoolID)
        {
            this.SetLongTimeout();

            GetPOSMenuItemsResultWithBarcode result = new GetPOSMenuItemsResultWithBarcode();

            try
            {
                result = this.OOCProxy.GetPOSMenuItemsWithBarcode(AuthToken, SchoolID);
                this.SetShortTimeout();
                return result;
            }
            catch (Exception e)
            {
                result.Status = -2;
                result.StatusMsg = e.Message.ToString();
                return result;
            }
        }

        /// <summary>
        /// A failure leaves the timeout at 20 s, since the reset to short is skipped along with the
        /// return.
        /// </summary>
        public AddOfflinePOSTransactionsResult AddOfflinePOSTransactions(string AuthToken, int SchoolID, OfflineTransactionItem[] Transaction, string OperatorID = "", string LocationID = "", string POSUniqueID = "")
        {
            this.SetLongTimeout();

            AddOfflinePOSTransactionsResult result;

            // Uses the V2 remote method, which also carries the operator, location and device
            // identifiers; they default to empty strings.
            result = this.OOCProxy.AddOfflinePOSTransactionsV2(AuthToken, SchoolID, Transaction, OperatorID, LocationID, POSUniqueID);
            this.SetShortTimeout();
            return result;

        }


        public GetStudentDetailsResult GetStudentDetails(string AuthToken, int SchoolID, string CardNumber)
        {
            this.SetShortTimeout();

            GetStudentDetailsResult result = new GetStudentDetailsResult();

            try
            {
                result = this.OOCProxy.GetStudentDetails(AuthToken, SchoolID, CardNumber);

                return result;
            }
            catch (Exception e)
            {
                result.Status = -2;
                result.StatusMsg = e.Message.ToString();
                return result;
            }
        }

        public AddPOSTransactionResult AddPOSTransaction(string AuthToken, int SchoolID, int TransactionType, string StudentCardNo, double CashAmount, double CardAmount, OutputStockItem[] StockItems, string OperatorID = "", string LocationID = "", string POSUniqueID = "")
        {
            // The timeout is not set back to short here, even on success; the next call sets its
            // own.
            this.SetLongTimeout();

            AddPOSTransactionResult result = new AddPOSTransactionResult();

            try
            {
                result = OOCProxy.AddPOSTransactionV2(AuthToken, SchoolID, TransactionType, StudentCardNo, CashAmount, CardAmount, StockItems, OperatorID, LocationID, POSUniqueID);
                return result;
            }
            catch (Exception e)
            {
                result.Status = -1;
                result.StatusMsg = e.Message.ToString();
                return result;
            }
        }

        public RefundLastPOSTransactionResult RefundLastPOSTransaction(string AuthToken, int SchoolID, int TransactionID)
        {
            this.SetShortTimeout();

            RefundLastPOSTransactionResult result = new RefundLastPOSTransactionResult();

            try
            {
                result = this.OOCProxy.RefundLastPOSTransaction(AuthToken, SchoolID, TransactionID);

                return result;
            }
            catch (Exception e)
            {
                result.Status = -2;
                result.StatusMsg = e.Message.ToString();
                return result;
            }
        }

        /// <summary>
        /// 20000 ms, used for bulk menu downloads and transaction uploads.
        /// </summary>
        private void SetLongTimeout()
        {
            OOCProxy.Timeout = 20000;
        }

        /// <summary>
        /// 5000 ms, used for login, student lookup and refunds, and restored after each successful
        /// long call.
        /// </summary>
        private void SetShortTimeout()
        {
            OOCProxy.Timeout = 5000;
        }
    }
}
