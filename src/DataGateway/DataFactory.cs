/*
 * Puts a retry and progress-reporting layer in front of one remote data connector chosen at
 * construction. Each public call except the offline upload runs the connector on a thread-pool
 * task through a private ...Async helper, blocks on that task's Result, and loops up to MaxTries
 * times. The helpers decide which failures are retried, either by returning Status -2 or by
 * throwing. While retrying, some calls broadcast ProcessingWindowMessage Open and Close notices
 * through the MVVM Light default messenger so a progress window can show attempt counts, and a
 * local processingMessageClosed flag tracks this per call. When every attempt fails, the caller
 * gets Status -1 with the last error text.
 */
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Threading.Tasks;
using CookComputing.XmlRpc;
using TotalControlLite.Interfaces;
using TotalControlLite.Model;
using TotalControlLite.Message;

namespace TotalControlLite.DataGateway
{
	/// <summary>
	/// Wraps one IRemoteData connector and adds retries to the login, menu, student, sale and
	/// refund calls. A Status of -2 from the connector, or a thrown exception other than a sale's,
	/// counts as a retryable failure. Any other status goes straight back to the caller.
	/// </summary>
	public class DataFactory : IRemoteData
	{
		/// <summary>
		/// Selects which connector the constructor builds; each member maps to one concrete
		/// IRemoteData class.
		/// </summary>
		public enum DataConnectorType
		{
			TCXMLRPC,
			OOCXMLRPC,
			DEBUGTEST,
			OOCTESTXMLRPC
		}

		/// <summary>
		/// The connector every call is forwarded to. The constructor either assigns it or throws,
		/// so the null checks in the public methods return an empty result object without making a
		/// call.
		/// </summary>
		private IRemoteData RemoteCallObject { get; set; }

		/// <summary>
		/// Each retry loop runs while f &lt; MaxTries, so with 5 a call is attempted at most 5
		/// times.
		/// </summary>
		private int MaxTries = 5;

		/// <summary>
		/// Settings is handed straight to the chosen connector. Only a value outside the four enum
		/// members, such as a cast integer, reaches the default branch and throws.
		/// </summary>
		public DataFactory(DataFactory.DataConnectorType DataSourceType, TotalControlLite.Model.Settings Settings)
		{
			switch (DataSourceType)
			{
				case DataConnectorType.TCXMLRPC:
					RemoteCallObject = new DataTCXMLRPC(Settings);
					break;
				case DataConnectorType.OOCXMLRPC:
					RemoteCallObject = new DataOOCXMLRPC(Settings);
					break;
				case DataConnectorType.DEBUGTEST:
					RemoteCallObject = new DataDEBUGTEST(Settings);
					break;
				case DataConnectorType.OOCTESTXMLRPC:
					RemoteCallObject = new DataOOCTESTXMLRPC(Settings);
					break;
				default:
					throw new System.Exception("No DataSourceType specified in DataFactory");
			}

		}

		public string Name
		{
			get { return "Factory"; }
		}

		#region "POS Login"
		public POSLoginResult POSLogin(String Username, String Password, String UserPinNumber)
		{
			#region "Setup Event Args"
			// processingMessageClosed starts true and turns false at the first failure of this
			// call; currentTry is the count carried in the progress messages.
			int currentTry = 0;
			int MaxTries = this.MaxTries;
			String Message = String.Empty;
			Boolean processingMessageClosed = true;

			#endregion

			if (RemoteCallObject == null)
			{
				return new POSLoginResult();
			}
			else
			{
				// f is passed to POSLoginAsync, which sleeps one second before every attempt but
				// the first. With MaxTries 5 and every attempt failing, that adds four one-second
				// pauses before the -1 result.
				for (Int32 f = 0; f < MaxTries; f++)
				{
					try
					{
						Task<POSLoginResult> t1 = POSLoginAsync(Username, Password, UserPinNumber, f);
						// Result blocks this thread. An exception from the connector arrives
						// wrapped in AggregateException, so the catch below records the message
						// of the exception inside it.
						var results = t1.Result;

						switch (results.Status)
						{

							case -2: //Internal error! - to retry. 

								//This is not a user error, so we continue with the current one.
								Message = results.StatusMsg;
								if (processingMessageClosed == true)
								{
									// currentTry is raised only here and in the matching
									// first-failure branch in the catch, both guarded by the flag,
									// so in this method it reaches 1 and stays there. Open and the
									// final Close both carry 1.
									currentTry++;

									SendProcessingMessage(MaxTries, currentTry, ProcessingWindowMessageType.Open);

									processingMessageClosed = false;
								}

								continue; //Try again.

							default:
								// Close is sent only if an earlier failure opened the window, so a
								// first-try success sends no messages at all.
								if (processingMessageClosed == false)
									SendProcessingMessage(MaxTries, currentTry, ProcessingWindowMessageType.Close);

								return results;
						}

					}
					catch (Exception ex)
					{
						if (processingMessageClosed == true)
						{
							currentTry++;

							SendProcessingMessage(MaxTries, currentTry, ProcessingWindowMessageType.Open);
							processingMessageClosed = false;

						}
						Message = ex.GetBaseException().Message;
					}
				}
				// Reached only after MaxTries failed attempts, and at least one of them has
				// already sent Open.
				SendProcessingMessage(MaxTries, currentTry, ProcessingWindowMessageType.Close);

				return new POSLoginResult() { Status = -1, StatusMsg = Message };
			}

		}

