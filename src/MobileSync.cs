/*
 * Talks to a sync web service over HTTP. LogOn fetches a token from a logon service;
 * VerifyServerStatus, Download and UploadData then call the service with three headers: that
 * token, a token built from the server's time, and the base64 general password. Download runs
 * VerifyServerStatus first, which also records the base address used by the time lookup inside
 * header building, so a status check or download must come before UploadData. Every public call
 * reports its outcome through the static returnCode, which all instances share. Downloaded data or
 * the service's announcement text ends up in DownloadData.
 */
using System;
using System.Net;
using System.IO;
using System.Xml;
using System.Text;
using System.Security.Cryptography.X509Certificates;
using System.Security;
using System.Security.Cryptography;
using System.Net.Security;
using System.Globalization;
using System.Resources;
using System.Reflection;

namespace Tallatix.Garmevo.DotNetControls
{
    public class MobileSync
    {
        #region "variables"

        /// <summary>
        /// Used only to look up the "msgError" prefix for log messages; the constructor replaces it
        /// with an identical manager.
        /// </summary>
        private static System.Resources.ResourceManager rsManager = new System.Resources.ResourceManager("Tallatix.Garmevo.DotNetControls.Properties.Resources", System.Reflection.Assembly.GetExecutingAssembly());

        /// <summary>
        /// Becomes TimeServerUri when Download or VerifyServerStatus is given an empty server
        /// address.
        /// </summary>
        private const string ServerUri = "https://sync.example/wcf/service.svc";

        // variable holding the session server uri
        private string TimeServerUri = string.Empty;

        // variable holding authorization token.
        private string AuthorizationToken = string.Empty;

        /// <summary>
        /// Holds the last unpacked download or the service's announcement message; UploadData,
        /// Download and VerifyServerStatus clear it at the start, and DownloadData exposes it.
        /// </summary>
        private string XmlData = string.Empty;

        /// <summary>
        /// ProductId and VersionNo are set by Download and go into the token sent in the
        /// GarmevoToken header.
        /// </summary>
        private string ProductId = string.Empty;

        private string VersionNo = string.Empty;

        private static readonly Uri LogOnServerUri = new Uri("https://sts.example/stsce/users/httpIssue.svc/?realm=https://sync.example");

        /// <summary>
        /// Counts down on LogOn web failures other than 401 and is put back to 3 when LogOn
        /// finishes, so one LogOn call makes at most three attempts.
        /// </summary>
        private static int LogOnRetryCount = 3;

        /// <summary>
        /// When true, ValidateRemoteCertificate accepts every certificate; otherwise it accepts
        /// only certificates with no policy errors.
        /// </summary>
        private static bool IgnoreSSLErrors = false;

        /// <summary>
        /// Ten minutes, in milliseconds; the constructor copies it into TimeOut.
        /// </summary>
        private const int TimeOutDefault = 600000;

        /// <summary>
        /// The token replaces {0} when the Authorization header is built.
        /// </summary>
        public const string AuthorizationHeaderFormat = "SAML access_token={0}";

        #endregion
		
        #region "properties"

        /// <summary>
        /// Shared by all instances and overwritten by nested requests: -1 means not finished, -2 an
        /// argument or XML error, -3 a web failure with no response, and -4 any other error;
        /// otherwise it holds an HTTP status such as 200.
        /// </summary>
        private static int returnCode { get; set; }

        /// <summary>
        /// download file need to be retrieved here.
        /// </summary>
        public string DownloadData
        { get { return this.XmlData; } }

        /// <summary>
        /// Applied to each new request when above zero; because it is static, constructing an
        /// instance resets a value set earlier.
        /// </summary>
        public static int TimeOut { get; set; }

        /// <summary>
        /// Stored by LogOn and sent base64-encoded in the etoken header of later requests.
        /// </summary>
        public static string GeneralPassword { get; set; }

        #endregion

        #region "Contructor"
	
