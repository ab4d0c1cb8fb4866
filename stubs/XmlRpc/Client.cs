// Stand-in for the client side of the XML-RPC.NET library (namespace CookComputing.XmlRpc), written for
// this program from its callers: the blog submission (src/frmWordpressSubmit.cs) derives a proxy from
// XmlRpcClientProtocol, marks its method with [XmlRpcMethod("...")] and calls Invoke; the server's
// fault comes back as an XmlRpcFaultException. The request and the response are real XML-RPC
// (methodCall / methodResponse) sent by HTTP POST to Url.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Xml;

namespace CookComputing.XmlRpc
{
    /// <summary>Names the XML-RPC method a proxy method calls (the .NET method's name if none).</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class XmlRpcMethodAttribute : Attribute
    {
        public XmlRpcMethodAttribute()
        {
        }

        public XmlRpcMethodAttribute(string method)
        {
            Method = method;
        }

        public string Method { get; }
    }

    /// <summary>A call that could not be made or whose answer is not XML-RPC.</summary>
    public class XmlRpcException : ApplicationException
    {
        public XmlRpcException(string message)
            : base(message)
        {
        }

        public XmlRpcException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }

    /// <summary>The server answered with a fault (faultCode, faultString).</summary>
    public class XmlRpcFaultException : XmlRpcException
    {
        public XmlRpcFaultException(int faultCode, string faultString)
            : base("Server returned a fault exception: [" + faultCode + "] " + faultString)
        {
            FaultCode = faultCode;
            FaultString = faultString;
        }

        public int FaultCode { get; }

        public string FaultString { get; }
    }

    /// <summary>
    /// Base of a client proxy: a derived class's methods call Invoke with their own name and arguments;
    /// the method's [XmlRpcMethod] gives the remote name and its return type the type of the answer.
    /// </summary>
    public class XmlRpcClientProtocol : Component
    {
        /// <summary>The server's XML-RPC endpoint.</summary>
        public string Url { get; set; }

        /// <summary>Request timeout in milliseconds.</summary>
        public int Timeout { get; set; } = 100000;

        public object Invoke(string MethodName, params object[] Parameters)
        {
            MethodInfo method = GetType().GetMethod(MethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null)
                throw new XmlRpcException("no method " + MethodName + " on " + GetType().Name);
            XmlRpcMethodAttribute attribute = (XmlRpcMethodAttribute)Attribute.GetCustomAttribute(method, typeof(XmlRpcMethodAttribute));
            string remoteName = attribute != null && !string.IsNullOrEmpty(attribute.Method) ? attribute.Method : method.Name;

            byte[] request = XmlRpcSerializer.SerializeRequest(remoteName, Parameters ?? new object[0]);

            HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create(Url);
            httpRequest.Method = "POST";
            httpRequest.ContentType = "text/xml";
            httpRequest.Timeout = Timeout;
            httpRequest.ContentLength = request.Length;
            using (Stream stream = httpRequest.GetRequestStream())
                stream.Write(request, 0, request.Length);

            using (HttpWebResponse httpResponse = (HttpWebResponse)httpRequest.GetResponse())
            using (Stream stream = httpResponse.GetResponseStream())
                return XmlRpcSerializer.DeserializeResponse(stream, method.ReturnType);
        }
    }

