// Stands in for the XML-RPC client library, which no package registry here serves.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace CookComputing.XmlRpc
{
    /// <summary>
    /// The XML-RPC value encoding, for the proxy and for a service: int, double, boolean, string,
    /// dateTime.iso8601, arrays, and structs by public field name. A null struct member is left
    /// out; any other null is sent as nil.
    /// </summary>
    public static class XmlRpcSerializer
    {
        private const string DateFormat = "yyyyMMdd'T'HH:mm:ss";

        public static string BuildCall(string methodName, object[] args)
        {
            return new XDocument(new XElement("methodCall",
                new XElement("methodName", methodName),
                new XElement("params", args.Select(a => new XElement("param", WriteValue(a)))))).ToString();
        }

        public static string BuildResponse(object result)
        {
            return new XDocument(new XElement("methodResponse",
                new XElement("params", new XElement("param", WriteValue(result))))).ToString();
        }

        public static string BuildFault(int code, string message)
        {
            return new XDocument(new XElement("methodResponse", new XElement("fault",
                WriteValue(new Dictionary<string, object> { { "faultCode", code }, { "faultString", message } })))).ToString();
        }

        /// <summary>
        /// The method name of a methodCall and the value element of each of its params.
        /// </summary>
        public static KeyValuePair<string, XElement[]> ParseCall(string xml)
        {
            XElement call = XDocument.Parse(xml).Root;
            XElement[] values = call.Elements("params").Elements("param").Select(p => p.Element("value")).ToArray();
            return new KeyValuePair<string, XElement[]>((string)call.Element("methodName"), values);
        }

        /// <summary>
        /// The result of a methodResponse as the given type; a fault throws.
        /// </summary>
        public static object ParseResponse(string xml, Type type)
        {
            XElement response = XDocument.Parse(xml).Root;
            XElement fault = response.Element("fault");
            if (fault != null)
            {
                var detail = (Dictionary<string, object>)ReadValue(fault.Element("value"), typeof(object));
                throw new Exception($"XML-RPC fault {detail["faultCode"]}: {detail["faultString"]}");
            }
            return ReadValue(response.Element("params").Element("param").Element("value"), type);
        }

        public static XElement WriteValue(object value)
        {
            return new XElement("value", WriteContent(value));
        }

        private static XElement WriteContent(object value)
        {
            switch (value)
            {
                case null: return new XElement("nil");
                case int i: return new XElement("int", i.ToString(CultureInfo.InvariantCulture));
                case double d: return new XElement("double", d.ToString("R", CultureInfo.InvariantCulture));
                case bool b: return new XElement("boolean", b ? "1" : "0");
                case string s: return new XElement("string", s);
                case DateTime t: return new XElement("dateTime.iso8601", t.ToString(DateFormat, CultureInfo.InvariantCulture));
                case Dictionary<string, object> map:
                    return new XElement("struct", map.Select(m => Member(m.Key, m.Value)));
                case Array array:
                    return new XElement("array", new XElement("data", array.Cast<object>().Select(WriteValue)));
                default:
                    return new XElement("struct", value.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)
                        .Where(f => f.GetValue(value) != null).Select(f => Member(f.Name, f.GetValue(value))));
            }
        }

        private static XElement Member(string name, object value)
        {
            return new XElement("member", new XElement("name", name), WriteValue(value));
        }

        /// <summary>
        /// A value element as the given type; with type object, as the type the XML names (a struct
        /// then reads as a Dictionary and an array as object[]).
        /// </summary>
        public static object ReadValue(XElement value, Type type)
        {
            XElement content = value.Elements().FirstOrDefault();
            if (content == null)
            {
                return (string)value;
            }
            switch (content.Name.LocalName)
            {
                case "nil": return type.IsValueType ? Activator.CreateInstance(type) : null;
                case "i4":
                case "int": return int.Parse(content.Value, CultureInfo.InvariantCulture);
                case "double": return double.Parse(content.Value, CultureInfo.InvariantCulture);
                case "boolean": return content.Value.Trim() == "1";
                case "string": return content.Value;
                case "dateTime.iso8601": return DateTime.ParseExact(content.Value.Trim(), DateFormat, CultureInfo.InvariantCulture);
                case "array": return ReadArray(content, type);
                case "struct": return ReadStruct(content, type);
                default: throw new FormatException("Unknown XML-RPC type " + content.Name.LocalName);
            }
        }

        private static object ReadArray(XElement array, Type type)
        {
            Type elementType = type.IsArray ? type.GetElementType() : typeof(object);
            XElement[] items = array.Elements("data").Elements("value").ToArray();
            Array result = Array.CreateInstance(elementType, items.Length);
            for (int i = 0; i < items.Length; i++)
            {
                result.SetValue(ReadValue(items[i], elementType), i);
            }
            return result;
        }

        private static object ReadStruct(XElement structElement, Type type)
        {
            if (type == typeof(object))
            {
                return structElement.Elements("member").ToDictionary(m => (string)m.Element("name"), m => ReadValue(m.Element("value"), typeof(object)));
            }
            object result = Activator.CreateInstance(type);
            foreach (XElement member in structElement.Elements("member"))
            {
                FieldInfo field = type.GetField((string)member.Element("name"), BindingFlags.Public | BindingFlags.Instance);
                if (field != null)
                {
                    field.SetValue(result, ReadValue(member.Element("value"), field.FieldType));
                }
            }
            return result;
        }
    }
}