        public MobileSync()
        {
            // Resets the shared timeout for every instance, not just this one.
            TimeOut = TimeOutDefault;
			
            rsManager = new ResourceManager("Tallatix.Garmevo.DotNetControls.Properties.Resources", Assembly.GetExecutingAssembly());

            try
            {
                // No call has completed yet.
                returnCode = -1;
            }
            catch (NullReferenceException ex)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "MobileSync - " + ex.Message, LoggingLevel.LevelWarning);
            }
        }

        #endregion

        #region "helper functions"

        //This method converts the original value and copies it into the SecureString instance. 
        public static bool ConvertToSecureString(
                               string originalValue,
                               SecureString secureValue)
        {
            // A null originalValue throws here and is logged; the SecureString then keeps any
            // characters already appended, and the result is true in every case.
            try
            {
                foreach (char c in originalValue)
                {
                    secureValue.AppendChar(c);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "ConvertToSecureString - " + ex.Message, LoggingLevel.LevelWarning);
            }
            return true;
        }

        /// <summary>
        /// extract the data from the response after web service call.
        /// the phrase xmlfile refers to json or xml file.
        /// </summary>
        /// <returns></returns>
        private static string GetResponse(WebRequest webRequest, bool isZipFile)
        {
            // Stays empty if the request fails, so callers get an empty string and find the reason
            // in returnCode.
            string responseData = string.Empty;
            try
            {
                using (WebResponse webResponse = webRequest.GetResponse())
                {
                    // Bodies flagged as zipped are unpacked by ZipUnzipHelper.ExtractXml; all
                    // others are read whole as text.
                    if (isZipFile)
                    {
                        responseData = ZipUnzipHelper.ExtractXml(webResponse.GetResponseStream());
                    }
                    else
                    {
                        using (StreamReader sr = new StreamReader(webResponse.GetResponseStream())) { responseData = sr.ReadToEnd(); }
                    }
                }
                returnCode = 200;        // no exception status is OK;
            }
            catch (ArgumentException ex)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "GetResponse - " + ex.Message, LoggingLevel.LevelWarning);
                returnCode = -2;
            }
            catch (WebException ex)
            {
                // A missing response means no HTTP answer came back, for example on a timeout;
                // otherwise the server's status is used, such as 404. This branch writes no log
                // entry.
                returnCode = -3;
                if (ex.Response != null)
                    returnCode = (int)((HttpWebResponse)ex.Response).StatusCode;
            }
            catch (Exception ex)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "GetResponse - " + ex.Message, LoggingLevel.LevelWarning);
                returnCode = -4;
            }
            return responseData;
        }

        private static void AddAtlantikHeader(WebRequest webRequest, string atlantikToken)
        {
            // For example, the token "abc" yields the header value "SAML access_token=abc".
            webRequest.Headers.Add(HttpRequestHeader.Authorization, GetAuthorizationToken(atlantikToken));
        }

        /// <summary>
        /// Requests TimeServerUri + "/time" with the same token and returns the raw body, so
        /// TimeServerUri must already be set by Download or VerifyServerStatus; it also overwrites
        /// returnCode.
        /// </summary>
        private string GetTimeFromProspector(string atlantikToken)
        {
            // get time from sync dash time service.
            WebRequest webRequest = CreateWebRequest(new UriBuilder(new Uri(TimeServerUri + "/time")));

            // add authorization header.
            AddAtlantikHeader(webRequest, atlantikToken);
            return GetResponse(webRequest, false);
        }

        private string GetGarmevoTokenValue(string atlantikToken)
        {
            string encryptedGarmevoToken = string.Empty;
            const string iV = "TOKEN_KEY_PLACEHOLDER";

            // get the time from the server for sync-api requests to obtain a positive UTC time
            long timeStamp;
            // A token is built only when the body parses as a long; an empty or failed reply sends
            // an empty header value and the main request still goes ahead.
            if (long.TryParse(GetTimeFromProspector(atlantikToken), out timeStamp))
            {
                // The token combines the server's time, rather than the local clock, with the
                // ProductId and VersionNo recorded by Download.
                ExportToken token = new ExportToken(timeStamp, ProductId, VersionNo);
                encryptedGarmevoToken = token.AsEncryptedXml(iV);
            }
            return encryptedGarmevoToken;
        }

        public static string ScrambleGeneralPassword(string generalPassword)
        {
            string base64Password = string.Empty;
            // Null gives an empty string; for example, "ab" becomes the UTF-8 bytes 0x61 0x62,
            // encoded as "YWI=".
            if (generalPassword != null)
            {
                base64Password = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(generalPassword));
            }
            return base64Password;
        }

        /// <summary>
        /// The header value is empty when GeneralPassword is null.
        /// </summary>
        private static void AddGeneralPasswordHeader(WebRequest webRequest)
        {
            webRequest.Headers.Add("etoken", ScrambleGeneralPassword(GeneralPassword));
        }

        private void AddAuthorizationHeaders(WebRequest webRequest, string atlantikToken)
        {
            // Building this value makes a separate time request before the main request is sent.
            webRequest.Headers.Add("GarmevoToken", GetGarmevoTokenValue(atlantikToken));

            AddAtlantikHeader(webRequest, atlantikToken);

            AddGeneralPasswordHeader(webRequest);
        }

        /// <summary>
        /// Logs on to Atlantik and if the logon is successful 
        /// fetches the token from server and stores it in 
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public int LogOn(string userName, string password, string generalPassword, string logonServerUrl)
        {
            // initialize the return code;
            returnCode = -1;

            // Saved before the request, so later calls send it even if this logon fails.
            MobileSync.GeneralPassword = generalPassword;

            SecureString secureString = new SecureString();

            try
            {
                Uri uri = null;

                // An empty URL selects the default logon service; a null one throws and ends as
                // -4.
                if (logonServerUrl.Length == 0)
                {
                    uri = LogOnServerUri;
                }
                else
                {
                    uri = new Uri(logonServerUrl);
                }

                // create webrequest object to login atlantik.
                WebRequest webRequest = CreateWebRequest(new UriBuilder(uri));

                if (webRequest == null)
                {
                    return returnCode;
                }

                // validate the password credential, remove them from memory 
                // by allocating the SecureString
                ConvertToSecureString(password, secureString);

                // add crentails to webrequest object.
                webRequest.Credentials = new NetworkCredential(userName, secureString);

                // clear old token.
                AuthorizationToken = string.Empty;

                // register certificate validation
                ServicePointManager.ServerCertificateValidationCallback += new RemoteCertificateValidationCallback(ValidateRemoteCertificate);

                // create web response
                using (StreamReader sr = new StreamReader(webRequest.GetResponse().GetResponseStream()))
                {
                    // store authorization token.
                    AuthorizationToken = sr.ReadToEnd();
                }
                 
                // Reached only after the body has been read; that raw text becomes the token that
                // GetAuthorizationToken later wraps.
                returnCode = 200;        // no exception status is OK;
            }
            catch (ArgumentException ex)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "LogOn - " + ex.Message, LoggingLevel.LevelWarning);
                returnCode = -2;
            }
            catch (WebException ex)
            {
                returnCode = -3;
                if (ex.Response != null)
                {
                    //get actual error code returned from server
                    HttpStatusCode statusCode = ((HttpWebResponse)ex.Response).StatusCode;
                    returnCode = (int)statusCode;

                    // The connection has been established to the host computer, but the remote service is unavailable
                    // Retry the LogOn one more time, because after a fresh reboot of the computer the DNS resolution might fail 
                    if (statusCode != HttpStatusCode.Unauthorized)
                    {
                        // With the count at 3, the first failure retries (3 to 2), the second
                        // retries (2 to 1), and the third stops (1 to 0), giving three attempts in
                        // all; the nested call's code becomes this call's result.
                        LogOnRetryCount--;
                        if (LogOnRetryCount > 0)
                        {
                            returnCode = LogOn(userName, password, generalPassword, logonServerUrl);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "LogOn - " + ex.Message, LoggingLevel.LevelWarning);
                returnCode = -4;
            }
            finally
            {
                // clear password from memory.
                secureString.Dispose();
            }
            // Restores the retry budget for the next LogOn, whether or not this one succeeded.
            LogOnRetryCount = 3;
            return returnCode;
        }


        private static WebRequest CreateWebRequest(UriBuilder uriBuilder)
        {
            WebRequest webRequest = WebRequest.Create(uriBuilder.Uri);

            // Every request carries a no-cache header.
            webRequest.Headers.Add(HttpRequestHeader.CacheControl, "no-cache");

            // A zero or negative TimeOut leaves the framework's default timeout in place.
            if (TimeOut > 0)
            {
                webRequest.Timeout = TimeOut;
            }
            return webRequest;
        }


        /// <summary>
        /// Upload file after converting it to json format.
        /// </summary>
        /// <param name="exportData"></param>
        /// <returns></returns>
        public int UploadData(string urlServer, string exportData)
        {
            returnCode = -1;
            XmlData = string.Empty;
            try
            {
                Uri url = null;

                if (urlServer.Length == 0)
                {
                    url = new Uri("https://sync.example/wcf/service.svc/import");
                }
                else
                {
                    url = new Uri(urlServer + "/import");
                }

                // zip the export file, get the input stream
                using (Stream inputStream = ZipUnzipHelper.PackXml(ref exportData))
                {
                    // TimeServerUri is not set here, so the GarmevoToken header depends on an
                    // earlier Download or VerifyServerStatus call.
                    WebRequest webRequest = CreateWebRequest(new UriBuilder(url));

                    // add ExportToken and Authorization token in header.
                    AddAuthorizationHeaders(webRequest, AuthorizationToken);

                    // create web request object
                    webRequest.Method = "POST";

                    // extract the length
                    webRequest.ContentLength = inputStream.Length;

                    // set the content type from the help of constants
                    webRequest.ContentType = "application/octet-stream";

                    // get request stream
                    Stream requestStream = webRequest.GetRequestStream();

                    //write bytes to the stream
                    ZipUnzipHelper.CopyStream(inputStream, requestStream);

                    //get response data
                    XmlData = GetResponse(webRequest, true);
                }
            }
            catch (ArgumentException ex)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "UploadData - " + ex.Message, LoggingLevel.LevelWarning);
                returnCode = -2;
            }
            catch (WebException ex)
            {
                returnCode = -3;
                if (ex.Response != null)
                    returnCode = (int)((HttpWebResponse)ex.Response).StatusCode;
            }
            catch (Exception ex)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "UploadData - " + ex.Message, LoggingLevel.LevelWarning);
                returnCode = -4;
            }
            // Returns the code that GetResponse set, so an HTTP error from the upload shows up
            // here.
            return returnCode;
        }

        public int Download(string urlServer, string productId, string versionNo)
        {
            returnCode = -1;
            XmlData = string.Empty;

            ProductId = productId;
            VersionNo = versionNo;

            // The status check runs first; any result other than 200 stops here, including 503 for
            // a disabled service, whose message is then in DownloadData.
            returnCode = VerifyServerStatus(urlServer);
            if (returnCode != 200) { return returnCode; }

            Uri url = null;
            // Recomputing the address also sets TimeServerUri, which the token header below relies
            // on.
            if (urlServer.Length == 0)
            {
                url = new Uri("https://sync.example/wcf/service.svc/export");
                TimeServerUri = ServerUri;
            }
            else
            {
                url = new Uri(urlServer + "/export");
                TimeServerUri = urlServer;
            }

            WebRequest webRequest = CreateWebRequest(new UriBuilder(url));

            if (webRequest == null)
            {
                return returnCode;
            }
            // add Atlanik token
            AddAuthorizationHeaders(webRequest, AuthorizationToken);

            // download file
            XmlData = GetResponse(webRequest, true);

            // On success XmlData holds the unpacked export; on failure it is empty.
            return returnCode;
        }

        /// <summary>
        /// Verify the server for IsEnabled=0. This means, the service is disabled.
        /// </summary>
        public int VerifyServerStatus(string urlServer)
        {
            // Cleared so DownloadData shows only a message from this check.
            XmlData = string.Empty;

            Uri url = null;
            if (urlServer.Length == 0)
            {
                url = new Uri("https://sync.example/wcf/service.svc/app/garmevosyncstatus");
                TimeServerUri = ServerUri;
            }
            else
            {
                url = new Uri(urlServer + "/app/garmevosyncstatus");
                TimeServerUri = urlServer;
            }

            // create webrequest object
            WebRequest webRequest = CreateWebRequest(new UriBuilder(url));

            if (webRequest == null)
            {
                return returnCode;
            }

            // add Atlanik token
            AddAuthorizationHeaders(webRequest, AuthorizationToken);

            // The status reply is read as plain text, unlike the zipped export.
            string xmlFile = GetResponse(webRequest, false);
            if (returnCode != 200)
            {
                return returnCode;
            }

            // An empty reply counts as an enabled service.
            if (String.IsNullOrEmpty(xmlFile))
            {
                returnCode = 200;
                return returnCode;
            }

            StringReader srXmlstring = null;
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver, the parser fetches no external DTDs or entities that the reply
                // refers to.
                xmlDoc.XmlResolver = null;
                srXmlstring = new StringReader(xmlFile);
                xmlDoc.Load(srXmlstring);

                XmlNamespaceManager namespaceManager = new XmlNamespaceManager(xmlDoc.NameTable);
                namespaceManager.AddNamespace("xsd", "http://www.w3.org/2001/XMLSchema");
                namespaceManager.AddNamespace("xsi", "http://www.w3.org/2001/XMLSchema-instance");

                // search IsEnabled node
                XmlNode xmlNode = xmlDoc.SelectSingleNode("GarmevoSyncStatus/IsEnabled", namespaceManager);

                // The unprefixed path matches only a root GarmevoSyncStatus element in no
                // namespace, and the comparison is case-sensitive, so "False" counts as enabled; a
                // disabled service yields 503.
                if (xmlNode != null && xmlNode.InnerText == "false")
                {
                    returnCode = 503;

                    // the GarmevoSync service is disabled, get annoucement message from server.
                    xmlNode = xmlDoc.SelectSingleNode("GarmevoSyncStatus/Message", namespaceManager);
                    if (xmlNode != null)
                        this.XmlData = xmlNode.InnerText;
                }
            }
            catch (XmlException ex)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "VerifyServerStatus - " + ex.Message, LoggingLevel.LevelWarning);
                // Malformed XML is reported as -2, the same code as an argument error.
                returnCode = -2;
            }
            catch (ArgumentException ex)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "VerifyServerStatus - " + ex.Message, LoggingLevel.LevelWarning);
                returnCode = -2;
            }
            catch (Exception ex)
            {
                Logger.WriteLogEntry(rsManager.GetString("msgError") + "VerifyServerStatus - " + ex.Message, LoggingLevel.LevelWarning);
                returnCode = -4;
            }
            finally
            {
                if (srXmlstring != null)
                {
                    srXmlstring.Dispose();
                }
            }
            return returnCode;
        }

        /// <summary>
        /// Delegate method to validate remote certificate.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="certificate"></param>
        /// <param name="chain"></param>
        /// <param name="policyErrors"></param>
        /// <returns></returns>
        private bool ValidateRemoteCertificate(
            object sender, X509Certificate certificate,
            X509Chain chain, SslPolicyErrors policyErrors)
        {
            // Accepts any certificate without looking at policyErrors.
            if (MobileSync.IgnoreSSLErrors)
            {
                return true;
            }

            //if no policyerrors, then return true.
            return (policyErrors == SslPolicyErrors.None);
        }

        /// <summary>
        /// Get Authorization token
        /// </summary>
        /// <param name="atlantikToken"></param>
        /// <returns></returns>
        private static string GetAuthorizationToken(string atlantikToken)
        {
            // InvariantCulture keeps the header text the same whatever the user's locale.
            return string.Format(
                CultureInfo.InvariantCulture,
                MobileSync.AuthorizationHeaderFormat,
                atlantikToken);
        }
        #endregion

    }
}
