/*
 * Exercises the remote data calls through DataFactory, both against the DEBUGTEST connector's
 * canned answers and against the XML-RPC connector pointed at a local socket. Each test builds its
 * own connector and checks the answer's Status, where 1 means success and negative values mean
 * failure. Two tests stand up a loopback TcpListener: one plays a service that reads a call and
 * never answers, the other frees a port so nothing is listening there. The messenger test
 * registers a temporary recipient and removes it in a finally block, because Messenger.Default is
 * shared by every test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GalaSoft.MvvmLight.Messaging;
using TotalControlLite.DataGateway;
using TotalControlLite.Message;
using TotalControlLite.Model;
using Xunit;

namespace TotalControlLite.Tests
{
    /// <summary>
    /// The remote calls as the screens make them, through DataFactory.
    /// </summary>
    public class RemoteDataTests
    {
        /// <summary>
        /// xUnit makes a new instance per test, so each test gets its own DEBUGTEST factory with
        /// default Settings.
        /// </summary>
        private readonly DataFactory _remote = new DataFactory(DataFactory.DataConnectorType.DEBUGTEST, new Settings());

        [Fact]
        public void PinLoginGivesTheSchool()
        {
            var result = _remote.POSLogin(string.Empty, string.Empty, "3217262020");

            // The string of digits is given as the third argument, with user and password empty.
            Assert.Equal(1, result.Status);
            Assert.Equal(1, result.SchoolID);
            Assert.Equal("TESTAUTHTOKEN", result.AuthToken);
        }

        [Fact]
        public void LoginWithoutUsernameIsAnError()
        {
            var result = _remote.POSLogin(string.Empty, "admin", string.Empty);

            // -101 is the status expected when the username is empty.
            Assert.Equal(-101, result.Status);
            Assert.Contains("username", result.StatusMsg);
        }

        [Fact]
        public void CardSaleChargesTheBalanceAndItsRefundPutsItBack()
        {
            var sale = _remote.AddPOSTransaction("TESTAUTHTOKEN", 1, 1, "2676578212", 0, 2.50, new[] { new Interfaces.OutputStockItem { StockID = 1, Price = 2.50 } });

            Assert.Equal(1, sale.Status);
            // The balance after the 2.50 sale is 50.90, so the refund should bring it back to
            // 50.90 + 2.50 = 53.40.
            Assert.Equal(50.90, sale.StudentBalance);
            Assert.Equal(1, _remote.RefundLastPOSTransaction("TESTAUTHTOKEN", 1, sale.TransactionID).Status);
            Assert.Equal(53.40, _remote.GetStudentDetails("TESTAUTHTOKEN", 1, "2676578212").StudentBalance);
        }

        [Fact]
        public void SaleWhoseAnswerIsLostIsNotSentAgain()
        {
            // Port 0 lets the operating system choose a free port, which is read back from
            // LocalEndpoint.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int received = 0;
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        // Reads the whole call, as a service that books the sale would, then
                        // drops the connection without an answer.
                        using (TcpClient client = listener.AcceptTcpClient())
                        {
                            var reader = new StreamReader(client.GetStream());
                            string request = string.Empty;
                            var buffer = new char[4096];
                            int read;
                            // Reading stops once the closing tag of the XML-RPC call arrives or
                            // the client closes the stream, so a call split over several reads is
                            // still counted once.
                            while (!request.Contains("</methodCall>") && (read = reader.Read(buffer, 0, buffer.Length)) > 0)
                            {
                                request += new string(buffer, 0, read);
                            }
                            // Counted before the connection is closed, so the count is up to date
                            // when the client sees the drop; Interlocked because the test thread
                            // reads it.
                            Interlocked.Increment(ref received);
                        }
                    }
                }
                catch (Exception)
                {
                    // Stopped.
                }
            }) { IsBackground = true }.Start();
            var settings = new Settings();
            settings.SystemSettings.SystemAddress = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/";

            var sale = new DataFactory(DataFactory.DataConnectorType.TCXMLRPC, settings).AddPOSTransaction("TESTAUTHTOKEN", 1, 0, string.Empty, 2.50, 0, new[] { new Interfaces.OutputStockItem { StockID = 1, Price = 2.50 } });
            // Stopping the listener makes AcceptTcpClient throw, which ends the background thread
            // through the catch.
            listener.Stop();

            Assert.Equal(-1, sale.Status);
            // Exactly one received call shows that the sale was sent once and not repeated after
            // the lost answer.
            Assert.Equal(1, received);
        }

        [Fact]
        public void MenuHasNineLayers()
        {
            var menu = _remote.GetPOSMenuItemsWithBarcode("TESTAUTHTOKEN", 1);

            Assert.Equal(1, menu.Status);
            Assert.Equal(9, menu.Layers.Length);
        }

        [Fact]
        public void UnreachableServiceIsRetriedThenAnswersMinusOne()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // The port is taken and then released, so later connections to it are refused.
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var settings = new Settings();
            settings.SystemSettings.SystemAddress = $"http://127.0.0.1:{port}/";
            var sent = new List<ProcessingWindowMessageType>();
            var owner = new object();
            Messenger.Default.Register<ProcessingWindowMessage>(owner, m => sent.Add(m.MessageType));
            try
            {
                var result = new DataFactory(DataFactory.DataConnectorType.TCXMLRPC, settings).POSLogin("admin", "admin", string.Empty);

                Assert.Equal(-1, result.Status);
                // The processing window must be opened and then closed exactly once each, in that
                // order.
                Assert.Equal("Open,Close", string.Join(",", sent));
            }
            finally
            {
                Messenger.Default.Unregister(owner);
            }
        }
    }
}