		/// <summary>
		/// The sleep comes before the first await, so it runs synchronously and blocks the thread
		/// that called POSLogin, not a pool thread.
		/// </summary>
		private async Task<POSLoginResult> POSLoginAsync(String Username, String Password, String UserPinNumber, Int32 RetryCount)
		{
			try
			{
				//Sleep between retries.
				if (RetryCount > 0)
				{
					System.Threading.Thread.Sleep(1000);
				}

				// ConfigureAwait(false) lets the code after the await resume on a pool thread. The
				// caller is blocked in Result, so resuming on a captured context such as a WPF UI
				// thread would deadlock.
				var slowTask = Task<POSLoginResult>.Factory.StartNew(() => RemoteCallObject.POSLogin(Username, Password, UserPinNumber)).ConfigureAwait(
						continueOnCapturedContext: false);

				POSLoginResult result = await slowTask;

				return result;
			}
			catch (Exception ex)
			{
				// Rethrowing sends the failure to POSLogin's catch, where it counts as a failed
				// attempt and the loop moves on to the next try.
				throw ex;
			}
		}
		#endregion


		#region "Get POS Menu Items"
		public GetPOSMenuItemsResult GetPOSMenuItems(String AuthToken, Int32 SchoolID)
		{
			#region "Local vars"
			int currentTry = 0;
			int MaxTries = this.MaxTries;
			String Message = String.Empty;
			Boolean processingMessageClosed = true;

			#endregion

			if (RemoteCallObject == null)
			{
				return new GetPOSMenuItemsResult();
			}
			else
			{
				// This loop sends no Open message. After any failure processingMessageClosed is
				// false, so a later success still sends Close, while running out of tries sends no
				// message.
				for (Int32 f = 0; f < MaxTries; f++)
				{
					try
					{
						Task<GetPOSMenuItemsResult> t1 = GetPOSMenuItemsAsync(AuthToken, SchoolID, f);
						var results = t1.Result;

						switch (results.Status)
						{

							case -2: //Internal error! - to retry. 


								// Connector exceptions also arrive here as -2, because
								// GetPOSMenuItemsAsync converts them. Every failure waits 600 ms,
								// including the last, so five failures spend 3 s sleeping before
								// the -1 result.
								System.Threading.Thread.Sleep(600);
								//This is not a user error, so we continue with the current one.
								Message = results.StatusMsg;
								if (processingMessageClosed == true)
								{
									currentTry++;

									processingMessageClosed = false;
								}

								continue; //Try again.

							default:
								if (processingMessageClosed == false)
									SendProcessingMessage(MaxTries, currentTry, ProcessingWindowMessageType.Close);

								return results;
						}

					}
					catch (Exception ex)
					{
						Message = ex.Message.ToString();
						if (processingMessageClosed == true)
						{
							currentTry++;


							processingMessageClosed = false;

						}
					}
				}

				return new GetPOSMenuItemsResult() { Status = -1, StatusMsg = Message };
			}

		}

