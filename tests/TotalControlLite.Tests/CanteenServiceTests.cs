using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using CanteenService;
using GalaSoft.MvvmLight.Messaging;
using TotalControlLite.DataGateway;
using TotalControlLite.Interfaces;
using TotalControlLite.Message;
using TotalControlLite.Model;
using Xunit;

namespace TotalControlLite.Tests
{
    /// <summary>
    /// The XML-RPC connector talking to the stand-in canteen service over HTTP, through DataFactory.
    /// </summary>
    public class CanteenServiceTests
    {
        private static string FreeLocalUrl()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return $"http://127.0.0.1:{port}/";
        }

        private static DataFactory Connect(CanteenServer server)
        {
            var settings = new Settings();
            settings.SystemSettings.SystemAddress = FreeLocalUrl();
            server.Start(settings.SystemSettings.SystemAddress);
            return new DataFactory(DataFactory.DataConnectorType.TCXMLRPC, settings);
        }

        [Fact]
        public void LoginCardSaleAndRefundGoOverXmlRpc()
        {
            using (var server = new CanteenServer())
            {
                var remote = Connect(server);

                var login = remote.POSLogin("admin", "admin", string.Empty);
                Assert.Equal(1, login.Status);
                var sale = remote.AddPOSTransaction(login.AuthToken, login.SchoolID, 1, "2676578212", 0, 2.50, new[] { new OutputStockItem { StockID = 1, Price = 2.50 } });

                Assert.Equal(1, sale.Status);
                Assert.Equal(50.90, sale.StudentBalance);
                Assert.Equal(1, remote.RefundLastPOSTransaction(login.AuthToken, login.SchoolID, sale.TransactionID).Status);
                Assert.Equal(53.40, remote.GetStudentDetails(login.AuthToken, login.SchoolID, "2676578212").StudentBalance, 2);
            }
        }

        [Fact]
        public void WrongPasswordAnswersMinus106WithoutRetry()
        {
            var sent = new List<ProcessingWindowMessage>();
            var owner = new object();
            Messenger.Default.Register<ProcessingWindowMessage>(owner, sent.Add);
            try
            {
                using (var server = new CanteenServer())
                {
                    var result = Connect(server).POSLogin("admin", "wrong", string.Empty);

                    Assert.Equal(-106, result.Status);
                    Assert.Empty(sent);
                }
            }
            finally
            {
                Messenger.Default.Unregister(owner);
            }
        }
    }
}
