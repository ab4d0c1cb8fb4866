// Stand-in for the attributes of the XML-RPC.NET library (namespace CookComputing.XmlRpc), written for
// this program from its callers: Miscellaneous/PingResult.cs marks a reply struct with
// [XmlRpcMissingMapping(MappingAction.Ignore)]. Attributes for a client proxy go in this file too.
using System;

namespace CookComputing.XmlRpc
{
    /// <summary>What to do when a struct member has no matching member in an XML-RPC reply.</summary>
    public enum MappingAction
    {
        /// <summary>Leave the member at its default value.</summary>
        Ignore,
        /// <summary>Treat the missing member as an error.</summary>
        Error
    }

    /// <summary>
    /// Says how members missing from an XML-RPC struct are handled when it is mapped onto the
    /// marked type (or member).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Field
        | AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Interface
        | AttributeTargets.ReturnValue | AttributeTargets.Parameter)]
    public sealed class XmlRpcMissingMappingAttribute : Attribute
    {
        public XmlRpcMissingMappingAttribute()
            : this(MappingAction.Error)
        {
        }

        public XmlRpcMissingMappingAttribute(MappingAction action)
        {
            Action = action;
        }

        /// <summary>The action taken for a missing member.</summary>
        public MappingAction Action { get; }
    }
}
