/*
 * Sends each outgoing SMS as one HTTP GET or POST request. OnConfigure reads settings into fields
 * and splits the text and binary target URLs at their first '?' into a base and a parameter
 * template. OnSubmit picks one template based on env.Encoded, fills its $placeholders through
 * SetParameters, resolves a $md5(...) token through SetMD5, and sends the request, adding basic
 * authorization, a client certificate and a proxy when they are configured. The result code comes
 * from the HTTP status, from mapped exceptions and from optional success or failure keywords in
 * the response body. OK results are then passed to the overridable ProcessHttpClientResponse.
 * OnInit creates the error reporter, and OnConfigure must run before OnSubmit because submission
 * relies on the fields it sets.
 */
namespace dordeTia
{
    using System;
    using System.Security.Cryptography;
    using System.Security.Cryptography.X509Certificates;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;
    using System.Collections.Generic;

    using ozConnectionAPI;
    using System.Net;
    using System.Net.Security;
    using System.Threading;
    using System.IO;
    using OzCommon;
    using System.Collections;
    using System.Net.Sockets;

    /// <summary>
    /// Holds per-instance state: configuration fields written by OnConfigure and the seqNo counter,
    /// which every submission advances.
    /// </summary>
    public class Main : OzConnectionEventsImpl
    {
        /// <summary>
        /// Created on the first OnGetConfigformControl call and reused after that.
        /// </summary>
        OzDriverHttpClientConfigForm form1;
        protected OzError MyError;
        /// <summary>
        /// The configured text-message URL as entered, without any '?' that OnConfigure appends;
        /// OnGetNiceName reads it.
        /// </summary>
        protected string TargetUrl;
        protected string TargetUrlbin;
        /// <summary>
        /// Query parameters of the two URLs, parsed into tables by FromUnparsedParams; OnSubmit
        /// builds requests from the raw parameter strings instead.
        /// </summary>
        protected ozHashtable OzHashTargetUrlParams;
        protected ozHashtable OzHashTargetUrlbinParams;

        /// <summary>
        /// Parts of the text URL on either side of its first '?': OnSubmit sends to the base and
        /// fills the placeholders in the parameter string.
        /// </summary>
        protected string TargetUrlBase;
        protected string TargetUrlParams;

        /// <summary>
        /// Same split for the binary URL, which OnSubmit uses for encoded messages.
        /// </summary>
        protected string TargetUrlBinBase;
        protected string TargetUrlBinParams;


        /// <summary>
        /// Lower-cased by OnConfigure; OnSubmit sends a POST only for 'post' and treats any other
        /// value as GET.
        /// </summary>
        protected string RequestMethod;
        protected string PostDataContentType;
        protected string Proxy;
        protected int ProxyPort;
        protected string ProxyUser;
        protected string ProxyPassword;
        /// <summary>
        /// Lower-cased, with 'none' removed; OnSubmit adds a header only for 'basic'.
        /// </summary>
        protected string HttpAuthorizationMethod;
        protected string HttpAuthorizationUser;
        protected string HttpAuthorizationPassword;
        protected string UserAgent;
        protected string EncodingCharset;
        protected bool UseCert = false;
        protected string CertFile;
        /// <summary>
        /// An empty value means the certificate file is loaded without a password.
        /// </summary>
        private string clientCertPass = "";
        /// <summary>
        /// Resolved from EncodingCharset, falling back to UTF-8 when the name is unknown; every
        /// URL-encoded placeholder value uses it.
        /// </summary>
        protected Encoding EncodingSelected;
        protected bool CbSegment               = true;
        protected bool CbTextAsBin             = true;
        protected bool CbMultipartAsBin        = false;
        protected bool CbUnicodeAsBin          = false;
        /// <summary>
        /// OnConfigure does not read this from settings, so it stays false unless a derived class
        /// sets it; together with the message fields it decides the long-text path in OnSubmit.
        /// </summary>
        protected bool CbMultipartGsm7BitAsText = false;
        /// <summary>
        /// Together with useXmlEncoding, selects which of the three modes UrlEnc uses.
        /// </summary>
        private bool noUrlEncoding;
        private bool useXmlEncoding;
        /// <summary>
        /// When on, requests use HTTP/1.0 with chunked sending turned off.
        /// </summary>
        private bool useHttpV10;
        /// <summary>
        /// Case-insensitive body keywords checked after a response arrives; a non-empty respSuccess
        /// takes precedence, and respFailed is then never checked.
        /// </summary>
        private string respSuccess = "";
        private string respFailed = "";
        /// <summary>
        /// In seconds; OnSubmit multiplies it by 1000 to set the request timeout.
        /// </summary>
        private int submitTimeOut = 20;
        /// <summary>
        /// Substituted for $seqno. It starts at 0 and advances once per SetParameters call, whether
        /// or not the template uses the token.
        /// </summary>
        private ulong seqNo;

        //ServicePointManager.CertificatePolicy - specifies a callback method to validate SSL certificates.
        private ozCertificateAccepterPolicy certAccepter;


        #region Variables
        public override Form OnGetConfigformControl()
        {
            // Builds the form once; later calls return the same instance.
            return form1 != null ? form1 : (form1 = new OzDriverHttpClientConfigForm());
        }

        public override string OnGetConfigFormControlName()
        {
            return "dordeTia.ozDriverHTTPClient_ConfigForm";
        }

        #endregion Variables


        #region Driver interface

