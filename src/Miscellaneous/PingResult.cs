/*
 * Holds an XML-RPC ping reply as an error flag and a message; reply members with no matching field
 * are ignored.
 */
using CookComputing.XmlRpc;

namespace TalvoDex.Miscellaneous
{
    [XmlRpcMissingMapping(MappingAction.Ignore)]
    public struct PingResult
    {
        public XmlRpcBoolean flerror;
        public string message;
    }
}