		/// <summary>
		/// Never rethrows a connector failure: any exception becomes Status -2 carrying its
		/// message, which the loop above retries.
		/// </summary>
		private async Task<GetPOSMenuItemsResult> GetPOSMenuItemsAsync(String AuthToken, Int32 SchoolID, Int32 RetryCount)
		{
			GetPOSMenuItemsResult result = new GetPOSMenuItemsResult();

			try
			{
				var slowTask = Task<GetPOSMenuItemsResult>.Factory.StartNew(() => RemoteCallObject.GetPOSMenuItems(AuthToken, SchoolID)).ConfigureAwait(
						continueOnCapturedContext: false);
				result = await slowTask;
			}
			catch (Exception ex)
			{
				result.Status = -2;
				result.StatusMsg = ex.Message.ToString();
			}



			return result;
		}

		public GetPOSMenuItemsResultWithBarcode GetPOSMenuItemsWithBarcode(String AuthToken, Int32 SchoolID)
		{
			#region "Local vars"
			int currentTry = 0;
			int MaxTries = this.MaxTries;
			String Message = String.Empty;
			Boolean processingMessageClosed = true;

			#endregion

			if (RemoteCallObject == null)
			{
				return new GetPOSMenuItemsResultWithBarcode();
			}
			else
			{
				// Same retry handling as GetPOSMenuItems: a 600 ms wait on each -2, no Open
				// message, and Close only on a success that follows a failure.
				for (Int32 f = 0; f < MaxTries; f++)
				{
					try
					{
						Task<GetPOSMenuItemsResultWithBarcode> t1 = GetPOSMenuItemsWithBarcodeAsync(AuthToken, SchoolID, f);
						var results = t1.Result;

						switch (results.Status)
						{
							case -2: //Internal error! - to retry. 


								System.Threading.Thread.Sleep(600);
								//This is not a user error, so we continue with the current one.
								Message = results.StatusMsg;
								if (processingMessageClosed == true)
								{
									currentTry++;

									processingMessageClosed = false;
								}

								continue; //Try again.

							default:
								if (processingMessageClosed == false)
									SendProcessingMessage(MaxTries, currentTry, ProcessingWindowMessageType.Close);

								return results;

						}

					}
					catch (Exception ex)
					{
						Message = ex.Message.ToString();
						if (processingMessageClosed == true)
						{
							currentTry++;

							processingMessageClosed = false;

						}
					}
				}

				return new GetPOSMenuItemsResultWithBarcode() { Status = -1, StatusMsg = Message };
			}

		}

		/// <summary>
		/// Like GetPOSMenuItemsAsync, this turns any exception into Status -2 so that the caller's
		/// loop retries it.
		/// </summary>
		private async Task<GetPOSMenuItemsResultWithBarcode> GetPOSMenuItemsWithBarcodeAsync(String AuthToken, Int32 SchoolID, Int32 RetryCount)
		{
			GetPOSMenuItemsResultWithBarcode result = new GetPOSMenuItemsResultWithBarcode();
			try
			{
				var slowTask = Task<GetPOSMenuItemsResultWithBarcode>.Factory.StartNew(() => RemoteCallObject.GetPOSMenuItemsWithBarcode(AuthToken, SchoolID)).ConfigureAwait(
						continueOnCapturedContext: false);
				result = await slowTask;
			}
			catch (Exception ex)
			{
				result.Status = -2;
				result.StatusMsg = ex.Message.ToString();
			}

			return result;
		}

		#endregion

		#region "Offline Transactions"
		/// <summary>
		/// Passed straight through with no retry, task or progress message, so a connector
		/// exception reaches the caller unchanged.
		/// </summary>
		public AddOfflinePOSTransactionsResult AddOfflinePOSTransactions(String AuthToken, Int32 SchoolID, OfflineTransactionItem[] Transaction, String OperatorID = "", String LocationID = "", String POSUniqueID = "")
		{
			if (RemoteCallObject == null)
			{
				return new AddOfflinePOSTransactionsResult();
			}
			else
			{
				return RemoteCallObject.AddOfflinePOSTransactions(AuthToken, SchoolID, Transaction, OperatorID, LocationID, POSUniqueID);
			}
		}

		#endregion