        public override void OnInit()
        {
            // Provider descriptions ===========================================================
            //  Always set the descriptive informations at least to default values for exception
            //  handling wich could take place if the dll cannot be initialized properly.
            Description.ServiceProviderConnectionName           = "HTTP Client Connection";
            Description.ServiceProviderConnectionDescription    = "The HTTP client protocol can be used to connect your PC directly to the Short Message Service Center (SMSC) for sending SMS messages over the Internet. For each outgoing message an HTTP GET or HTTP POST request is used. Text and binary SMS message types are supported";
            Description.ServiceProviderProtocol                 = "HTTPClient";
            Description.ServiceProviderConnectionIcon80X56      = "httpclient.gif";
            Description.Page                                    = "IP SMS connections (SMS)";
            Description.LicenceName                             = "HTC";
            Description.Order = 10; // 'order' means inserting block in .ini file

            //--------------------------------------------------------------------------------

            if(null != SmsServer)
            {
                // MyError exists only when a server is attached. OnConfigure and OnSubmit call it
                // without checking it, so OnInit must run with SmsServer set first.
                MyError = new OzError(SmsServer.Logwriter);
            }
        }

        public override string OnGetNiceName()
        {
            // Before OnConfigure sets TargetUrl it is null, which string concatenation treats as
            // empty, so the name then ends with ' at '.
            return SmsServer.NiceName + " at " + TargetUrl;
        }

        // Copies parameters from config entity (ozConnectionAPI.OzConnectionSMS) and reads encodings.
        public override void OnConfigure(ozHashtable settings, StringBuilder error)
        {
            OzValueProperties valueprops;
            string targeturl;

            // TargetURL
            valueprops  = OzValueValidator.CheckValue(SmsServer.Logwriter, "TargetURL", settings, null, "http://server.sms.com/send.cgi?receiver=$recipient&sender=$originator&msg=$messagedata&id=$messageid", false, true, false, OzValueValidator.ValueCheckUrl, false, error);
            targeturl = valueprops.GetStringParamValue;
            if(targeturl.IndexOf('?') < 0) targeturl += "?";
            // A count of 2 splits only at the first '?', so any later '?' stays inside the
            // parameter string.
            String[] arrTargetUrl = targeturl.Split("?".ToCharArray(), 2);
            this.TargetUrlBase      = arrTargetUrl[0];
            this.TargetUrlParams    = arrTargetUrl[1];
            this.OzHashTargetUrlParams = new ozHashtable();
            this.OzHashTargetUrlParams.FromUnparsedParams(arrTargetUrl[1]);
            // Stores the value as configured, not the copy with an appended '?'.
            this.TargetUrl = valueprops.GetStringParamValue;

            // TargetURLBIN
            valueprops  = OzValueValidator.CheckValue(SmsServer.Logwriter, "TargetURLBIN", settings, null, "http://server.sms.com/send.cgi?receiver=$recipient&sender=$originator&udh=$udhHEX&ud=$udHEX&dcs=$dcsHEX&PID=$pidHEX", false, true, false, OzValueValidator.ValueCheckUrl, false, error);
            // Same split as for the text URL, applied to the binary URL template.
            targeturl = valueprops.GetStringParamValue;
            if(targeturl.IndexOf('?') < 0) targeturl += "?";
            String[] arrTargetUrlBin = targeturl.Split("?".ToCharArray(), 2);
            this.TargetUrlBinBase   = arrTargetUrlBin[0];
            this.TargetUrlBinParams = arrTargetUrlBin[1];
            this.OzHashTargetUrlbinParams = new ozHashtable();
            this.OzHashTargetUrlbinParams.FromUnparsedParams(arrTargetUrlBin[1]);
            this.TargetUrlbin = valueprops.GetStringParamValue;

            //RequestMethod
            ArrayList methodRange   = new ArrayList(new object[]{"Get", "Post"});
            valueprops              = OzValueValidator.CheckValue(SmsServer.Logwriter, "RequestMethod", settings, methodRange, "Get", false, false, false, OzValueValidator.ValueCheckGeneral, false, error);
            // Lower-cased so that OnSubmit can compare it with 'post'.
            this.RequestMethod      = valueprops.GetStringParamValue.ToLower();

            //PostDataContentType
            valueprops              = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "PostDataContentType", settings, "application/x-www-form-urlencoded", error);
            this.PostDataContentType= valueprops.GetStringParamValue;

            //Proxy
            valueprops              = OzValueValidator.CheckValue(SmsServer.Logwriter, "Proxy", settings, null, "", true, true, false, OzValueValidator.ValueCheckGeneral, false, error);
            this.Proxy              = valueprops.GetStringParamValue;

            //ProxyPort
            ArrayList portRange     = new ArrayList(new object[]{0, 65535});
            // Limited to 0 through 65535, with 8080 as the default.
            valueprops              = OzValueValidator.CheckValue(SmsServer.Logwriter, "ProxyPort", settings, portRange, 8080, true, true, false, OzValueValidator.ValueCheckBypassInt32MinMax, true, error);
            this.ProxyPort          = valueprops.GetInt32ParamValue;

            //ProxyUser
            valueprops              = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "ProxyUser", settings, "", error);
            this.ProxyUser          = valueprops.GetStringParamValue;

