// Stands in for the XML-RPC client library, which no package registry here serves.
using System.Net;

namespace CookComputing.XmlRpc
{
    /// <summary>
    /// The transport settings of a proxy made by XmlRpcProxyGen. Timeout is in milliseconds.
    /// </summary>
    public interface IXmlRpcProxy
    {
        string Url { get; set; }
        int Timeout { get; set; }
        IWebProxy Proxy { get; set; }
    }
}