		#region "Get Student Details"
		public GetStudentDetailsResult GetStudentDetails(String AuthToken, Int32 SchoolID, String CardNumber)
		{
			#region "Local vars"
			int currentTry = 0;
			int MaxTries = this.MaxTries;
			String Message = String.Empty;
			Boolean processingMessageClosed = true;

			#endregion

			if (RemoteCallObject == null)
			{
				return new GetStudentDetailsResult();
			}
			else
			{

				// Here currentTry rises on every failure, whether -2 or an exception, but only a
				// -2 result sends Open. If every attempt throws, the final Close carries
				// currentTry 5 with no Open before it.
				for (Int32 f = 0; f < MaxTries; f++)
				{
					try
					{
						Task<GetStudentDetailsResult> t1 = GetStudentDetailsAsync(AuthToken, SchoolID, CardNumber, f);
						var results = t1.Result;

						switch (results.Status)
						{
							case -2: //Internal error! - to retry. 

								//This is not a user error, so we continue with the current one.
								currentTry++;
								Message = results.StatusMsg;
								if (processingMessageClosed == true)
								{


									// Carries 1 on a first-try -2, or a higher count if earlier
									// attempts threw without opening the window.
									SendProcessingMessage(MaxTries, currentTry, ProcessingWindowMessageType.Open);

									processingMessageClosed = false;
								}

								continue; //Try again.

							default:

								//Close the processing window.
								if (processingMessageClosed == false)
									SendProcessingMessage(MaxTries, currentTry, ProcessingWindowMessageType.Close);

								return results;

						}

					}
					catch (Exception ex)
					{
						currentTry++;
						Message = ex.GetBaseException().Message;
						continue;
					}
				}
				//Close the processing window.
				SendProcessingMessage(MaxTries, currentTry, ProcessingWindowMessageType.Close);
				return new GetStudentDetailsResult() { Status = -1, StatusMsg = Message };
			}
		}