            //ProxyPassword
            valueprops              = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "ProxyPassword", settings, "", error);
            this.ProxyPassword      = valueprops.GetStringParamValue;

            //HTTPAuthorizationMethod
            ArrayList authMethodRange = new ArrayList(new object[]{"", "Basic", "Digest"});
            valueprops              = OzValueValidator.CheckValue(SmsServer.Logwriter, "HTTPAuthorizationMethod", settings, authMethodRange, "", true, false, false, OzValueValidator.ValueCheckGeneral, false, error);
            // Lower-casing and then removing 'none' makes 'None' an empty string, the same as no
            // authorization. 'digest' is stored, but OnSubmit acts only on 'basic'.
            this.HttpAuthorizationMethod= valueprops.GetStringParamValue.ToLower().Replace("none", "");

            //HTTPAuthorizationUser
            valueprops              = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "HTTPAuthorizationUser", settings, "", error);
            this.HttpAuthorizationUser = valueprops.GetStringParamValue;

            //HTTPAuthorizationPassword
            valueprops              = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "HTTPAuthorizationPassword", settings, "", error);
            this.HttpAuthorizationPassword = valueprops.GetStringParamValue;

            //UserAgent
            valueprops              = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "UserAgent", settings, SmsServer.ProductName + "/" + SmsServer.ProductVersion + " (+" + SmsServer.ProductUrl + ")", error);
            // The default User-Agent is built from the server's product name, version and URL.
            this.UserAgent          = valueprops.GetStringParamValue;

            //RespSuccess
            valueprops              = OzValueValidator.CheckValue(SmsServer.Logwriter, "RespSuccess", settings, null, "", true, false, false, OzValueValidator.ValueCheckGeneral, false, error);
            this.respSuccess        = valueprops.GetStringParamValue;

            //RespFailed
            valueprops              = OzValueValidator.CheckValue(SmsServer.Logwriter, "RespFailed", settings, null, "", true, false, false, OzValueValidator.ValueCheckGeneral, false, error);
            this.respFailed         = valueprops.GetStringParamValue;

            // Not neccessary with this driver
            ArrayList pollIntervalRange = new ArrayList(new object[] {0});
            // The checked value is discarded, so the setting is only validated here; the next line
            // turns off delivery report requests on the server for this connection.
            OzValueValidator.CheckValue(SmsServer.Logwriter, "PollInterval", settings, pollIntervalRange, 2, false, false, false, OzValueValidator.ValueCheckBypassInt32Greater, true, error);
            SmsServer.DeliveryReportRequest = false;

            //EncodingCharset
            // (HTTP body) payload de/encoding for 8-Bit encoded short messages
            ArrayList charsetNames  = OzCommonStrings.CharsetNames(OzCommonStrings.CharsetInfo.Encoder);
            // The sorted list of encoder charset names is the allowed range for EncodingCharset.
            charsetNames.Sort();
            valueprops              = OzValueValidator.CheckValue(SmsServer.Logwriter, "EncodingCharset", settings, charsetNames, "utf-8", true, false, false, OzValueValidator.ValueCheckGeneral, false, error);
            this.EncodingCharset    = valueprops.GetStringParamValue;
            // Encoding.GetEncoding throws for names the runtime does not know, and the catch then
            // falls back to UTF-8.
            try
            {this.EncodingSelected = Encoding.GetEncoding(this.EncodingCharset);}
            catch {
                // An unknown name of exactly 'utf8' falls back without a report; any other unknown
                // name is reported before the fallback.
                if(EncodingCharset !=   "utf8")
                {
                    MyError.Report(OzError.ERROR_INVALID_ENCODING, "ENCNAME", EncodingCharset);
                }
                this.EncodingSelected = Encoding.UTF8;}

            //cbTextAsBin
            valueprops              = OzValueValidator.CheckValueOnOffOff(SmsServer.Logwriter, "cbTextAsBin", settings, error);
            this.CbTextAsBin        = valueprops.GetBoolParamValue;

            //cbMultipartAsBin
            valueprops              = OzValueValidator.CheckValueOnOffOff(SmsServer.Logwriter, "cbMultipartAsBin", settings, error);
            this.CbMultipartAsBin   = valueprops.GetBoolParamValue;

            //cbUnicodeAsBin
            valueprops              = OzValueValidator.CheckValueOnOffOn(SmsServer.Logwriter, "cbUnicodeAsBin", settings, error);
            this.CbUnicodeAsBin     = valueprops.GetBoolParamValue;

            //cbSegment
            valueprops              = OzValueValidator.CheckValueOnOffOn(SmsServer.Logwriter, "cbSegment", settings, error);
            this.CbSegment          = valueprops.GetBoolParamValue;

            //UseCert
            valueprops              = OzValueValidator.CheckValueOnOffOff(SmsServer.Logwriter, "UseCert", settings, error);
            this.UseCert            = valueprops.GetBoolParamValue;

            //noURLEncoding
            valueprops              = OzValueValidator.CheckValueOnOffOff(SmsServer.Logwriter, "noURLEncoding", settings, error);
            this.noUrlEncoding      = valueprops.GetBoolParamValue;

            //useXMLEncoding
            valueprops              = OzValueValidator.CheckValueOnOffOff(SmsServer.Logwriter, "useXMLEncoding", settings, error);
            this.useXmlEncoding     = valueprops.GetBoolParamValue;

            //CertFile
            valueprops              = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "CertFile", settings, "C:\\mycert.cer", error);
            this.CertFile           = valueprops.GetStringParamValue;

            //PasswordCert
            valueprops              = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "PasswordCert", settings, "", error);
            this.clientCertPass     = valueprops.GetStringParamValue;

            //SubmitTimeout
            ArrayList submitTimeoutRange = new ArrayList(new object[] { 3 });
            // Lower bound of 3 with a default of 20 seconds; OnSubmit turns it into milliseconds.
            valueprops              = OzValueValidator.CheckValue(SmsServer.Logwriter, "SubmitTimeout", settings, submitTimeoutRange, 20, true, false, false, OzValueValidator.ValueCheckBypassInt32Greater, true, error);
            this.submitTimeOut      = valueprops.GetInt32ParamValue;

            //cbUseHTTP10
            valueprops              = OzValueValidator.CheckValueOnOffOff(SmsServer.Logwriter, "cbUseHTTP10", settings, error);
            // Read last; OnSubmit uses it to force HTTP/1.0 on both GET and POST.
            this.useHttpV10         = valueprops.GetBoolParamValue;
        }

        public override bool SendSegmented()
        {
            // This and the three Send...AsBinary overrides return the flags read in OnConfigure;
            // before it runs, they return the field initializer values.
            return CbSegment;
        }

        public override bool SendTextAsBinary()
        {
            return CbTextAsBin;
        }

        public override bool SendMultipartTextAsBinary()
        {
            return CbMultipartAsBin;
        }

        public override bool SendUnicodeTextAsBinary()
        {
            return CbUnicodeAsBin;
        }

        private string UrlEnc(string data, Encoding enc)
        {

            // noUrlEncoding alone passes values through unchanged, and with useXmlEncoding as well
            // they are XML-escaped. Otherwise they are URL-encoded in the given encoding, and
            // useXmlEncoding then has no effect.
            if (noUrlEncoding)
            {
                if (useXmlEncoding)
                    return OzCommonXml.XmlEncode(data);
                else
                    return data;
            }
            else
                return OzCommonStrings.UrlEncode(data, enc);
        }

        /// <summary>
        /// Builds, sends and evaluates one HTTP request for a message and returns a queue result
        /// code; errorCode and errorMessage are written on the failure paths and may also be set by
        /// ProcessHttpClientResponse.
        /// </summary>
        public override int OnSubmit(OzConnectionSMS env, ref int errorCode, ref string errorMessage)
        {
            HttpWebRequest request                  = null;
            HttpWebResponse response                = null;
            string strResponse                      = "";
            string targeturl;
            StringBuilder requestParams             = new StringBuilder();
            // True only when CbMultipartGsm7BitAsText is on and the message is encoded and carries
            // Udtext; such messages go to the text URL and send the segment text.
            bool longTextWithUdh                    = (CbMultipartGsm7BitAsText && (env.Udtext.Length > 0) && env.Encoded);

            // Encoded messages use the binary template; all others, including the long-text case,
            // use the text template.
            if(env.Encoded && !longTextWithUdh)
            {
                targeturl = TargetUrlBinBase;
                requestParams.Append(TargetUrlBinParams);
            }
            else
            {
                targeturl = TargetUrlBase;
                requestParams.Append(TargetUrlParams);
            }

            // Replace $parameters in RequestParams

            SetParameters(ref requestParams, env, longTextWithUdh);
            // SetMD5 runs after placeholder substitution, so a $md5(...) token hashes the
            // substituted values rather than the placeholder names.
            SetMD5(ref requestParams);


            string httpPostContent = "";
            int result;
            // Set once GetResponse returns, so that the finally block reads the body only when
            // response is non-null.
            bool responseReceived = false;
            try
            {
                String address = targeturl;
                if (RequestMethod.ToLower() == "post")
                {
                    request = (HttpWebRequest)WebRequest.Create(address);
                    if (useHttpV10)
                    {
                        request.ProtocolVersion = HttpVersion.Version10;
                        request.SendChunked = false;
                    }
                    request.Method = RequestMethod.ToUpper();
                    request.ContentType = PostDataContentType;
                    request.ContentLength = requestParams.Length;
                    request.KeepAlive = false;

                    // For POST the filled parameter string becomes the request body; it is written
                    // and the stream closed before GetResponse.
                    Stream requestStream = request.GetRequestStream();
                    byte[] postData = OzCommonStrings.StringToByteArray(requestParams.ToString());
                    requestStream.Write(postData, 0, postData.Length);
                    requestStream.Close();
                    // Kept only so that the communication log can show the POST body.
                    httpPostContent = requestParams.ToString();
                }
                else
                {
                    // For GET the filled parameters are appended after '?' as the query string.
                    request = (HttpWebRequest)(WebRequest.Create(address + "?" + requestParams));
                    if (useHttpV10)
                    {
                        request.ProtocolVersion = HttpVersion.Version10;
                        request.SendChunked = false;
                    }
                    request.Method = RequestMethod.ToUpper();
                    request.KeepAlive = false;
                    request.ContentType = PostDataContentType;
                }

                // Intialize HTTP authorization/authentication
                if (HttpAuthorizationMethod.ToLower() == "basic")
                {
                    // The header is sent with the first request rather than after a server
                    // challenge.
                    SetBasicAuthHeader(request);
                }
                // Example: the default SubmitTimeout of 20 gives 20000 ms.
                request.Timeout = submitTimeOut * 1000;
                // A client certificate is attached only when the address starts with 'https:' (in
                // any case) and UseCert is on.
                if (address.ToLowerInvariant().StartsWith("https:") == true && UseCert == true)
                {

                    X509Certificate2 clientCert = null;
                    // With an empty password the file is loaded through the one-argument
                    // constructor.
                    if (clientCertPass == "")
                    {
                        clientCert = new X509Certificate2(CertFile);
                    }
                    else
                    {
                        clientCert = new X509Certificate2(CertFile, clientCertPass);
                    }
                    // Validate the server certificate
                    System.Net.ServicePointManager.ServerCertificateValidationCallback -= ValidateServerCertificate;
                    // Removing the handler before adding it keeps at most one registration across
                    // repeated submissions. The callback lives on ServicePointManager, so it
                    // applies to HTTPS requests across the whole process.
                    System.Net.ServicePointManager.ServerCertificateValidationCallback += ValidateServerCertificate;

                    request.ClientCertificates.Add(clientCert);
                }


                // The 'User-Agent:' header of HTTP request will be initalized with:
                // COM-Server product name + version + website
                request.UserAgent = UserAgent;

                // If Proxy is used, initialize settings
                if (!string.IsNullOrEmpty(Proxy))
                {
                    // A proxy is used only when a host is configured. Local addresses bypass it,
                    // and the credentials are set even when user and password are empty.
                    NetworkCredential networkCredential = new NetworkCredential(ProxyUser, ProxyPassword);
                    WebProxy webproxy = new WebProxy(Proxy, ProxyPort);
                    webproxy.BypassProxyOnLocal = true;
                    webproxy.Credentials = networkCredential;
                    request.Proxy = webproxy;
                }

                
                //send out http request and receive answer
                response = (HttpWebResponse)request.GetResponse();
                // Reached only when GetResponse returns without throwing.
                responseReceived = true;

                // HTTP Status 200 is "Ok"
                if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Accepted)
                {
                    // Only 200 and 202 count as success. Any other status that GetResponse returns
                    // without throwing, such as 204, becomes ProtocolError.
                    result = (int)OzQueueItemResultCode.OK;
                }
                else
                {
                    result = (int)OzQueueItemResultCode.ProtocolError;
                }
            }

            // WebExceptionStatus
            catch (WebException webEx)
            {

                // HttpWebRequest throws WebException with status ProtocolError for error statuses
                // such as 404 or 500, so those responses end in that case below.
                switch (webEx.Status)
                {
                    // Timeout on PostRequest() access
                    case WebExceptionStatus.Timeout:
                        errorCode = OzError.ERROR_HTTPREQUEST;
                        errorMessage = "ERROR " + OzError.ERROR_HTTPREQUEST.ToString() +
                            ": HTTP request timeout. [" + TargetUrlBase + "?" + requestParams + "]";
                        // A timeout returns the server's SubmitTimeoutAct rather than a fixed
                        // code; the message shows a URL built from TargetUrlBase and the filled
                        // parameters.
                        result = SmsServer.SubmitTimeoutAct;
                        break;
                    case WebExceptionStatus.ConnectFailure:
                        errorCode = OzError.ERROR_HTTPREQUEST;
                        errorMessage = "ERROR " + OzError.ERROR_HTTPREQUEST.ToString() +
                            ": HTTP request error: Cannot connect to server.";
                        result = (int)OzQueueItemResultCode.ProtocolError;
                        break;
                    case WebExceptionStatus.ProtocolError:
                        errorCode = OzError.ERROR_HTTPREQUEST;
                        errorMessage = "ERROR " + OzError.ERROR_HTTPREQUEST.ToString() +
                            ": HTTP request error: " + webEx.Message;
                        result = (int)OzQueueItemResultCode.ProtocolError;
                        break;
                    case WebExceptionStatus.RequestCanceled:
                        errorCode = OzError.ERROR_HTTPREQUEST;
                        errorMessage = "ERROR " + OzError.ERROR_HTTPREQUEST.ToString() +
                            ": HTTP request was canceled.";
                        result = (int)OzQueueItemResultCode.ProtocolError;
                        break;
                    default:
                        errorCode = OzError.ERROR_HTTPREQUEST;
                        errorMessage = "ERROR " + OzError.ERROR_HTTPREQUEST.ToString() +
                            ": HTTP request exception." + webEx.Message;
                        result = (int)OzQueueItemResultCode.ProtocolError;
                        break;
                }
            }

            // Any other runtime exceptions
            catch (Exception ozEx)
            {

                // A plain TimeoutException gets the same SubmitTimeoutAct handling as a
                // WebException timeout; every other exception becomes ProtocolError.
                if (ozEx is TimeoutException)
                {
                    errorCode = OzError.ERROR_HTTPREQUEST;
                    errorMessage = "ERROR " + OzError.ERROR_HTTPREQUEST.ToString() +
                        ": Request Timeout.";
                    result = SmsServer.SubmitTimeoutAct;
                }
                else
                {
                    errorCode = OzError.ERROR_HTTPREQUEST;
                    errorMessage = "ERROR " + OzError.ERROR_HTTPREQUEST.ToString() +
                        ": Exception." + ozEx.Message;
                    result = (int)OzQueueItemResultCode.ProtocolError;
                }
            }


            // Any other finalizer actions after connection
            finally
            {
                // Runs on every path: it logs the request, reads and logs the body, and applies
                // the keyword checks, which can turn an OK result into ProtocolError.
                try
                {
                    StringBuilder headerProtocol = new StringBuilder();
                    // request is null only when WebRequest.Create failed, and then nothing is
                    // logged or read.
                    if (request != null)
                    {
                        if (SmsServer.CanLogMsgs || SmsServer.CanLogComm)
                        {
                            MyError.Report(OzError.INFO_REQUEST_SENT, "URL", targeturl);
                        }
                        if (SmsServer.CanLogComm)
                        {
                            headerProtocol.Remove(0, headerProtocol.Length);
                            // Rebuilds a request line such as 'POST /send.cgi HTTP/1.1', followed
                            // by the header block, for the communication log.
                            headerProtocol.Append(request.Method + " " + request.RequestUri.PathAndQuery
                                + " HTTP/" + request.ProtocolVersion + Environment.NewLine);
                            headerProtocol.Append(request.Headers.ToString());
                            SmsServer.Logwriter.Log("-> ", headerProtocol.ToString());
                            headerProtocol.Remove(0, headerProtocol.Length);
                            // For GET, httpPostContent stays empty, so only the header block is
                            // logged.
                            if (httpPostContent != "")
                            {
                                headerProtocol.Append(Environment.NewLine + httpPostContent);
                            }
                            if (headerProtocol.Length > 0)
                            {
                                SmsServer.Logwriter.Log("-> ", headerProtocol.ToString());
                            }
                        }

                        // The body is read only after a successful GetResponse, because
                        // response is still null when an exception occurred.
                        if (responseReceived)
                        {
                            // Disposing the reader also closes the response stream.
                            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                            {
                                strResponse = reader.ReadToEnd();
                            }
                            if (SmsServer.CanLogMsgs || SmsServer.CanLogComm)
                            {
                                MyError.Report(OzError.INFO_RESPONSE_RECEIVED, "URL", targeturl);
                            }
                            if (SmsServer.CanLogComm)
                            {
                                headerProtocol.Remove(0, headerProtocol.Length);
                                // Rebuilds a status line such as 'HTTP/1.1 200 OK', followed by
                                // the response headers.
                                headerProtocol.Append("HTTP/" + response.ProtocolVersion + " " + (int)response.StatusCode + " "
                                    + response.StatusDescription + Environment.NewLine);
                                headerProtocol.Append(response.Headers.ToString());
                                SmsServer.Logwriter.Log("<- ", headerProtocol.ToString());
                                headerProtocol.Remove(0, headerProtocol.Length);
                                if (strResponse != "")
                                {
                                    headerProtocol.Append(strResponse);
                                    SmsServer.Logwriter.Log("<- ", headerProtocol.ToString());
                                }
                            }

                            // If any respSuccess check our specific keywords in response
                            if (respSuccess.Length > 0)
                            {
                                // Example: with RespSuccess 'OK', a body 'ok id=7' passes because
                                // the match ignores case, while a body 'ERR' sets code 4601 and
                                // ProtocolError.
                                if (strResponse.IndexOf(respSuccess, StringComparison.InvariantCultureIgnoreCase) < 0)
                                {
                                    errorCode = 4601;
                                    errorMessage = "ERROR " + 4601.ToString() +
                                        ": Delivery success indication keyword ('" + respSuccess + "') was not found in HTTP response: "
                                        + strResponse;
                                    result = (int)OzQueueItemResultCode.ProtocolError;
                                }
                            }
                            else if (respFailed.Length > 0)
                            {
                                // Checked only when RespSuccess is empty; finding the keyword
                                // anywhere in the body fails the submission.
                                if (strResponse.IndexOf(respFailed, StringComparison.InvariantCultureIgnoreCase) >= 0)
                                {
                                    errorCode = 4601;
                                    errorMessage = "ERROR " + 4601.ToString() +
                                        ": Delivery failure indication keyword ('" + respFailed + "')  was found in HTTP response: "
                                        + strResponse;
                                    result = (int)OzQueueItemResultCode.ProtocolError;
                                }
                            }
                        }

                        // Logs any error message, whether set in a catch block or by the keyword
                        // checks.
                        if (errorMessage != "" && SmsServer.CanLogMsgs)
                        {
                            SmsServer.Logwriter.Log(errorMessage);
                        }
                        headerProtocol.Remove(0, headerProtocol.Length);
                    }
                }
                catch (Exception ex)
                {
                    // Any failure while logging or reading the body replaces the result with
                    // ProtocolError and code 4601.
                    errorMessage = MyError.Report(4601, "MSG", ex.Message);
                    errorCode = 4601;
                    result = (int)OzQueueItemResultCode.ProtocolError;
                }
            }

            // Parsing HTTP response data ...
            if (result == (int)OzQueueItemResultCode.OK)
            {
                // Only an OK result reaches the hook, and response is then non-null because OK is
                // only assigned after GetResponse returns.
                result = ProcessHttpClientResponse(env, response, strResponse, ref errorCode, ref errorMessage);
            }

            return result;
        }

        /// <summary>
        /// Hook for interpreting the response body. The base version ignores its inputs and returns
        /// 0, and whatever it returns becomes the result of OnSubmit.
        /// </summary>
        protected virtual int ProcessHttpClientResponse(OzConnectionSMS sms, HttpWebResponse response, string responsedata, ref int errorCode, ref string errorMessage)
        {
            return 0;
        }

        #endregion Driver interface


        #region Helpers

        /// Intialize HTTP authorization/authentication
        protected void SetBasicAuthHeader(WebRequest req)
        {
            // Example: user 'u' and password 'p' give 'u:p', which is sent as 'Basic dTpw'. The
            // bytes come from Encoding.Default, so non-ASCII credentials depend on the runtime's
            // default encoding.
            string authInfo = HttpAuthorizationUser + ":" + HttpAuthorizationPassword;
            authInfo = Convert.ToBase64String(Encoding.Default.GetBytes(authInfo));
            req.Headers["Authorization"] = "Basic " + authInfo;
        }

        private void SetMD5(ref StringBuilder sb)
        {
            try
            {
                // Checks if any $md5( ... ) token exists
                Regex rgx = new Regex(@"\$[Mm][Dd]5\((.*?)\)");
                // The lazy '.*?' stops at the first ')', so arguments cannot contain a closing
                // parenthesis, and only the first match in the string is processed.
                Match match = rgx.Match(sb.ToString());

                // If no token found, no md5 conversion is neccessary
                if (!match.Success)
                {
                    // Without a token the parameter string is left untouched.
                    return;
                }

                // Get token in $md5(xxx) format
                string token = match.Groups[0].ToString();

                // Split each value into separate array field
                string[] arguments = match.Groups[1].ToString().Split(new char[] { ',' });

                // Concatenate string for encryption
                string concatenated = string.Empty;
                // Arguments are trimmed and joined with no separator. Example: '$md5(user,
                // secret)' hashes 'usersecret', and the whole token text is then replaced by the
                // 32-character digest.
                for (int i = 0; i < arguments.Length; i++)
                {
                    arguments[i] = arguments[i].Trim();
                    concatenated += arguments[i];
                }
                // Get MD5 encrypted token
                string hash = CalculateMD5Hash(concatenated);

                // Replace MD5 token in full string with encrypted token
                sb.Replace(token, hash);
            }
            catch (Exception ozExMD5)
            {
                // On any exception the error is reported and the parameter string is left as it
                // was, so the $md5 token is sent unchanged.
                MyError.Report(OzError.ERROR_MD5HASHCOMPUTE, "MSG", ozExMD5.Message);
            }
        }

        /// Replaces placeholder variables contained into a string
        private void SetParameters(ref StringBuilder requestParams, OzConnectionSMS env, bool longTextWithUdh)
        {
            // Raw variants are replaced before their shorter names, because '$recipient' would
            // otherwise match the start of '$recipientraw' and leave 'raw' behind. The same
            // ordering applies to the $messagedata and $dcs families below. Raw values are
            // inserted without any encoding.
            requestParams.Replace("$recipientraw", env.Receiver);
            requestParams.Replace("$originatorraw", env.Sender);
            requestParams.Replace("$callbackidraw", env.CallbackId);

            //urlencode receipient etc.
            requestParams.Replace("$recipient", UrlEnc(env.Receiver, EncodingSelected));
            requestParams.Replace("$originator", UrlEnc(env.Sender, EncodingSelected));
            requestParams.Replace("$callbackid", UrlEnc(env.CallbackId, EncodingSelected));

            // If message body overflows the maximum single limit (140 or 70) ...
            if (longTextWithUdh)
            {
                // ... and another encoding was chosen to enable longer texts :
                // replace short text with its segment in the encoding format
                // chosen for long text (for example, GSM 7 bit...):
                string udtext = env.Udtext;

                // Code page 28592 is ISO-8859-2. On that page these grave- or ring-accented
                // letters in the segment text are swapped for acute-accented ones before encoding.
                if (28592 == EncodingSelected.CodePage)
                {
                    udtext = udtext.Replace('à', 'á');
                    udtext = udtext.Replace('ì', 'í');
                    udtext = udtext.Replace('ò', 'ó');
                    udtext = udtext.Replace('ù', 'ú');
                    udtext = udtext.Replace('Å', 'Á');
                    udtext = udtext.Replace('ì', 'Í');
                }

                // The long-text case sends the segment text; otherwise $messagedataprep carries
                // the full message data.
                requestParams.Replace("$messagedataprep", UrlEnc(udtext, EncodingSelected));
            }
            else
                requestParams.Replace("$messagedataprep", UrlEnc(env.MessageData, EncodingSelected));

            // These longer names are replaced before the plain $messagedata for the prefix reason
            // given above.
            requestParams.Replace("$messagedataraw", env.MessageData);
            // The hex and wide-hex forms of the message data are URL-encoded like the other
            // values.
            requestParams.Replace("$messagedatahex", UrlEnc(OzCommonStrings.ToHexString(env.MessageData), EncodingSelected));
            requestParams.Replace("$messagedatawidehex", UrlEnc(OzCommonStrings.ToWideHexString(env.MessageData), EncodingSelected));
            requestParams.Replace("$messagedata", UrlEnc(env.MessageData, EncodingSelected));
            requestParams.Replace("$messagetype", UrlEnc(env.MessageType, EncodingSelected));
            requestParams.Replace("$messageid", UrlEnc(env.MessageId, EncodingSelected));
            // The post-increment runs on every call, so each submission consumes one number,
            // starting with 0 for the first.
            requestParams.Replace("$seqno", (seqNo++).ToString());

            // Account credentials from the message are URL-encoded like the other values.
            requestParams.Replace("$username", UrlEnc(env.Username, EncodingSelected));
            requestParams.Replace("$password", UrlEnc(env.Userpassword, EncodingSelected));

            // ---------------------

            requestParams.Replace("$udhex", OzCommonStrings.ToHexString(env.Ud));
            // Each hex token is accepted in lower- and upper-case spelling; the user-data hex
            // strings are inserted without UrlEnc.
            requestParams.Replace("$udHEX", OzCommonStrings.ToHexString(env.Ud));

            requestParams.Replace("$udhhex", OzCommonStrings.ToHexString(env.Udh));
            requestParams.Replace("$udhHEX", OzCommonStrings.ToHexString(env.Udh));

            requestParams.Replace("$udhudhex", OzCommonStrings.ToHexString(env.UdhPlusUd));
            requestParams.Replace("$udhudHEX", OzCommonStrings.ToHexString(env.UdhPlusUd));

            // The user data length is converted to hex and then encoded.
            requestParams.Replace("$udl", UrlEnc(OzCommonStrings.ToHexString(env.Udl.ToString()), EncodingSelected));

            // DCS as HEX and DECIMAL value
            string strDcsHex = OzCommonStrings.ToHexString(env.Dcs.ToString());
            // $dcshex, $dcsHEX, $dcsdec and $dcsDEC are replaced before the bare $dcs further
            // down, which would otherwise consume their prefix; bare $dcs yields the same hex
            // string as $dcshex.
            requestParams.Replace("$dcshex", UrlEnc(strDcsHex, EncodingSelected));
            requestParams.Replace("$dcsHEX", UrlEnc(strDcsHex, EncodingSelected));
            string strDcsDec = env.Dcs.ToString();
            requestParams.Replace("$dcsdec", UrlEnc(strDcsDec, EncodingSelected));
            requestParams.Replace("$dcsDEC", UrlEnc(strDcsDec, EncodingSelected));

            // Data Codeing Scheme
            requestParams.Replace("$dcs", UrlEnc(OzCommonStrings.ToHexString(env.Dcs.ToString()), EncodingSelected));

            // --- PID HEX --- PID DEC ---
            string strPidHex = OzCommonStrings.ToHexString(env.Pid.ToString());
            // PID follows the same hex and decimal scheme as DCS.
            requestParams.Replace("$pidhex", UrlEnc(strPidHex, EncodingSelected));
            requestParams.Replace("$pidHEX", UrlEnc(strPidHex, EncodingSelected));
            string strPidDec = env.Pid.ToString();
            requestParams.Replace("$piddec", UrlEnc(strPidDec, EncodingSelected));
            requestParams.Replace("$pidDEC", UrlEnc(strPidDec, EncodingSelected));

            // --- TP-DRREQ --- FO=0x2 --- INT and BOOL ---
            string strTpDrReqInt = (env.Deliveryreportrequest) ? "1" : "0";
            // Each TP flag is offered as 1/0 and as true/false, each in lower- and upper-case
            // token spelling.
            requestParams.Replace("$tpdrreqint", UrlEnc(strTpDrReqInt, EncodingSelected));
            requestParams.Replace("$tpdrreqINT", UrlEnc(strTpDrReqInt, EncodingSelected));
            string strTpDrReqBool = (env.Deliveryreportrequest) ? "true" : "false";
            requestParams.Replace("$tpdrreqbool", UrlEnc(strTpDrReqBool, EncodingSelected));
            requestParams.Replace("$tpdrreqBOOL", UrlEnc(strTpDrReqBool, EncodingSelected));

            // --- TP-MMS --- FO=0x4 --- INT and BOOL ---
            string strTpMMSInt = (env.Tpmms) ? "1" : "0";
            requestParams.Replace("$tpmmsint", UrlEnc(strTpMMSInt, EncodingSelected));
            requestParams.Replace("$tpmmsINT", UrlEnc(strTpMMSInt, EncodingSelected));
            string strTpMMSBool = (env.Tpmms) ? "true" : "false";
            requestParams.Replace("$tpmmsbool", UrlEnc(strTpMMSBool, EncodingSelected));
            requestParams.Replace("$tpmmsBOOL", UrlEnc(strTpMMSBool, EncodingSelected));

            // --- TP-RP --- FO=0x80 --- INT and BOOL ---
            string strTpRpInt = (env.Tprp) ? "1" : "0";
            requestParams.Replace("$tprpint", UrlEnc(strTpRpInt, EncodingSelected));
            requestParams.Replace("$tprpINT", UrlEnc(strTpRpInt, EncodingSelected));
            string strTpRpBool = (env.Tprp) ? "true" : "false";
            requestParams.Replace("$tprpbool", UrlEnc(strTpRpBool, EncodingSelected));
            requestParams.Replace("$tprpBOOL", UrlEnc(strTpRpBool, EncodingSelected));


            // --- VPREL HEX --- VPREL DEC ---
            string strVprelHex = OzCommonStrings.ToHexString(OzCommonGsm.ValidityPeriodToGsmByte(env.Validityperiodrel));
            // Both the hex and decimal forms come from the byte that ValidityPeriodToGsmByte
            // computes from the relative validity period.
            requestParams.Replace("$vprelhex", UrlEnc(strVprelHex, EncodingSelected));
            requestParams.Replace("$vprelHEX", UrlEnc(strVprelHex, EncodingSelected));
            string strVprelDec = OzCommonGsm.ValidityPeriodToGsmByte(env.Validityperiodrel).ToString();
            requestParams.Replace("$vpreldec", UrlEnc(strVprelDec, EncodingSelected));
            requestParams.Replace("$vprelDEC", UrlEnc(strVprelDec, EncodingSelected));

            // --- VPABS (Validity Period Absolute) ---
            requestParams.Replace("$vpabs", UrlEnc(env.Validityperiodabs.ToString("yyyy-MM-dd HH:mm:ss"), EncodingSelected));

            // --- FDT HEX --- FDT DEC ---
            string strFdtHex = OzCommonStrings.ToHexString(env.Firstdeliveryrel.ToString());
            // The first delivery time is offered in hex and decimal forms, built like the DCS
            // values.
            requestParams.Replace("$fdtrelhex", UrlEnc(strFdtHex, EncodingSelected));
            requestParams.Replace("$fdtrelHEX", UrlEnc(strFdtHex, EncodingSelected));
            string strFdtdec = env.Firstdeliveryrel.ToString();
            requestParams.Replace("$fdtreldec", UrlEnc(strFdtdec, EncodingSelected));
            requestParams.Replace("$fdtrelDEC", UrlEnc(strFdtdec, EncodingSelected));

            // --- FDT ABS ---
            requestParams.Replace("$fdtabs", UrlEnc(env.Firstdeliveryabs.ToString("yyyy-MM-dd HH:mm:ss"), EncodingSelected));

            // Other user identification strings...
            requestParams.Replace("$dbid", UrlEnc(env.Userstr, EncodingSelected));
            // $dbid and $extraid both receive Userstr.
            requestParams.Replace("$extraid", UrlEnc(env.Userstr, EncodingSelected));

            // Check the Optional Parameters for each possible parameter defined
            // Replace the value with the one corresponding to the parameter
            foreach (KeyValuePair<string, string> entry in env.OptionalParameters)
            {
                // Optional parameters are replaced after every fixed token, so a key equal to a
                // fixed name such as 'recipient' finds no placeholder left to fill.
                requestParams.Replace("$" + entry.Key, UrlEnc(env.OptionalParameters[entry.Key], EncodingSelected));
            }

            // Calculates time staged (milliseconds) from 19700101000000 (fictitious start date)
            TimeSpan span = (System.DateTime.Now - new DateTime(1970, 1, 1)) + env.Validityperiodrel;
            // Counts milliseconds from the fixed start date in the code, against local
            // DateTime.Now, plus the relative validity period. Example: a one-hour period adds
            // 3,600,000 ms to the current count.
            requestParams.Replace("$validitytime", ((long)span.TotalMilliseconds).ToString());
        }

        /// Accepts the server certificate only when there are no SSL policy errors
        private static bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // Accepts a server certificate only when no SSL policy error was found. Because it is
            // registered on ServicePointManager, it decides for every HTTPS request in the
            // process, not just this driver's.
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        /// Calculates an MD5 hash
        private String CalculateMD5Hash(string input)
        {
            // Step 1 - Compute MD5 hash
            MD5 md5 = System.Security.Cryptography.MD5.Create();
            // ASCII encoding turns each non-ASCII character into '?' before hashing, so inputs
            // that differ only in such characters produce the same hash.
            byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(input);
            byte[] hash = md5.ComputeHash(inputBytes);

            // Step 2 - Convert to string
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                // X2 gives two uppercase hex digits per byte; the result is lowered at the end,
                // giving 32 lowercase characters for the 16-byte MD5 digest.
                sb.Append(hash[i].ToString("X2"));
            }

            // Step 3 - Return
            return sb.ToString().ToLower();
        }
        #endregion Helpers
    }

}
