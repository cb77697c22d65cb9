/*
 * Plugs an HTTP-based SMS connection into the host server. OnConfigure reads and checks the
 * settings into fields, keeps stored passwords in encrypted form, and configures an HttpHost
 * listener and an HttpSyncSender. OnConnect and OnDisconnect start and stop the listener. OnSubmit
 * uses the selected Template to get a session id if login is on, builds the body with
 * CreateRequestBody, sends it and judges the reply with ParseResponseSuccess. Requests that reach
 * the listener go through ContextReceived to ParseIncomingRequest, which raises delivery reports
 * or received messages; templates without a branch there produce no body and no parsing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using OzCommon;
using ozConnectionAPI;
using garviNia.TemplateDir;
using quareZo;

namespace garviNia
{
    public class Main : OzConnectionEventsImpl
    {
        #region private and public variables

        /// <summary>
        /// Contains the user interface. Will be injected into the Ozeki UI dynamically.
        /// </summary>
        private garviNia_ConfigForm _form;

        /// <summary>
        /// Contains the current template.
        /// </summary>
        public Template CurrentTemplate;

        /// <summary>
        /// Contains all the errors the driver can produce.
        /// </summary>
        public OzError Error;

        /// <summary>
        /// Responsible for receiving Http Request
        /// </summary>
        private HttpHost _httpHost;

        /// <summary>
        /// Responsible for sending Http Request.
        /// </summary>
        private HttpSyncSender _httpSender;

        /// <summary>
        /// Http authentication type. For example: None, Basic
        /// </summary>
        private string _authenticationType;

        /// <summary>
        /// User can add custom headers to request.
        /// </summary>
        private List<string> _customHeaders;

        /// <summary>
        /// Content type of the outgoing requests.
        /// </summary>
        public string OutgoingRequest;

        /// <summary>
        /// Content type of the responses.
        /// </summary>
        public string OutgoingResponse;

        /// <summary>
        /// Parameter mapping for variable value translation. You can add NAME=VALUE pairs.
        /// </summary>
        private Dictionary<string, string> _mapping;

        /// <summary>
        /// User credentials
        /// </summary>
        private string _userName, _password;

        /// <summary>
        /// Proxy server address
        /// </summary>
        private string _proxy;

        /// <summary>
        /// Read from tProxyPort; a value of 0 while a proxy address is set raises the missing proxy
        /// credentials warning in OnConfigure.
        /// </summary>
        private int _proxyPort;
        /// <summary>
        /// Passed with the proxy address to every SendRequest call, the login request included.
        /// </summary>
        private string _proxyUsername;

        /// <summary>
        /// Proxy server credentials
        /// </summary>
        private string _proxyPassword;

        /// <summary>
        /// Passed to every SendRequest call, together with its password.
        /// </summary>
        private string _certFile;
        /// <summary>
        /// Held decrypted in memory, while OnConfigure rewrites the stored PASSWORDCERT setting as
        /// '_ENC_' followed by the encrypted text.
        /// </summary>
        private string _certPass;
        /// <summary>
        /// Target of the login request in GetSessionId; when login is on and this is empty, each
        /// OnSubmit reports an error and sends without a session id.
        /// </summary>
        private string _loginUrl;

        /// <summary>
        /// URL the HTTP host listens on for incoming requests.
        /// </summary>
        private string _listenUrl;

        /// <summary>
        /// URL the outgoing requests are sent to.
        /// </summary>
        private string _sendUrl;

        /// <summary>
        /// Null until a login succeeds, then passed with each send. Every login replaces it, and a
        /// failed login stores null, so the next OnSubmit tries again.
        /// </summary>
        private string _sessionId;
        /// <summary>
        /// The tTimeout setting multiplied by 1000, handed to the sender in OnConfigure.
        /// </summary>
        private int _timeout;
        private bool _sha1Password;

        private bool _useCert;
        /// <summary>
        /// Passed to the request serializers; for the XML body template it also makes the
        /// serialized XML URL-encoded a second time.
        /// </summary>
        private bool _encodeOutgoing;
        /// <summary>
        /// Makes ContextReceived HTML-decode incoming bodies, and is passed to one template's
        /// response deserializer.
        /// </summary>
        private bool _encodeIncoming;
        /// <summary>
        /// When set, OnSubmit gets a session id before sending.
        /// </summary>
        private bool _issueLogin;
        /// <summary>
        /// With login on, this makes every OnSubmit after the first log in again instead of reusing
        /// the stored session id.
        /// </summary>
        private bool _issuePeriodic;

        #endregion private and public variables

        #region User interface implementation

        public override Form OnGetConfigformControl()
        {
            // Created on the first request and then reused, so the host always gets the same form
            // instance.
            return _form ?? (_form = new garviNia_ConfigForm());
        }

        public override string OnGetConfigFormControlName()
        {
            return "garviNia_ConfigForm";
        }

        #endregion User interface implementation

        #region Connection implementation

        public override void OnInit()
        {
            // Necessary provider information

            Description.ServiceProviderConnectionName = "HTTP Service Provider";
            Description.ServiceProviderConnectionDescription = "The HTTP Service Provider is a template-based provider which lets you send and receive HTTP Requests and delivery reports based on the schema you provide. For more information please contact Ozeki Support.";
            Description.ServiceProviderProtocol = "HTTPSP";
            Description.Page = "IP SMS connections (SMS)";
            Description.LicenceName = "HTSP";
            Description.Order = 20;

            // Other initialization related to the communication control flow
            if (SmsServer != null)
            {
                // The components exist only when a server is attached; OnConfigure, OnConnect and
                // OnSubmit use them without a null check, so they need this to have run with a
                // server.
                Error = new OzError(SmsServer.Logwriter);
                _httpHost = new HttpHost();
                _httpSender = new HttpSyncSender();
                _mapping = new Dictionary<string, string>();

                // Every request the listener receives is routed to ContextReceived, which parses
                // it as a delivery report or an incoming message.
                _httpHost.ContextReceived += ContextReceived;
            }
        }

        public override void OnConfigure(ozHashtable settings, StringBuilder error)
        {
            // Send URL paraméter - Request url
            OzValueProperties param = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tSendUrl",
            settings, "http://0.0.0.0:4000/Send", error);
            _sendUrl = param.GetStringParamValue;

            // Listen URL paraméter - Status callback url
            param = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tListenUrl",
           settings, "http://192.168.115.72:4001/Receive/", error);
            _listenUrl = param.GetStringParamValue;

            // Select template paraméter - Selected template
            param = OzValueValidator.CheckValue(SmsServer.Logwriter, "tSelectedTemplate", settings,
            new ArrayList(Template.GetValues()), "None", true, false, false,
            OzValueValidator.ValueCheckGeneral, false, error);
            // The template name is limited to the values Template.GetValues lists, with None as
            // the default; None draws a warning below and is refused by OnSubmit.
            CurrentTemplate = Template.Parse(param.GetStringParamValue);

            // Authentication method paraméter - Selected authentication type
            param = OzValueValidator.CheckValue(SmsServer.Logwriter, "tAuthMethod", settings,
            new ArrayList(AuthenticationType.GetValues()), "None", true, false, false,
            OzValueValidator.ValueCheckGeneral, false, error);
            // Limited to the AuthenticationType values; compared later with
            // AuthenticationType.Basic.Value to check for credentials.
            _authenticationType = param.GetStringParamValue;

            // HTTP username paraméter - HTTP Username
            param = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tHttpUsername", settings, "",
            error);
            _userName = param.GetStringParamValue;

            // HTTP password paraméter - HTTP Password
            param = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tHttpPassword", settings, "",
            error);
            _password = param.GetStringParamValue;

            param = OzValueValidator.CheckValue(SmsServer.Logwriter, "PasswordHTTP", settings, null, "", false, false, false, OzValueValidator.ValueCheckGeneral, false, error);
            // The PasswordHTTP setting replaces the tHttpPassword value read just above, so it
            // decides the password that is used.
            _password = param.GetStringParamValue;

            // Stored passwords carry the five-character '_ENC_' prefix before the encrypted text,
            // and Substring(5) strips it before decrypting.
            if (_password.StartsWith("_ENC_"))
            {
                _password = OzCypher.Decrypt(_password.Substring(5), true);
            }

            // A non-empty password is written back to the settings encrypted, so a value typed in
            // plain is held in encrypted form, and param.ParamValue is updated to match.
            if (settings.ContainsKey("PASSWORDHTTP") && _password.Length > 0)
            {
                settings["PASSWORDHTTP"] = "_ENC_" + OzCypher.Encrypt(_password, true);
                param.ParamValue = settings["PASSWORDHTTP"];
            }

            // SHA1 password paraméter 
            param = OzValueValidator.CheckValueOnOffOff(SmsServer.Logwriter, "tSha1Password", settings, error);
            _sha1Password = param.GetBoolParamValue;

            // Proxy paraméter - Proxy address
            param = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tProxy", settings, "",
            error);
            _proxy = param.GetStringParamValue;

            // Proxy port paraméter - Proxy port
            param = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tProxyPort", settings, "", error);
            // Defaults to an empty string; with a proxy set, a resulting port of 0 raises the
            // warning below.
            _proxyPort = param.GetInt32ParamValue;

            // LoginUrl paraméter - Login request url
            param = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tLoginUrl", settings, "",
            error);
            _loginUrl = param.GetStringParamValue;

            // Proxy username paraméter - Proxy username
            param = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tProxyUsername", settings,
            "", error);
            _proxyUsername = param.GetStringParamValue;

            // Proxy password paraméter - Proxy password
            param = OzValueValidator.CheckValue(SmsServer.Logwriter, "PasswordProxy", settings, null, "", false, false, false, OzValueValidator.ValueCheckGeneral, false, error);
            _proxyPassword = param.GetStringParamValue;
            // The proxy password uses the same '_ENC_' decrypt and write-back scheme as the HTTP
            // password.
            if (_proxyPassword.StartsWith("_ENC_"))
            {
                _proxyPassword = OzCypher.Decrypt(_proxyPassword.Substring(5), true);
            }

            if (settings.ContainsKey("PASSWORDPROXY") && _proxyPassword.Length > 0)
            {
                settings["PASSWORDPROXY"] = "_ENC_" + OzCypher.Encrypt(_proxyPassword, true);
                param.ParamValue = settings["PASSWORDPROXY"];
            }

            // Use cert paraméter - Use certificate for https communication
            param = OzValueValidator.CheckValueOnOffOff(SmsServer.Logwriter, "tUseCert", settings, error);
            _useCert = param.GetBoolParamValue;

            // Issue login request paraméter
            param = OzValueValidator.CheckValueOnOffOff(SmsServer.Logwriter, "tIssueLoginRequest",
            settings, error);
            _issueLogin = param.GetBoolParamValue;

            // periodic login paraméter
            param = OzValueValidator.CheckValueOnOffOff(SmsServer.Logwriter, "tIssuePeriodicLoginRequest",
            settings, error);
            _issuePeriodic = param.GetBoolParamValue;

            // Encode outgoing paraméter
            param = OzValueValidator.CheckValueOnOffOn(SmsServer.Logwriter, "tEncodeOutgoing", settings,
            error);
            _encodeOutgoing = param.GetBoolParamValue;

            // Encode incoming paraméter
            param = OzValueValidator.CheckValueOnOffOn(SmsServer.Logwriter, "tEncodeIncoming", settings,
            error);
            _encodeIncoming = param.GetBoolParamValue;

            // Certificate file path paraméter
            param = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tCertFile", settings, "",
            error);
            _certFile = param.GetStringParamValue;

            // Certificate file password paraméter
            param = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "PasswordCert", settings, "", error);
            _certPass = param.GetStringParamValue;
            // The certificate password uses the same scheme again.
            if (_certPass.StartsWith("_ENC_"))
            {
                _certPass = OzCypher.Decrypt(_certPass.Substring(5), true);
            }

            if (settings.ContainsKey("PASSWORDCERT") && _certPass.Length > 0)
            {
                settings["PASSWORDCERT"] = "_ENC_" + OzCypher.Encrypt(_certPass, true);
                param.ParamValue = settings["PASSWORDCERT"];
            }

            // Both content type settings are limited to the ContentType values, with text/xml as
            // the default.
            ArrayList contentTypes = new ArrayList(ContentType.GetValues());
            // Content type request paraméter - Request content type
            param = OzValueValidator.CheckValue(SmsServer.Logwriter, "tRequestContentType", settings,
            contentTypes, "text/xml", true, false, false, OzValueValidator.ValueCheckGeneral, false,
            error);
            OutgoingRequest = param.GetStringParamValue;

            // Dinamic mapping list paraméter - described parameters with the syntax NAME = VALUE
            param = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tParameterMapping",
            settings, "", error);
            // Newline-separated NAME=VALUE lines, parsed into _mapping by FillParameterMapping.
            string parameterMapping = param.GetStringParamValue;

            // Process the string and create the database
            FillParameterMapping(parameterMapping);

            // Content type response paraméter - Response content type
            param = OzValueValidator.CheckValue(SmsServer.Logwriter, "tResponseContentType", settings,
            contentTypes, "text/xml", true, false, false, OzValueValidator.ValueCheckGeneral, false,
            error);
            OutgoingResponse = param.GetStringParamValue;

            // Timeout paraméter
            param = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tTimeout", settings, "10",
            error);
            // The setting times 1000, so the default 10 becomes 10000.
            _timeout = param.GetInt32ParamValue * 1000;

            // Additional headers / use ';' to separate key-value pairs
            param = OzValueValidator.CheckValueOptDef(SmsServer.Logwriter, "tAdditionalHeaders",
            settings, "", error);
            // An empty setting gives an empty list instead of Split's single empty entry; 'x;y'
            // gives two entries, passed on as written.
            _customHeaders = string.IsNullOrEmpty(param.GetStringParamValue)
            ? new List<string>()
            : new List<string>(param.GetStringParamValue.Split(';'));

            // Validation
            if (CurrentTemplate == Template.None)
            {
                // These checks only report warnings; configuration goes on either way.
                Error.Report(OzError.GARVINIASP_WARN_NONESCHEMASELECTED);
            }
            if (_authenticationType == AuthenticationType.Basic.Value)
            {
                if (string.IsNullOrEmpty(_userName) || string.IsNullOrEmpty(_password))
                {
                    Error.Report(OzError.GARVINIASP_WARN_BASICAUTHNOCREDENTIAL);
                }
            }
            if (!string.IsNullOrEmpty(_proxy))
            {
                if (string.IsNullOrEmpty(_proxyUsername) || string.IsNullOrEmpty(_proxyPassword) ||
                _proxyPort == 0)
                {
                    Error.Report(OzError.GARVINIASP_WARN_PROXYNOCREDENTIAL);
                }
            }

            // Initializing components
            try
            {
                _httpHost.Configure(this, _listenUrl);
            }
            catch (Exception ex)
            {
                // A listener that cannot be configured is reported, but the sender is still
                // configured and the base still runs.
                Error.Report(OzError.GARVINIASP_ERROR_HTTPHOSTCONFIG, "MSG", ex.Message);
            }
            _httpSender.Configure(this, _timeout);

            base.OnConfigure(settings, error);
        }

        /// <summary>
        /// Parse the parameterMapping string and fill up the parameterMapping Dictionary
        /// </summary>
        private void FillParameterMapping(string parameterMapping)
        {
            // Clearing first means a new configuration replaces the earlier pairs instead of
            // adding to them.
            if (_mapping != null)
            {
                _mapping.Clear();
            }

            // If the database is empty return
            if (string.IsNullOrEmpty(parameterMapping))
            {
                return;
            }

            try
            {
                // Parameter - Value
                string[] pairs = parameterMapping.Split('\n');

                // Multi alias definitions
                foreach (string s in pairs)
                {
                    // Split only tells whether the line holds '=' at all; the key and value are
                    // then cut at the first '=', so 'a=b=c' gives key 'a' and value 'b=c'.
                    string[] parameters = s.Split('=');
                    if (parameters.Length >= 2)
                    {
                        int index = s.IndexOf('=');
                        string key = s.Substring(0, index);
                        // Only the value is trimmed of spaces, CR and LF, and the key keeps its
                        // spacing, so 'NAME = VALUE' stores key 'NAME ' and value 'VALUE'.
                        string val = s.Substring(index + 1, s.Length - (index + 1)).Trim(' ', '\r', '\n');
                        // Dictionary.Add throws on a repeated key; the catch reports it, the pairs
                        // added before it stay and the later lines are skipped.
                        _mapping.Add(key, val);
                    }
                }
            }
            catch (Exception ex)
            {
                Error.Report(OzError.GARVINIASP_ERROR_INVALIDMAPPING, "MSG", ex.Message);
            }
        }

        public override string OnGetNiceName()
        {
            // Return the server's instance name
            return SmsServer.NiceName;
        }

        public override int OnConnect()
        {
            try
            {
                // A start failure is reported but not returned; base.OnConnect decides the result
                // either way.
                _httpHost.Start();
                Error.Report(OzError.GARVINIASP_INFO_LISTENERSTARTED, "MSG", _listenUrl);
            }
            catch (Exception ex)
            {
                Error.Report(OzError.GARVINIASP_ERROR_COULDNOTSTARTLISTENER, "MSG", ex.Message);
            }

            return base.OnConnect();
        }

        public override void OnDisconnect()
        {
            try
            {
                // A stop failure is reported, and the base disconnect still runs.
                _httpHost.Stop();
                Error.Report(OzError.GARVINIASP_INFO_LISTENERSTOPPED);
            }
            catch (Exception ex)
            {
                Error.Report(OzError.GARVINIASP_ERROR_COULDNOTSTOPLISTENER, "MSG", ex.Message);
            }
            base.OnDisconnect();
        }

        /// <summary>
        /// Return true if connection want to do segmentation by itself.
        /// </summary>
        /// <returns></returns>
        public override bool SendSegmented()
        {
            return true;
        }

        /// <summary>
        /// Return true if connection can handle binary encoded messages. This implementation can handle it
        /// </summary>
        /// <returns></returns>
        public override bool SendTextAsBinary()
        {
            return true;
        }

        public override int OnSubmit(OzConnectionSMS sms, ref int errorCode, ref string errorMessage)
        {
            // Without a template no body can be built, so the message is refused as a protocol
            // error before any login or send.
            if (CurrentTemplate == Template.None)
            {
                errorMessage = Error.Report(OzError.GARVINIASP_ERROR_NONESCHEMASELECTED);
                errorCode = OzError.GARVINIASP_ERROR_NONESCHEMASELECTED;

                return (int)OzQueueItemResultCode.ProtocolError;
            }

            #region Issue login request

            if (_issueLogin)
            {
                // An empty login URL is reported on every submit, and sending goes ahead without a
                // session id.
                if (string.IsNullOrEmpty(_loginUrl))
                {
                    Error.Report(OzError.GARVINIASP_ERROR_NOLOGINURL);
                }
                else if (string.IsNullOrEmpty(_sessionId)) // If we have not issued a login request
                {
                    // The first login, or a retry after an earlier login returned null.
                    _sessionId = GetSessionId();
                }
                else if (_issuePeriodic)
                {
                    // With periodic login on, each later submit logs in again and replaces the
                    // session id.
                    _sessionId = GetSessionId();
                }
            }

            #endregion

            #region Create HTTP request body

            string contentType;
            // A null or empty body covers unknown templates, message types a template does not
            // handle, and build failures alike; each is refused as a protocol error.
            string message = CreateRequestBody(sms, out contentType);
            if (string.IsNullOrEmpty(message))
            {
                errorMessage = Error.Report(OzError.GARVINIASP_ERROR_BODYPARSINGFAILED);
                errorCode = OzError.GARVINIASP_ERROR_BODYPARSINGFAILED;
                return (int)OzQueueItemResultCode.ProtocolError;
            }

            #endregion

            #region Send request and parse response

            string error;
            // Send the HTTP message and get a response
            string response = _httpSender.SendRequest(_sendUrl, GetHttpMethod(), contentType, _authenticationType, _userName, _password,
            _proxy, _proxyUsername, _proxyPassword, _proxyPort, _certFile, _certPass, _customHeaders, message, _sessionId, out error);

            if (!string.IsNullOrEmpty(error))
            {
                errorMessage = Error.Report(OzError.GARVINIASP_ERROR_ERRORWHILESENDING, "MSG", error);
                errorCode = OzError.GARVINIASP_ERROR_ERRORWHILESENDING;
                return (int)OzQueueItemResultCode.ProtocolError;
            }

            // Parse the response
            string parsedMessage;
            if (ParseResponseSuccess(response, out parsedMessage))
            {
                Error.Report(OzError.GARVINIASP_INFO_SENDINGSUCCESSFULL, "MSG", parsedMessage);
                // For example, a parsed message 'Sent, ID=77' has ', ID=' at index 4, so the text
                // from index 9 gives the callback id '77'; without that marker the message's own
                // MessageId is used.
                int idIndex = parsedMessage.IndexOf(", ID=");
                sms.CallbackId = idIndex < 0 ? sms.MessageId : parsedMessage.Substring(idIndex + 5);
                Error.Report(OzError.GARVINIASP_INFO_SENDINGSUCCESSFULL, "MSG", sms.CallbackId);
                return (int)OzQueueItemResultCode.OK;
            }

            // parsedMessage carries the failure reason from ParseResponseSuccess into the error
            // report.
            errorMessage = Error.Report(OzError.GARVINIASP_ERROR_PARSEORFAILERROR, "MSG", parsedMessage);
            errorCode = OzError.GARVINIASP_ERROR_PARSEORFAILERROR;

            #endregion

            return (int)OzQueueItemResultCode.ProtocolError;
        }

        private void ContextReceived(object sender, HttpContext httpContext)
        {
            string response;
            // With _encodeIncoming on, the body is HTML-decoded before parsing, so entities such
            // as &amp; become the plain characters.
            string body = _encodeIncoming ? System.Web.HttpUtility.HtmlDecode(httpContext.HttpBody) : httpContext.HttpBody;
            // Parse the response
            if (!ParseIncomingRequest(body, out response))
            {
                // A failed parse is only reported, and the handler returns without further action.
                Error.Report(OzError.GARVINIASP_ERROR_INCOMINGPARSINGFAILED, "MSG", response);
                return;
            }

            Error.Report(OzError.GARVINIASP_INFO_RECEIVED, "MSG", response);
        }

        #endregion Connection implementation

        #region Private methods

        /// <summary>
        /// Creates a SHA1 String from text.
        /// </summary>
        /// <param name="text"></param>
        /// <param name="enc"></param>
        /// <returns></returns>
        private string CalculateSHA1(string text, Encoding enc)
        {
            // The text is hashed as bytes in the given encoding; every caller here passes ASCII.
            byte[] buffer = enc.GetBytes(text);
            using (SHA1CryptoServiceProvider cryptoTransformSha1 = new SHA1CryptoServiceProvider())
            {
                // BitConverter gives byte pairs joined by '-', such as '0A-1B-…'; removing the
                // dashes and lowercasing gives the 40-character lowercase hex string.
                return BitConverter.ToString(cryptoTransformSha1.ComputeHash(buffer)).Replace("-", "").ToLower();
            }
        }

        /// <summary>
        /// Creates the http request's body.
        /// </summary>
        private string CreateRequestBody(OzConnectionSMS sms, out string contentType)
        {
            // iBlast Followfile
            if (CurrentTemplate == Template.InfoBlast)
            {
                // MESSAGETYPE: SMS:TEXT
                if (sms.MessageType.Equals("SMS:TEXT"))
                {
                    // For plain text, the password is sent as its SHA1 hex, and hashkey is the
                    // SHA1 of user name, plain password and receiver as given. 'to' has '+'
                    // removed, so '+3612' is sent as '3612' but hashed with the plus.
                    Infoblast_SendRequest request = new Infoblast_SendRequest
                    {
                        username = _userName,
                        password = CalculateSHA1(_password, System.Text.Encoding.ASCII),
                        msgtype = "text",
                        message = sms.MessageData,
                        to = sms.Receiver.Replace("+", ""),
                        hashkey = CalculateSHA1(_userName + _password + sms.Receiver, System.Text.Encoding.ASCII),
                        filename = "",
                        transcid = sms.MessageId
                    };

                    // The request fields are serialized in the AMPERSAND form, encoded when
                    // _encodeOutgoing is on.
                    var serializer = new HttpTemplateSerializer<Infoblast_SendRequest>(SerializeType.AMPERSAND, _encodeOutgoing);

                    // Set content type
                    contentType = OutgoingRequest;
                    return serializer.Serialize(request);
                }
                // MESSAGETYPE: MMS:XML
                else if (sms.MessageType.Equals("MMS:XML"))
                {
                    // The message parts are read from a folder named after the message id inside
                    // the MMS directory under the program folder.
                    string dir = SmsServer.ExeDir + OzCommonStrings.FileSep + "MMS" + OzCommonStrings.FileSep + sms.MessageId;
                    MMSMessage mms = new MMSMessage(dir, sms.Sender, sms.Receiver, sms.MessageData);

                    // Create multipart message
                    var multipartMessage = new StringBuilder();

                    // Set boundary separator
                    string boundarySeparator = "boundsep";

                    // Set boundary separator start
                    multipartMessage.Append(string.Format("--{0}\r\n", boundarySeparator));

                    MMSMessageAttachment attach = null;

                    // Search for attachment
                    foreach (MMSMessageAttachment attachment in mms.attachments)
                    {
                        // The first attachment whose file name contains neither 'msgdata' nor
                        // 'msgtext' is the one sent; the message text comes from getMessageText.
                        if (!attachment.getFileName().Contains("msgdata") && !attachment.getFileName().Contains("msgtext"))
                        {
                            attach = attachment;
                            break;
                        }
                    }

                    // Without such an attachment nothing is sent, and the null body makes OnSubmit
                    // fail the message.
                    if (attach == null)
                    {
                        Error.Report(OzError.GARVINIASP_ERROR_NOMMSATTACHMENT);
                        contentType = null;
                        return null;
                    }

                    // Create request
                    Infoblast_SendRequest request = new Infoblast_SendRequest
                    {
                        username = _userName,
                        password = CalculateSHA1(_password, System.Text.Encoding.ASCII),
                        msgtype = "voice",
                        message = mms.getMessageText().Trim('\r', '\n'),
                        to = sms.Receiver.Replace("+", ""),
                        hashkey = CalculateSHA1(_userName + _password + sms.Receiver, System.Text.Encoding.ASCII),
                        filename = attach.getFileName().Trim('\r', '\n'),
                        transcid = sms.MessageId
                    };

                    var serializer = new HttpTemplateSerializer<Infoblast_SendRequest>(SerializeType.AMPERSAND, _encodeOutgoing);

                    // The serialized fields become the first part of the multipart body, and the
                    // attachment follows in base64.
                    string requestBody = serializer.Serialize(request);

                    // Add response to multipart message
                    multipartMessage.Append(string.Format("Content-Type: {0}; charset=\"{1}\"\r\n\r\n", OutgoingRequest, "utf-8"))
                                    .Append(requestBody).Append("\r\n")
                                    .Append(string.Format("--{0}\r\n", boundarySeparator));

                    // Add attachment part
                    multipartMessage.Append(string.Format("Content-Type: {0}\r\n", attach.contentType))
                    .Append("Content-Transfer-Encoding: base64\r\n\r\n")
                    .Append(attach.makeBody(MMSMessageAttachment.BodyFormat.B64)).Append("\r\n");

                    // Set boundary separator end
                    multipartMessage.Append(string.Format("--{0}\r\n", boundarySeparator));

                    // Requirements
                    // \r\n - between two boundary separators mind to add a new line to the messages body
                    // Content-Type must be : ";boundary=<custom_boundary_separator>
                    // attachment must be base64 encoded

                    // Set content type
                    contentType = ContentType.MultipartFormData.Value + ";boundary=boundsep";
                    // The content type spells out the boundary as the literal 'boundsep', so it
                    // has to change together with boundarySeparator.
                    return multipartMessage.ToString();
                }
            }
            // BEZEQ
            else if (CurrentTemplate == Template.Bezeq)
            {
                // Set content type
                contentType = OutgoingRequest;

                // contentType is set before the try, so the out parameter is assigned on every
                // return path, the catch included.
                try
                {
                    // Create request object
                    BezeqSendRequest request = new BezeqSendRequest();
                    request.Content.Type = "sms";
                    request.Content.Message = sms.MessageData;
                    request.Recipients.PhoneNumber = sms.Receiver;
                    request.Settings.SenderName = sms.Username;
                    // Delivery notifications are requested at the listener URL, and
                    // ParseIncomingRequest reads CustomerMessageID back, which is set to the
                    // message id next so reports can be matched.
                    request.Settings.DeliveryNotificationUrl = _listenUrl;
                    request.Settings.CustomerMessageID = sms.MessageId;

                    // Merge mapping
                    foreach (var par in _mapping)
                    {
                        // Mapping pairs are applied first and the message's optional parameters
                        // after them, so an optional parameter naming the same property is set
                        // last. User name and password must arrive through these, since nothing
                        // above sets request.User.
                        request.SetProperty(par.Key, par.Value);
                    }

                    // Merge optional parameters
                    foreach (var par in sms.OptionalParameters)
                    {
                        request.SetProperty(par.Key, par.Value);
                    }

                    // Missing credentials are reported and the body is null, so OnSubmit fails the
                    // message.
                    if (string.IsNullOrEmpty(request.User.Username) || string.IsNullOrEmpty(request.User.Password))
                    {
                        Error.Report(OzError.GARVINIASP_ERROR_NOPARAMETER, "MSG", "Username or Password");
                        return null;
                    }

                    // Serialize request
                    var serializer = new HttpTemplateSerializer<BezeqSendRequest>(SerializeType.XML, _encodeOutgoing);
                    string message = serializer.Serialize(request);
                    if (_encodeOutgoing)
                    {
                        // With encoding on, the serialized XML is URL-encoded as UTF-8 before it
                        // is placed in the single form field returned below.
                        message = System.Web.HttpUtility.UrlEncode(message, System.Text.Encoding.UTF8);
                    }

                    // Create request string
                    return "InforuXML=" + message;
                }
                catch (Exception ex)
                {
                    Error.Report(OzError.GARVINIASP_ERROR_ERRORWHILEBUILDING, "MSG", ex.Message);
                    return null;
                }
            }
            // VODAFONE HUNGARY
            else if (CurrentTemplate == Template.VodafoneHu)
            {
                // This template sends plain text messages alone; other types reach the default
                // null.
                if (sms.MessageType.Equals("SMS:TEXT"))
                {
                    // Create request object
                    VodafoneHu_SendRequest request = new VodafoneHu_SendRequest
                    {
                        username = _userName,
                        password = _password,
                        type = "SMSMessage",
                        srr = sms.Deliveryreportrequest ? "3" : "0",
                        dst = sms.Receiver,
                        udh = sms.Udh,
                        udb = sms.Ud

                    };

                    // srr is '3' when a delivery report was requested and '0' otherwise; udh and
                    // udb take sms.Udh and sms.Ud, and the password goes as stored, unhashed.
                    var serializer = new HttpTemplateSerializer<VodafoneHu_SendRequest>(SerializeType.AMPERSAND, _encodeOutgoing);

                    // Set content type
                    contentType = OutgoingRequest;
                    return serializer.Serialize(request);
                }
            }

            // Default
            contentType = OutgoingRequest;
            // Reached for unknown templates and for message types a branch does not handle;
            // OnSubmit treats the null as a failed build.
            return null;
        }

        /// <summary>
        /// Parses the response.
        /// </summary>
        /// <returns>True if parsing succeeded.</returns>
        private bool ParseResponseSuccess(string response, out string message)
        {
            // iBlast Follow file
            if (CurrentTemplate == Template.InfoBlast)
            {
                bool success;

                // The reply is judged by whether it contains 'ok' anywhere. If it does, it is read
                // as an Rsp; if not, it is read as an Rsp_Error, whose description becomes the
                // message.
                try
                {
                    // response does contain OK 
                    if (response.Contains("ok"))
                    {
                        // deserialize
                        var serializer = new HttpTemplateSerializer<Rsp>(SerializeType.XML, true);
                        Rsp rsp_xml = serializer.Deserialize(response);

                        message = rsp_xml.response;
                        // Remove new lines
                        message = message.Trim('\n');

                        success = true;
                    }
                    // response does not contain ok - parse rsp as error
                    else
                    {
                        // deserialize
                        var serializer = new HttpTemplateSerializer<Rsp_Error>(SerializeType.XML, true);
                        Rsp_Error rsp_error = serializer.Deserialize(response);
                        message = rsp_error.err.desc;

                        success = false;
                    }

                    // Add response subtext
                    int responseCode;
                    // A purely numeric message gets its description appended, so '0' becomes '0: '
                    // followed by the text GetResponseCode gives for 0.
                    if (int.TryParse(message, out responseCode))
                    {
                        message = message + ": " + Infoblast_SendResponse.GetResponseCode(responseCode);
                    }

                    return success;
                }
                catch
                {
                    // Check if someone send only the response code e.g.: 0
                    int code;
                    // Reached when deserializing throws or the response is null. A reply that is
                    // only a number is accepted, and codes above 0 count as success, so '5' gives
                    // true and '0' gives false.
                    if (int.TryParse(response, out code))
                    {
                        message = Infoblast_SendResponse.GetResponseCode(code);

                        return code > 0;
                    }
                }

                // Any other reply that cannot be read ends here as a failure.
                message = "Could not parse HTTP Response due to unknown response text: " + response;
                return false;
            }
            // BEZEQ
            else if (CurrentTemplate == Template.Bezeq)
            {
                try
                {
                    // Parse the response
                    var serializer = new HttpTemplateSerializer<BezeqSendResponse>(SerializeType.XML, _encodeIncoming);
                    // Success means Status equals 1; any exception, a malformed reply included,
                    // becomes a failure message carrying the raw response.
                    BezeqSendResponse bezeqSendResponse = serializer.Deserialize(response);
                    message = bezeqSendResponse.ParseResponseCode();

                    // Success
                    return bezeqSendResponse.Status == 1;
                }
                catch (Exception ex)
                {
                    message = "Could not parse HTTP Response due to unknown response text: " + response + ". Exception: " + ex.Message;
                    return false;
                }
            }
            // Vodafone Hungary            
            else if (CurrentTemplate == Template.VodafoneHu)
            {
                try
                {
                    // Parse the response
                    VodafoneHu_SendResponse vodafoneHu_SendResponse = new VodafoneHu_SendResponse(response);
                    // Success only when errorcode is the string '0'.
                    message = vodafoneHu_SendResponse.ParseResponseCode();

                    // Success: errorcode = 0 / Incorrect request: errorcode = 200
                    return vodafoneHu_SendResponse.errorcode == "0";
                }
                catch (Exception ex)
                {
                    message = "Could not parse HTTP Response due to unknown response text: " + response + ". Exception: " + ex.Message;
                    return false;
                }
            }

            // Templates without a branch here, None included, always fail.
            message = "Unknown template";
            return false;
        }

        /// <summary>
        /// Returns GET or POST depending of the current template.
        /// </summary>
        /// <returns></returns>
        private string GetHttpMethod()
        {
            // iBlast Follow file
            if (CurrentTemplate == Template.InfoBlast)
            {
                // Every template is sent with POST; this branch returns the same value as the
                // fallthrough.
                return "POST";
            }

            return "POST";
        }

        /// <summary>
        /// Parses delivery report.
        /// </summary>
        private bool ParseIncomingRequest(string body, out string message)
        {
            #region Bezeq

            if (CurrentTemplate == Template.Bezeq)
            {
                try
                {
                    // Parse http request
                    // CustomerMessageID={0}&Status={1}&StatusDescription={2}
                    // Example:
                    // CustomerMessageID=1&Status=1&StatusDescription=Delivered,

                    var param = System.Web.HttpUtility.ParseQueryString(body);
                    // Fields missing from the body come back as null from the parsed query.
                    string messageId = param["CustomerMessageID"];
                    string status = param["Status"];
                    string statusDescription = param["StatusDescription"];

                    // Create report
                    OzConnectionDeliveryReport dr = new OzConnectionDeliveryReport();
                    dr.ReferenceMessageId = messageId;
                    // Status '1' maps to Delivered, '2' to Rejected, and anything else, a missing
                    // field included, to NotDelivered.
                    dr.StatusCode = (status == "1") ? DeliveryStatus.Delivered : (status == "2") ? DeliveryStatus.Rejected : DeliveryStatus.NotDelivered;
                    dr.StatusMessage = statusDescription;
                    // Sender and receiver are not part of this report and are left empty.
                    dr.Receiver = "";
                    dr.Sender = "";

                    // Send report
                    SmsServer.DeliveryReportReceived(dr);

                    // Return message
                    message = string.Format("Delivery report received. MessageID: {0}; Status: {1}; Status description: {2}", messageId, status, statusDescription);
                    return true;
                }
                catch (Exception ex)
                {
                    message = "Incoming delivery report parsing failed. Reason: " + ex.Message;
                    return false;
                }
            }

            #endregion

            #region Vodafone HU

            if (CurrentTemplate == Template.VodafoneHu)
            {
                try
                {
                    // Check if it is a delivery report
                    if (VodafoneHu_DeliveryReport.IsDeliveryreport(body))
                    {
                        // Parse
                        VodafoneHu_DeliveryReport vdr = new VodafoneHu_DeliveryReport(body);
                        message = vdr.ParseReportCode();

                        // Create report
                        OzConnectionDeliveryReport dr = new OzConnectionDeliveryReport();
                        dr.ReferenceMessageId = vdr.id;
                        // State '4' is delivered, '2' expired, '0' and '3' not delivered, and any
                        // other state Unknown.
                        switch (vdr.state)
                        {
                            case "4": dr.StatusCode = DeliveryStatus.Delivered; break;
                            case "2": dr.StatusCode = DeliveryStatus.NotDeliveredExpired; break;
                            case "0": case "3": dr.StatusCode = DeliveryStatus.NotDelivered; break;
                            default: dr.StatusCode = DeliveryStatus.Unknown; break;
                        }
                        dr.StatusMessage = "Delivery Report StatusMessage: " + message;
                        dr.Receiver = "";
                        dr.Sender = "";
                        // finaldate must be exactly fourteen digits in yyyyMMddHHmmss form; other
                        // text throws before the report is handed on, and the catch reports the
                        // parse as failed.
                        dr.ReceivedTime = DateTime.ParseExact(vdr.finaldate, "yyyyMMddHHmmss", null);

                        // Send report
                        SmsServer.DeliveryReportReceived(dr);

                        // Return message
                        message = string.Format("Delivery report received. MessageID: {0}; Status: {1}; Status description: {2}; Final date: {3}",
                            dr.ReferenceMessageId, dr.StatusCode, dr.StatusMessage, dr.ReceivedTime);
                        return true;
                    }
                    else if (VodafoneHu_IncomingSMS.IsVodafoneHuSMS(body))
                    {
                        // Parse
                        VodafoneHu_IncomingSMS vis = new VodafoneHu_IncomingSMS(body);

                        // Create report
                        OzConnectionSMS sms = new OzConnectionSMS();
                        // Sender, receiver and text arrive URL-encoded and are decoded; timestamp
                        // uses the same fourteen-digit format as delivery reports.
                        sms.Sender = System.Web.HttpUtility.UrlDecode(vis.src);
                        sms.Receiver = System.Web.HttpUtility.UrlDecode(vis.dst);
                        sms.SentTime = DateTime.ParseExact(vis.timestamp, "yyyyMMddHHmmss", null);
                        sms.MessageData = System.Web.HttpUtility.UrlDecode(vis.text);
                        // The received time is the local time of parsing, not a value taken from
                        // the request.
                        sms.ReceivedTime = DateTime.Now;
                        sms.Username = vis.username;
                        sms.Userpassword = vis.password;

                        // Send report
                        SmsServer.MessageReceived(sms);

                        // Return message
                        message = string.Format("SMS received. Sender: {0}; Receiver: {1}; ", sms.Sender, sms.Receiver);
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    message = "Incoming message parsing failed" + ex.Message;
                    return false;
                }
            }

            #endregion

            // Reached for other templates and for bodies that are neither a delivery report nor an
            // incoming message of the last template.
            message = "Incoming requests are not supported by this template.";
            return false;
        }

        /// <summary>
        /// Sends a https login request and parses the session id from the response.
        /// </summary>
        /// <returns></returns>
        private string GetSessionId()
        {
            try
            {
                // The first template alone has a login flow; for the others the report is still
                // written and null is returned.
                Error.Report(OzError.GARVINIASP_INFO_ISSUEINGLOGIN, "MSG", _loginUrl);
                // Infoblast method
                if (CurrentTemplate == Template.InfoBlast)
                {
                    Login request = new Login
                    {
                        username = _userName,
                        password = CalculateSHA1(_password, System.Text.Encoding.ASCII)
                    };

                    // Login fields are always encoded here, whatever _encodeOutgoing says, and the
                    // password goes as its SHA1 hex.
                    var serializer = new HttpTemplateSerializer<Login>(SerializeType.AMPERSAND, true);

                    string message = serializer.Serialize(request);

                    string sendError;

                    // Sent to the login URL as text/html with no session id; a reply that contains
                    // 'ok' is the one read as a SessionId.
                    string response = _httpSender.SendRequest(_loginUrl, GetHttpMethod(),
                    "text/html", _authenticationType, _userName, _password,
                    _proxy, _proxyUsername,
                    _proxyPassword, _proxyPort, _certFile, _certPass, _customHeaders, message, null, out sendError);

                    if (!string.IsNullOrEmpty(response) && response.Contains("ok"))
                    {
                        var deserializer = new HttpTemplateSerializer<SessionId>(SerializeType.XML, true);

                        SessionId sessionId = deserializer.Deserialize(response);
                        return sessionId.sessionid;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are reported and null is returned, so OnSubmit sends without a session id
                // and logs in again on the next submit.
                Error.Report(OzError.GARVINIASP_ERROR_ERRORWHILELOGIN, "MSGID", _loginUrl, "MSG", ex.Message);
            }

            return null;
        }
        #endregion private methods

    }
}
