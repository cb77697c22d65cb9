/*
 * Adapts a SOAP SMS web service to the connection-driver events of the SMS server, and can only
 * send messages. OnConfigure must run first to read the URL and credentials. OnConnect then builds
 * the service proxy and logs in, and the login fills the session key, name and user id fields.
 * OnSubmit and OnDisconnect both pass that session key back to the service. OnDisconnect clears
 * the session fields so that a later OnConnect starts from an empty session.
 */
using System.Windows.Forms;
using ozConnectionAPI;
using OzCommon;
using ozDrvMadarWS.MadarWSIf;

namespace ozDrvMadarWS
{
    public class Main : OzConnectionEventsImpl
    {
        /// <summary>
        /// Created on first request and then reused, so the server always receives the same form
        /// instance.
        /// </summary>
        private OzDrvMadarWsConfigForm configForm;
        private OzError myError;
        private string targetUrl;
        private string username;
        private string password;
        /// <summary>
        /// Session key set by Login through a ref parameter. It stays empty until a successful
        /// connect and is reset to empty on disconnect.
        /// </summary>
        private string sk = "";
        private string fn = "";
        private int uid;

        /// <summary>
        /// Proxy built in OnConnect. OnSubmit and OnDisconnect use it, so they depend on a prior
        /// connect attempt.
        /// </summary>
        protected MadarWSIf.ISSMSServiceservice SMSService;

        public override System.Windows.Forms.Form OnGetConfigformControl()
        {
            if (configForm == null)
            {
                configForm = new OzDrvMadarWsConfigForm();
            }
            return configForm;
        }

        public override string OnGetConfigFormControlName()
        {
            return "ozDrvMadarWS.ozDrvMadarWS_ConfigForm";
        }

        public override void OnInit()
        {
            Description.ServiceProviderConnectionName = "Madar Web Service Client Connection";
            Description.ServiceProviderConnectionDescription =
                "This service provider connection can be used to connect to the SOAP/HTTP webservice provided for SMS sending by Madar in " +
                "Kingdom of Saudi Arabia. It supports latin and arabic SMS messages. It can only be used for sending SMS messages. It does not " +
                "provide an option to receive incoming SMS messages. The connection supports deliveredtonetwork and deliveredtofailed reports, but it " +
                "does not support deliveredtohandset reports.";
            Description.ServiceProviderProtocol = "MadarWS";
            Description.Page = "IP SMS connections, service provider specific (SMS)";
            Description.LicenceName = "MWS";
            Description.Order = 20;
                
            // Without a server the messages are returned but not logged.
            myError = new OzError(SmsServer != null ? SmsServer.Logwriter : null);
        }


        public override string OnGetNiceName()
        {
            return SmsServer.NiceName + " at " + targetUrl;
        }

        public override void OnConfigure(ozHashtable settings, System.Text.StringBuilder error)
        {
            OzValueProperties opv;

            // TargetURL must be non-empty and falls back to the built-in default. Username and
            // Password below default to empty strings. The same error builder is passed to every
            // check.
            opv = OzValueValidator.CheckValue(SmsServer.Logwriter, "TargetURL", settings,
                    null, "http://203.0.113.10/SMS/SSMS.cgi/soap/ISSMSService", false, true, false, OzValueValidator.ValueCheckNonEmpty, false, error);
            targetUrl = opv.GetStringParamValue;

            opv = OzValueValidator.CheckValue(SmsServer.Logwriter, "Username",
                    settings, null, "", false, true, false, OzValueValidator.ValueCheckGeneral, false, error);
            username = opv.GetStringParamValue;

            opv = OzValueValidator.CheckValue(SmsServer.Logwriter, "Password",
                    settings, null, "", false, true, false, OzValueValidator.ValueCheckGeneral, false, error);
            password = opv.GetStringParamValue;
 
            // Force to turn off because we don't support dlrs
            SmsServer.DeliveryReportRequest = false;
 
        }

        /// <summary>
        /// Returns 1 on a successful login and 0 on a failed one. A thrown exception, such as a
        /// network failure, is reported as a login failure instead of being passed on.
        /// </summary>
        public override int OnConnect()
        {
            try
            {
                SMSService = new MadarWSIf.ISSMSServiceservice();
                SMSService.Url = targetUrl;
                // On success the service writes sk, fn and uid back into the fields, and later
                // calls reuse that session.
                if (SMSService.Login(username, password, ref sk, ref fn, ref uid))
                {
                    myError.Report(OzError.OZDRVMADARWS_INFO_CONNECTED, "SK", sk, "FN", fn, "UID", uid.ToString());
                    return 1;
                }
                else
                {
                    myError.Report(OzError.OZDRVMADARWS_ERROR_LOGINFAILED, "MSG", "Login function returned false. This reason could be an invalid username or password.");
                    return 0;

                }
            }
            catch (System.Exception ex)
            {
                myError.Report(OzError.OZDRVMADARWS_ERROR_LOGINFAILED, "MSG", ex.Message);
                return 0;
            }
        }

        public override void OnDisconnect()
        {
            try
            {
                // Any Logoff failure is swallowed, so the session fields below are always cleared,
                // even when the service cannot be reached.
                SMSService.Logoff(sk);
            }
            catch (System.Exception)
            {

            }
            sk = "";
            fn = "";
            uid = 0;


        }

        /// <summary>
        /// A false reply from the service is treated as a protocol error and the connection stays
        /// up. An exception also asks the server to disconnect before it reports the error.
        /// </summary>
        public override int OnSubmit(OzConnectionSMS env, ref int errorCode, ref string errorMessage)
        {
            // These are cleared first so that the success path reports no leftover error.
            errorCode = 0;
            errorMessage = "";
            try
            {
                if (SMSService.SendSMSToPhones(env.Receiver, env.MessageData, env.Sender, "", "", 1, sk))
                {
                    return (int)OzQueueItemResultCode.OK;
                }
                else
                {
                    errorCode = OzError.OZDRVMADARWS_ERROR_SENDFAILED;
                    errorMessage = myError.GetMessage(OzError.OZDRVMADARWS_ERROR_SENDFAILED, "MSG", "SendSMSToPhones function returned a 'false' response.");
                    return (int)OzQueueItemResultCode.ProtocolError;

                }
            }
            catch (System.Exception ex)
            {
                // An exception suggests the session or transport is unusable, so the connection is
                // dropped rather than retried on the same proxy.
                SmsServer.RequestDisconnection();
                errorCode = OzError.OZDRVMADARWS_ERROR_SENDFAILED;
                errorMessage = myError.GetMessage(OzError.OZDRVMADARWS_ERROR_SENDFAILED, "MSG", ex.Message);
                return (int)OzQueueItemResultCode.ProtocolError;
            }

        }
    }
}
