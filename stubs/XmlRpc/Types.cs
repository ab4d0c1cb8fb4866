// Stand-in for the value types of the XML-RPC.NET library (namespace CookComputing.XmlRpc), written for
// this program from its callers: Miscellaneous/PingResult.cs holds an XML-RPC <boolean> in a field of type
// XmlRpcBoolean (a nullable-like wrapper, so a reply without the member leaves the field null).
using System;

namespace CookComputing.XmlRpc
{
    /// <summary>An XML-RPC boolean value held as a reference, so "absent" can be told from false.</summary>
    public sealed class XmlRpcBoolean : IEquatable<XmlRpcBoolean>
    {
        private readonly bool value;

        public XmlRpcBoolean()
        {
        }

        public XmlRpcBoolean(bool value)
        {
            this.value = value;
        }

        /// <summary>The wrapped value.</summary>
        public bool Value
        {
            get { return value; }
        }

        public static implicit operator bool(XmlRpcBoolean x)
        {
            if (x == null)
                throw new ArgumentNullException(nameof(x));
            return x.value;
        }

        public static implicit operator XmlRpcBoolean(bool x)
        {
            return new XmlRpcBoolean(x);
        }

        public bool Equals(XmlRpcBoolean other)
        {
            return !ReferenceEquals(other, null) && other.value == value;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as XmlRpcBoolean);
        }

        public override int GetHashCode()
        {
            return value.GetHashCode();
        }

        /// <summary>"True" or "False", as bool.ToString() gives.</summary>
        public override string ToString()
        {
            return value.ToString();
        }
    }
}
