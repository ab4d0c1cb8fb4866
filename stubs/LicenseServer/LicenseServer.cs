// Stand-in for the TalvoDex licence server, written for this program from its client
// (src/Support/LicenseManager.cs: FetchLicense, IsServerReachable, RequestKeyDetails). It runs in
// the program's process and knows no product key, so it refuses every key: no licence is granted,
// no free thesaurus voucher is issued, and no key details are given.
namespace LicenseServerStandIn
{
    public static class LicenseServer
    {
        /// <summary>
        /// The server is always there.
        /// </summary>
        public static bool IsReachable()
        {
            return true;
        }

        /// <summary>
        /// Answers a licence request with the result bits the client reads (1 granted, 2 connection
        /// error, 4 free voucher failed, 8 free voucher, 16 full thesaurus; 0 refused) and, on a
        /// grant, the licence terms. This server grants nothing: every request gets 0, no terms
        /// and a status text saying why.
        /// </summary>
        public static int RequestLicense(string productKey, string emailAddress, bool freeFallback, out string terms, out string status)
        {
            terms = null;
            status = "product key refused";
            return 0;
        }

        /// <summary>
        /// Answers a request for the details of a key: no key is known.
        /// </summary>
        public static string RequestKeyDetails(string productKey)
        {
            return "product key unknown";
        }
    }
}