		/// <summary>
		/// Attempts follow one another with no pause, unlike POSLogin's one-second wait. An
		/// exception is rethrown so the loop's catch retries it.
		/// </summary>
		private async Task<GetStudentDetailsResult> GetStudentDetailsAsync(String AuthToken, Int32 SchoolID, String CardNumber, Int32 RetryCount)
		{
			try
			{
				var slowTask = Task<GetStudentDetailsResult>.Factory.StartNew(() => RemoteCallObject.GetStudentDetails(AuthToken, SchoolID, CardNumber)).ConfigureAwait(
						continueOnCapturedContext: false);

				GetStudentDetailsResult result = await slowTask;

				return result;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}
		#endregion

		#region "Add Transaction"
		/// <summary>
		/// Retries a sale on Status -2. The same arguments, including amounts and stock items, are
		/// sent again on each attempt.
		/// </summary>
		public AddPOSTransactionResult AddPOSTransaction(String AuthToken, Int32 SchoolID, Int32 TransactionType, String StudentCardNo, Double CashAmount, Double CardAmount, OutputStockItem[] StockItems, String OperatorID = "", String LocationID = "", String POSUniqueID = "")
		{
			#region "Local vars"
			int currentTry = 0;
			int MaxTries = this.MaxTries;
			string Message = string.Empty;
			Boolean processingMessageClosed = true;

			#endregion

			if (RemoteCallObject == null)
			{
				return new AddPOSTransactionResult();
			}
            else
            {
                for (Int32 f = 0; f < MaxTries; f++)
                {
                    try
                    {
                        Task<AddPOSTransactionResult> t1 = AddPosTransactionAsync(AuthToken, SchoolID, TransactionType, StudentCardNo, CashAmount, CardAmount, StockItems, f, OperatorID, LocationID, POSUniqueID);
                        var results = t1.Result;


                        switch (results.Status)
                        {
                            // currentTry counts each -2 and each exception caught below, so Open
                            // carries 1 when the first attempt returns -2.
                            case -2: //Internal error! - to retry. 

                                //This is not a user error, so we continue with the current one.
                                currentTry++;
                                Message = results.StatusMsg;
                                if (processingMessageClosed == true)
                                {
                                    SendProcessingMessage(MaxTries, currentTry, ProcessingWindowMessageType.Open);

                                    processingMessageClosed = false;
                                }

                                continue; //Try again.

                            // Close is sent on any status other than -2, whether or not Open was
                            // sent. This includes a first-try success and the -1 that
                            // AddPosTransactionAsync returns for an exception.
                            default:

                                //Close the processing window.
                                SendProcessingMessage(MaxTries, currentTry, ProcessingWindowMessageType.Close);

                                return results;

                        }

                    }
                    catch (Exception ex)
                    {
                        currentTry++;
                        Message = ex.Message;
                    }
                }

                //Close the processing window.
                SendProcessingMessage(MaxTries, currentTry, ProcessingWindowMessageType.Close);

                return new AddPOSTransactionResult() { Status = -1, StatusMsg = Message };
            }
		}

		/// <summary>
		/// Connector exceptions come back as Status -1 and are not retried: the service may already
		/// have booked the sale before the answer was lost.
		/// </summary>
		private async Task<AddPOSTransactionResult> AddPosTransactionAsync(String AuthToken, Int32 SchoolID, Int32 TransactionType, String StudentCardNo, Double CashAmount, Double CardAmount, OutputStockItem[] StockItems, int RetryCount, String OperatorID = "", String LocationID = "", String POSUniqueID = "")
		{
			AddPOSTransactionResult result = new AddPOSTransactionResult();
			try
			{
                // ConfigureAwait(false) for the same reason as in POSLoginAsync: AddPOSTransaction
                // blocks on Result.
                var slowTask = Task<AddPOSTransactionResult>.Factory.StartNew(() => RemoteCallObject.AddPOSTransaction(AuthToken, SchoolID, TransactionType, StudentCardNo, CashAmount, CardAmount, StockItems, OperatorID, LocationID, POSUniqueID)).ConfigureAwait(
						continueOnCapturedContext: false);

				result = await slowTask;
				return result;
			}
			catch (Exception ex)
			{
                result.Status = -1;
                result.StatusMsg = ex.Message.ToString();
                return result;
			}

		}
		#endregion		

		#region "Refund Last Transaction"
		public RefundLastPOSTransactionResult RefundLastPOSTransaction(String AuthToken, Int32 SchoolID, Int32 TransactionID)
		{
			#region "Local vars"
			int currentTry = 0;
			int MaxTries = this.MaxTries;
			String Message = String.Empty;
			Boolean processingMessageClosed = true;

			#endregion

			if (RemoteCallObject == null)
			{
				return new RefundLastPOSTransactionResult();
			}
			else
			{
				// Exceptions rethrown by RefundLastPOSTransactionAsync are caught below and
				// retried with no pause and no Open message; only a -2 result opens the window.
				for (Int32 f = 0; f < MaxTries; f++)
				{
					try
					{
						Task<RefundLastPOSTransactionResult> t1 = RefundLastPOSTransactionAsync(AuthToken, SchoolID, TransactionID, f);
						var results = t1.Result;

						switch (results.Status)
						{
							case -2: //Internal error! - to retry. 

								//This is not a user error, so we continue with the current one.
								currentTry++;
								Message = results.StatusMsg;
								if (processingMessageClosed == true)
								{
									SendProcessingMessage(MaxTries, currentTry, ProcessingWindowMessageType.Open);

									processingMessageClosed = false;
								}

								continue; //Try again.

							// As in AddPOSTransaction, Close goes out on any status other than -2,
							// whether or not Open was sent.
							default:

								//Close the processing window.
								SendProcessingMessage(MaxTries, currentTry, ProcessingWindowMessageType.Close);

								return results;

						}

					}
					catch (Exception ex)
					{
						currentTry++;
						Message = ex.GetBaseException().Message;
					}
				}

				//Close the processing window.
				SendProcessingMessage(MaxTries, currentTry, ProcessingWindowMessageType.Close);

				return new RefundLastPOSTransactionResult() { Status = -1, StatusMsg = Message };
			}
		}

		private async Task<RefundLastPOSTransactionResult> RefundLastPOSTransactionAsync(String AuthToken, Int32 SchoolID, Int32 TransactionID, Int32 RetryCount)
		{
			try
			{
				var slowTask = Task<RefundLastPOSTransactionResult>.Factory.StartNew(() => RemoteCallObject.RefundLastPOSTransaction(AuthToken, SchoolID, TransactionID)).ConfigureAwait(
						continueOnCapturedContext: false);

				RefundLastPOSTransactionResult result = await slowTask;

				return result;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}
		#endregion


		#region "Helpers"

		/// <summary>
		/// Delivers the attempt counts and the Open or Close kind to any recipients registered for
		/// ProcessingWindowMessage on the MVVM Light default messenger.
		/// </summary>
		private void SendProcessingMessage(int maxtries, int currenttry, ProcessingWindowMessageType type)
		{
			ProcessingWindowMessage msg = new ProcessingWindowMessage();
			msg.MaxTries = maxtries;
			msg.CurrentTry = currenttry;
			msg.MessageType = type;
			Messenger.Default.Send<ProcessingWindowMessage>(msg);

		}

		#endregion
	}
}