    /// <summary>Writes methodCall documents and reads methodResponse documents.</summary>
    internal static class XmlRpcSerializer
    {
        public static byte[] SerializeRequest(string methodName, object[] parameters)
        {
            MemoryStream memory = new MemoryStream();
            XmlWriterSettings settings = new XmlWriterSettings { Encoding = new UTF8Encoding(false) };
            using (XmlWriter writer = XmlWriter.Create(memory, settings))
            {
                writer.WriteStartDocument();
                writer.WriteStartElement("methodCall");
                writer.WriteElementString("methodName", methodName);
                writer.WriteStartElement("params");
                foreach (object parameter in parameters)
                {
                    writer.WriteStartElement("param");
                    WriteValue(writer, parameter);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
            return memory.ToArray();
        }

        private static void WriteValue(XmlWriter writer, object value)
        {
            if (value == null)
                throw new XmlRpcException("XML-RPC has no null value");

            writer.WriteStartElement("value");
            if (value is string)
                writer.WriteElementString("string", (string)value);
            else if (value is int)
                writer.WriteElementString("i4", ((int)value).ToString(CultureInfo.InvariantCulture));
            else if (value is bool)
                writer.WriteElementString("boolean", (bool)value ? "1" : "0");
            else if (value is XmlRpcBoolean)
                writer.WriteElementString("boolean", ((XmlRpcBoolean)value).Value ? "1" : "0");
            else if (value is double)
                writer.WriteElementString("double", ((double)value).ToString("R", CultureInfo.InvariantCulture));
            else if (value is DateTime)
                writer.WriteElementString("dateTime.iso8601", ((DateTime)value).ToString("yyyyMMdd'T'HH':'mm':'ss", CultureInfo.InvariantCulture));
            else if (value is byte[])
                writer.WriteElementString("base64", Convert.ToBase64String((byte[])value));
            else if (value is Array)
            {
                writer.WriteStartElement("array");
                writer.WriteStartElement("data");
                foreach (object item in (Array)value)
                    WriteValue(writer, item);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            else if (value.GetType().IsValueType && !value.GetType().IsPrimitive && !value.GetType().IsEnum)
                WriteStruct(writer, value);
            else
                throw new XmlRpcException("type " + value.GetType().Name + " has no XML-RPC form");
            writer.WriteEndElement();
        }

        // A struct's public fields are its members; a null member is left out when the struct is
        // marked [XmlRpcMissingMapping(MappingAction.Ignore)] and is an error otherwise.
        private static void WriteStruct(XmlWriter writer, object value)
        {
            XmlRpcMissingMappingAttribute mapping = (XmlRpcMissingMappingAttribute)Attribute.GetCustomAttribute(value.GetType(), typeof(XmlRpcMissingMappingAttribute));
            bool ignoreMissing = mapping != null && mapping.Action == MappingAction.Ignore;

            writer.WriteStartElement("struct");
            foreach (FieldInfo field in value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                object member = field.GetValue(value);
                if (member == null)
                {
                    if (ignoreMissing)
                        continue;
                    throw new XmlRpcException("member " + field.Name + " of " + value.GetType().Name + " is null");
                }
                writer.WriteStartElement("member");
                writer.WriteElementString("name", field.Name);
                WriteValue(writer, member);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        public static object DeserializeResponse(Stream stream, Type returnType)
        {
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            try
            {
                document.Load(stream);
            }
            catch (XmlException e)
            {
                throw new XmlRpcException("the response is not XML", e);
            }

            XmlElement root = document.DocumentElement;
            if (root == null || root.Name != "methodResponse")
                throw new XmlRpcException("the response is not an XML-RPC methodResponse");

            XmlElement fault = root["fault"];
            if (fault != null)
            {
                IDictionary faultStruct = ReadValue(fault["value"]) as IDictionary;
                if (faultStruct == null)
                    throw new XmlRpcException("the fault holds no struct");
                return ThrowFault(faultStruct);
            }

            XmlElement parameters = root["params"];
            XmlElement parameter = parameters != null ? parameters["param"] : null;
            if (parameter == null || parameter["value"] == null)
                throw new XmlRpcException("the response holds no value");

            object value = ReadValue(parameter["value"]);
            if (returnType == typeof(void) || returnType == typeof(object))
                return value;
            if (returnType == typeof(XmlRpcBoolean))
                return new XmlRpcBoolean(Convert.ToBoolean(value, CultureInfo.InvariantCulture));
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(returnType))
                return Convert.ChangeType(value, returnType, CultureInfo.InvariantCulture);
            // A struct in the answer is read as a Dictionary<string, object> and comes back only
            // when the return type can hold it. This stub maps no struct members onto a .NET
            // struct or class return type, which XML-RPC.NET does, so such a return type ends in
            // the exception below.
            if (returnType.IsInstanceOfType(value))
                return value;
            throw new XmlRpcException("the response's value is no " + returnType.Name);
        }

        private static object ThrowFault(IDictionary faultStruct)
        {
            int code = faultStruct.Contains("faultCode") ? Convert.ToInt32(faultStruct["faultCode"], CultureInfo.InvariantCulture) : 0;
            string text = faultStruct.Contains("faultString") ? Convert.ToString(faultStruct["faultString"], CultureInfo.InvariantCulture) : "";
            throw new XmlRpcFaultException(code, text);
        }

        // <value> to .NET: string, int, bool, double, DateTime, byte[], object[] (array),
        // Dictionary<string, object> (struct). A value with no type element is a string.
        private static object ReadValue(XmlElement value)
        {
            if (value == null)
                throw new XmlRpcException("missing value");
            XmlElement typed = null;
            foreach (XmlNode child in value.ChildNodes)
                if (child is XmlElement)
                {
                    typed = (XmlElement)child;
                    break;
                }
            if (typed == null)
                return value.InnerText;

            string text = typed.InnerText;
            switch (typed.Name)
            {
                case "string":
                    return text;
                case "i4":
                case "int":
                    return int.Parse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
                case "boolean":
                    return text.Trim() == "1";
                case "double":
                    return double.Parse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
                case "dateTime.iso8601":
                    return DateTime.ParseExact(text.Trim(), new[] { "yyyyMMdd'T'HH':'mm':'ss", "yyyy-MM-dd'T'HH':'mm':'ss" }, CultureInfo.InvariantCulture, DateTimeStyles.None);
                case "base64":
                    return Convert.FromBase64String(text.Trim());
                case "array":
                    List<object> items = new List<object>();
                    XmlElement data = typed["data"];
                    if (data != null)
                        foreach (XmlNode child in data.ChildNodes)
                            if (child is XmlElement && child.Name == "value")
                                items.Add(ReadValue((XmlElement)child));
                    return items.ToArray();
                case "struct":
                    // A struct answer becomes a Dictionary<string, object> here. XML-RPC.NET
                    // returns an XmlRpcStruct for an object return type.
                    Dictionary<string, object> members = new Dictionary<string, object>();
                    foreach (XmlNode child in typed.ChildNodes)
                        if (child is XmlElement && child.Name == "member" && child["name"] != null)
                            members[child["name"].InnerText] = ReadValue(child["value"]);
                    return members;
                default:
                    throw new XmlRpcException("unknown XML-RPC type " + typed.Name);
            }
        }
    }
}
