/*
 * Wraps a remote plagiarism-search HTTP API. The two public methods build a parameter dictionary
 * and pass it, with optional body text, to SendCopyscapeRequest, then parse the XML reply into a
 * balance or a list of CopyscapeResult objects. The CopyscapeApiUrl app setting, when present,
 * replaces the url argument as the request base. Every failure path returns a sentinel (-1 or
 * null) and writes a message into the static copyscapeErrorDescription field. That field is shared
 * by all callers and is never cleared on success, so read it only right after a call has returned
 * its failure value.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.IO;
using System.Text;
using System.Xml;
using TalvoDex.Support;

namespace TalvoDex.Miscellaneous {
	// class for holding one Copyscape search result
	public sealed class CopyscapeResult {
		// public member variables
		public string Url;
		public string Title;
		/// <summary>
		/// Set by CheckCopy to the result's own numeric value divided by the response's total
		/// value, e.g. 30 over a total of 120 gives 0.25.
		/// </summary>
		public float Match;

		// constructor
		public CopyscapeResult(string url, string title, float match) {
			Url = url;
			Title = title;
			Match = match;
		}
	} // CopyscapeResult

	// class for handling the interface with the Copyscape API
	public static class Copyscape {
		// constants
		public const string COPYSCAPE_URL = "http://www.copyscape.com/api/";

		// internal variables
		private static string copyscapeErrorDescription = "";

		// ------------------
		// public properties
		// ------------------
		public static string ErrorDescription {
			// Returns the message from the latest failing call; values assigned through the
			// property are ignored.
			get { return copyscapeErrorDescription; }
			set { }
		}

		// ---------------
		// public methods
		// ---------------

		// SUMMARY:
		// Gets your account balance in number of searches remaining.
		// INPUT PARAMS:
		// Username	- copyscape user name
		// APIKey	- copyscape API Key
		// RETURNS:
		// - number of credits remaining
		// - -1 if an error occurs
		public static int GetBalance(string Username, string APIKey) {
			// prepare the request's parameters
			Dictionary<string, string> dict = new Dictionary<string, string>();
			// These pairs become query-string parameters, in insertion order, inside
			// SendCopyscapeRequest; the third pair carries a fixed value rather than caller input.
			dict.Add(ResourceStrings.GetLocalizedString(53954), Username);
			dict.Add(ResourceStrings.GetLocalizedString(96308), APIKey);
			dict.Add(ResourceStrings.GetLocalizedString(53951), ResourceStrings.GetLocalizedString(96311));

			// send the request to Copyscape's server and get the response
			string copyscapeResponse = SendCopyscapeRequest(ResourceStrings.GetLocalizedString(96326), dict, null);
			// A null reply covers both a failed body write and a failed HTTP call, which
			// SendCopyscapeRequest does not tell apart, so one generic message is stored.
			if (copyscapeResponse == null) {
				copyscapeErrorDescription = ResourceStrings.GetLocalizedString(96407);
				return -1;
			}

			// create an XML document and load the XML response
			XmlDocument copyscapeXmlResponse = new XmlDocument();
			copyscapeXmlResponse.LoadXml(copyscapeResponse);

			// if the XML response contains an error tag, something went wrong
			if (copyscapeXmlResponse.GetElementsByTagName(XmlConvert.EncodeName(ResourceStrings.GetLocalizedString(96385))).Count > 0) {
				// Only the first error element's text is kept when the reply contains several.
				copyscapeErrorDescription = copyscapeXmlResponse.GetElementsByTagName(XmlConvert.EncodeName(ResourceStrings.GetLocalizedString(96385)))[0].InnerText;
				return -1;
			}

			// try to convert the response to a number
			try {
				// If the element is absent, the XmlNodeList indexer yields null. The exception
				// from reading its text is caught below, as are non-integer text and overflow.
				return Convert.ToInt32(copyscapeXmlResponse.GetElementsByTagName(XmlConvert.EncodeName(ResourceStrings.GetLocalizedString(96396)))[0].InnerText);
			} catch {
				// Parsing failures reuse the generic missing-reply message, then fall through to
				// return -1.
				copyscapeErrorDescription = ResourceStrings.GetLocalizedString(96407);
			}

			// something weird happened
			return -1;
		} // GetBalance

		// SUMMARY:
		// Searches the web for copies of the supplied text.
		// INPUT PARAMS:
		// Username	- copyscape user name
		// APIKey	- copyscape API Key
		// text		- text to search for usage of
		// RETURNS:
		// - a list of CopyscapeResult objects
		// - null if an error occurs
		public static List<CopyscapeResult> CheckCopy(string Username, string APIKey, string Text) {
			// prepare the request's parameters
			Dictionary<string, string> dict = new Dictionary<string, string>();
			// Same first parameters as GetBalance, except that the third pair has a different
			// fixed value, plus a fourth fixed pair; the text itself travels in the request body,
			// not the query string.
			dict.Add(ResourceStrings.GetLocalizedString(53954), Username);
			dict.Add(ResourceStrings.GetLocalizedString(96308), APIKey);
			dict.Add(ResourceStrings.GetLocalizedString(53951), ResourceStrings.GetLocalizedString(96440));
			dict.Add(ResourceStrings.GetLocalizedString(53945), ResourceStrings.GetLocalizedString(96455));

			// send the request to Copyscape's server and get the response
			string copyscapeResponse = SendCopyscapeRequest(ResourceStrings.GetLocalizedString(96326), dict, Text);
			// Because Text is passed, SendCopyscapeRequest writes it as a UTF-8 body, so a failed
			// write also surfaces here as null.
			if (copyscapeResponse == null) {
				copyscapeErrorDescription = ResourceStrings.GetLocalizedString(96407);
				return null;
			}

			// create an XML document and load the XML response
			XmlDocument copyscapeXmlResponse = new XmlDocument();
			copyscapeXmlResponse.LoadXml(copyscapeResponse);

			// if the XML response contains an error tag, something went wrong
			if (copyscapeXmlResponse.GetElementsByTagName(XmlConvert.EncodeName(ResourceStrings.GetLocalizedString(96385))).Count > 0) {
				// As in GetBalance, a server-reported error wins over any results in the same
				// reply.
				copyscapeErrorDescription = copyscapeXmlResponse.GetElementsByTagName(XmlConvert.EncodeName(ResourceStrings.GetLocalizedString(96385)))[0].InnerText;
				return null;
			}
			
			// try to get the list of results, parse it, and return it otherwise
			try {
				// initialise the result list
				List<CopyscapeResult> searchResult = new List<CopyscapeResult>();

				// The total is read once and used as the common denominator for every result's
				// Match value.
				float textsizesum = Convert.ToSingle(copyscapeXmlResponse.GetElementsByTagName(XmlConvert.EncodeName(ResourceStrings.GetLocalizedString(96476)))[0].InnerText);

				// loop through all of the results, adding them to the result list
				foreach (XmlNode result in copyscapeXmlResponse.GetElementsByTagName(XmlConvert.EncodeName(ResourceStrings.GetLocalizedString(96497))))
					searchResult.Add(new CopyscapeResult(result[XmlConvert.EncodeName(ResourceStrings.GetLocalizedString(96510))].InnerText, result[XmlConvert.EncodeName(ResourceStrings.GetLocalizedString(96517))].InnerText, Convert.ToSingle(result[XmlConvert.EncodeName(ResourceStrings.GetLocalizedString(96528))].InnerText) / textsizesum));

				// terminate this function and return the result list to the caller
				return searchResult;
			} catch {
				// Any failure while reading the total or a single result discards the whole list,
				// so callers get either all results or null. A result lacking one of its three
				// child elements fails through a null InnerText access.
				copyscapeErrorDescription = ResourceStrings.GetLocalizedString(96407);
			}

			// reach this point only if an error occured
			return null;
		} // CheckCopy
		#region Internal methods
		// SUMMARY:
		// Sends a request to Copyscape's server and returns its response.
		// INPUT PARAMS:
		// url	- URL to send the request to
		// dict	- (optional) dictionary of parameters to send
		// Text	- (optional) text to send in the request body
		// RETURNS:
		// - response from Copyscape's server
		// - null if an error occurs
		private static string SendCopyscapeRequest(string url, Dictionary<string, string> dict, string Text) {
			// initialise the result, containing the name and value of each parameter within the supplied dictionary (if it exists)
			string result = "";

			// The first pair gets one prefix and every later pair another, with a separator
			// between key and value. For pairs A=1 and B=2 this yields prefix1, A, separator, 1,
			// prefix2, B, separator, 2. An empty or null dictionary leaves the base URL unchanged.
			if (dict != null)
				foreach (KeyValuePair<string, string> e in dict)
					result += (result == "" ? ResourceStrings.GetLocalizedString(96559) : ResourceStrings.GetLocalizedString(53027)) + e.Key + ResourceStrings.GetLocalizedString(96562) + e.Value;

			// prepare an HTTP request to the supplied URL
			HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create((System.Configuration.ConfigurationManager.AppSettings["CopyscapeApiUrl"] ?? url) + result);

			// set the request's method
			httpRequest.Method = ResourceStrings.GetLocalizedString(85040);

			// write the request if there is any text to send, otherwise do nothing
			if (Text != null)
				try {
					// The body must be written and its stream closed before GetResponse is called;
					// disposing the writer closes the request stream.
					using (StreamWriter writer = new StreamWriter(httpRequest.GetRequestStream(), Encoding.UTF8))
						writer.Write(Text);
				} catch {
					// A failed write abandons the request without reading a response.
					return null;
				}

			// get a response from the supplied URL
			try {
				// Any exception, including the WebException that GetResponse throws for a
				// non-success status, is swallowed and yields null. The nested using blocks
				// dispose the reader and response before the string is returned.
				using (HttpWebResponse httpResponse = httpRequest.GetResponse() as HttpWebResponse)
					using (StreamReader reader = new StreamReader(httpResponse.GetResponseStream()))
						return reader.ReadToEnd();
			} catch {
			}

			// reach this point only if there is an error
			return null;
		} // SendCopyscapeRequest
		#endregion
	} // Copyscape
} // namespace TalvoDex.Miscellaneous
