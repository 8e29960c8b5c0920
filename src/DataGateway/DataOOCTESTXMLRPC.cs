/*
 * Implements IRemoteData against a fixed XML-RPC endpoint, through a proxy that XmlRpcProxyGen
 * generates for IoocXMLRPC. The constructor sets the URL, adds an HTTP proxy from Settings when
 * enabled, and applies the 5-second timeout. Because every call shares one proxy object, each
 * remote call sets its own timeout first. Failures surface differently per call: login, menus and
 * offline uploads let exceptions propagate; student lookup and refund return Status -2 so
 * DataFactory retries them; a sale returns -1.
 */
using System;
using System.Windows;
using System.Net;
using CookComputing.XmlRpc;

using TotalControlLite.Interfaces;
using TotalControlLite.Model;


namespace TotalControlLite.DataGateway
{
	public class DataOOCTESTXMLRPC : IRemoteData
	{
		/// <summary>
		/// One generated proxy is shared by all calls; its Url, Proxy and Timeout persist from one
		/// call to the next.
		/// </summary>
		private IoocXMLRPC OOCProxy;
		private TotalControlLite.Model.Settings _settings;

		public DataOOCTESTXMLRPC(Settings settings)
		{
			_settings = settings;
			OOCProxy = (IoocXMLRPC)XmlRpcProxyGen.Create(typeof(IoocXMLRPC));
			OOCProxy.Url = "https://dev.pos-ordering.example/POS/xmlrpc/PosService.ashx";
			try
			{
				if (_settings != null)
				{
					// The proxy is set only when Settings is non-null and ProxyEnabled is true;
					// otherwise the generated proxy keeps its default.
					if (_settings.ProxySettings.ProxyEnabled == true)
					{
						WebProxy proxy = new WebProxy();
						// A malformed ProxyAddress throws UriFormatException, which the catch
						// below rethrows. Construction then fails, and DataFactory's constructor
						// passes the exception on.
						proxy.Address = new Uri(_settings.ProxySettings.ProxyAddress);

						proxy.Credentials = new NetworkCredential(_settings.ProxySettings.ProxyUsername, _settings.ProxySettings.ProxyPassword);

						OOCProxy.Proxy = proxy;
					}
				}
			}
			catch (UriFormatException)
			{
				throw;
			}

			SetShortTimeout();
		}

		public string Name
		{
			get { return "PribeZoXMLRPCTest"; }
		}

		#region "Version Update Service"
		public Object GetVersionUpdate(String CurrentClientVersion)
		{
            // Returns a fixed string without contacting the service.
            return "Im the OOCXMLRPC TEST Version";
		}
		#endregion

		#region "POS Login"
		public POSLoginResult POSLogin(String Username, String Password, String UserPinNumber)
		{
			SetShortTimeout();
			POSLoginResult results;

			results = OOCProxy.POSLogin(Username, Password, UserPinNumber);
			return results;
		}

		#endregion

		#region "Get POS Menu Items"
		public GetPOSMenuItemsResult GetPOSMenuItems(String AuthToken, Int32 SchoolID)
		{
			// 20 s for the menu download. The timeout is reset to 5 s only when the call returns,
			// so after an exception the long value stays until the next call sets its own.
			SetLongTimeout();
			GetPOSMenuItemsResult results;

			results = OOCProxy.GetPOSMenuItems(AuthToken, SchoolID);
			SetShortTimeout();
			return results;

		}

		/// <summary>
		/// Gets the same 20 seconds as GetPOSMenuItems.
		/// </summary>
		public GetPOSMenuItemsResultWithBarcode GetPOSMenuItemsWithBarcode(String AuthToken, Int32 SchoolID)
		{
			SetLongTimeout();
			GetPOSMenuItemsResultWithBarcode results;

			results = OOCProxy.GetPOSMenuItemsWithBarcode(AuthToken, SchoolID);
			SetShortTimeout();

			return results;

		}

		#endregion

		#region "Offline Transactions"
		public AddOfflinePOSTransactionsResult AddOfflinePOSTransactions(String AuthToken, Int32 SchoolID, OfflineTransactionItem[] Transaction, String OperatorID = "", String LocationID = "", String POSUniqueID = "")
		{
			SetLongTimeout();
			AddOfflinePOSTransactionsResult results;

			// Calls the V2 service method, which also takes OperatorID, LocationID and
			// POSUniqueID. Exceptions are not caught, so they pass through DataFactory to its
			// caller.
			results = OOCProxy.AddOfflinePOSTransactionsV2(AuthToken, SchoolID, Transaction, OperatorID, LocationID, POSUniqueID);
			SetShortTimeout();
			return results;
		}


		#endregion

		#region "Get Student Details"
		public GetStudentDetailsResult GetStudentDetails(String AuthToken, Int32 SchoolID, String CardNumber)
		{
			SetShortTimeout();
			GetStudentDetailsResult results = new GetStudentDetailsResult();
			try
			{
				results = OOCProxy.GetStudentDetails(AuthToken, SchoolID, CardNumber);
				return results;
			}
			catch (Exception ex)
			{
				// -2 marks the failed lookup as retryable for DataFactory.GetStudentDetails.
				results.Status = -2;
				results.StatusMsg = ex.Message.ToString();
			}
            return results;
		}
		#endregion

		#region "Add POS Transaction"
		public AddPOSTransactionResult AddPOSTransaction(String AuthToken, Int32 SchoolID, Int32 TransactionType, String StudentCardNo, Double CashAmount, Double CardAmount, OutputStockItem[] StockItems, String OperatorID = "", String LocationID = "", String POSUniqueID = "")
		{
            #region "Local variable"
            var results = new AddPOSTransactionResult();
            #endregion

            SetShortTimeout();
            try
            {
                results = OOCProxy.AddPOSTransactionV2(AuthToken, SchoolID, TransactionType, StudentCardNo, CashAmount, CardAmount, StockItems, OperatorID, LocationID, POSUniqueID);
                return results;
            }
            catch (Exception ex)
            {
                // -1, not the retried -2: the service may have booked the sale already.
                results.Status = -1;
                results.StatusMsg = ex.Message.ToString();
            }
            return results;
		}
		#endregion

		#region "Reund Last Transaction"
		public RefundLastPOSTransactionResult RefundLastPOSTransaction(String AuthToken, Int32 SchoolID, Int32 TransactionID)
		{
			SetShortTimeout();
			RefundLastPOSTransactionResult results = new RefundLastPOSTransactionResult();
			try
			{
				results = OOCProxy.RefundLastPOSTransaction(AuthToken, SchoolID, TransactionID);
				return results;
			}
			catch (Exception ex)
			{
				// Refund failures are reported as -2, so DataFactory sends the same refund request
				// again on its next attempt.
				results.Status = -2;
				results.StatusMsg = ex.Message.ToString();
            }
            return results;
		}
		#endregion



		#region "Timeout"
		private void SetLongTimeout()
		{
			//20 seconds
			OOCProxy.Timeout = 20000;
		}

		private void SetShortTimeout()
		{
			//5 seconds
			OOCProxy.Timeout = 5000;
		}
		#endregion
	}

}
