// Stands in for the canteen service that the XML-RPC connectors talk to, which cannot be had here.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using CookComputing.XmlRpc;
using TotalControlLite.DataGateway;
using TotalControlLite.Interfaces;

namespace CanteenService
{
    /// <summary>
    /// Answers the XML-RPC methods of IoocXMLRPC over HTTP from one DataDEBUGTEST (its accounts,
    /// menu and cards), kept for the server's lifetime. Parameters are read as IoocXMLRPC types
    /// them; an unknown method or a bad call gets a fault.
    /// </summary>
    public class CanteenServer : IDisposable
    {
        public const string DefaultPrefix = "http://127.0.0.1:8085/";

        private readonly HttpListener _listener = new HttpListener();

        private readonly DataDEBUGTEST _service = new DataDEBUGTEST(null);

        /// <summary>
        /// Listens on a URL prefix such as http://127.0.0.1:8085/ and answers each request on the
        /// thread pool.
        /// </summary>
        public void Start(string prefix)
        {
            _listener.Prefixes.Add(prefix.EndsWith("/") ? prefix : prefix + "/");
            _listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            _listener.Close();
        }

        public void Dispose()
        {
            Stop();
        }

        private void Listen()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    // Closed by Stop.
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            try
            {
                string body;
                using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                string reply;
                try
                {
                    reply = Handle(body);
                }
                catch (Exception e)
                {
                    reply = XmlRpcSerializer.BuildFault(-32500, e.GetBaseException().Message);
                }
                byte[] bytes = Encoding.UTF8.GetBytes(reply);
                context.Response.ContentType = "text/xml";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
                // The client went away; nothing to answer.
            }
        }

        /// <summary>
        /// One methodCall in, one methodResponse (or fault) out.
        /// </summary>
        private string Handle(string body)
        {
            var call = XmlRpcSerializer.ParseCall(body);
            MethodInfo method = typeof(IoocXMLRPC).GetMethods()
                .FirstOrDefault(m => m.GetCustomAttribute<XmlRpcMethodAttribute>()?.Method == call.Key);
            if (method == null)
            {
                return XmlRpcSerializer.BuildFault(-32601, "Unknown method " + call.Key);
            }
            object[] a = method.GetParameters().Select((p, i) => XmlRpcSerializer.ReadValue(call.Value[i], p.ParameterType)).ToArray();
            lock (_service)
            {
                return XmlRpcSerializer.BuildResponse(Invoke(call.Key, a));
            }
        }

        /// <summary>
        /// The V1 calls reach the same DataDEBUGTEST methods as V2, with empty operator, location
        /// and POS IDs.
        /// </summary>
        private object Invoke(string name, object[] a)
        {
            switch (name)
            {
                case "POSLogin":
                    return _service.POSLogin((string)a[0], (string)a[1], (string)a[2]);
                case "GetPOSMenuItems":
                    return _service.GetPOSMenuItems((string)a[0], (int)a[1]);
                case "GetPOSMenuItemsWithBarcode":
                    return _service.GetPOSMenuItemsWithBarcode((string)a[0], (int)a[1]);
                case "AddOfflinePOSTransactions":
                    return _service.AddOfflinePOSTransactions((string)a[0], (int)a[1], (OfflineTransactionItem[])a[2], string.Empty, string.Empty, string.Empty);
                case "AddOfflinePOSTransactionsV2":
                    return _service.AddOfflinePOSTransactions((string)a[0], (int)a[1], (OfflineTransactionItem[])a[2], (string)a[3], (string)a[4], (string)a[5]);
                case "GetStudentDetails":
                    return _service.GetStudentDetails((string)a[0], (int)a[1], (string)a[2]);
                case "AddPOSTransaction":
                    return _service.AddPOSTransaction((string)a[0], (int)a[1], (int)a[2], (string)a[3], (double)a[4], (double)a[5], (OutputStockItem[])a[6], string.Empty, string.Empty, string.Empty);
                case "AddPOSTransactionV2":
                    return _service.AddPOSTransaction((string)a[0], (int)a[1], (int)a[2], (string)a[3], (double)a[4], (double)a[5], (OutputStockItem[])a[6], (string)a[7], (string)a[8], (string)a[9]);
                case "RefundLastPOSTransaction":
                    return _service.RefundLastPOSTransaction((string)a[0], (int)a[1], (int)a[2]);
                default:
                    throw new NotSupportedException("No handler for " + name);
            }
        }
    }
}
