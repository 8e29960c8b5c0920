// Stands in for the XML-RPC client library, which no package registry here serves.
using System;

namespace CookComputing.XmlRpc
{
    /// <summary>
    /// Names the remote method that an interface method calls.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class XmlRpcMethodAttribute : Attribute
    {
        public XmlRpcMethodAttribute(string method)
        {
            Method = method;
        }

        public string Method { get; }
    }
}
