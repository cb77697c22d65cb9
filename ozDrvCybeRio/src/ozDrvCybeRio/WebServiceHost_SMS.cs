/*
 * Receives SMS delivery notifications on a self-hosted WCF endpoint and turns each one into a
 * delivery report for the SMS server. SetBaseaddress must run before Start: it splits the
 * configured URL into the base address and the endpoint name that Start uses to host
 * HttpHostService under the SmsNotification contract, over a basic HTTP binding with metadata
 * published by HTTP GET. An empty URL turns both Start and Stop into no-ops. WCF creates the
 * HttpHostService instances itself, so they report through Main.Instance and not through this
 * class.
 */
using System;
using System.ServiceModel;
using ozConnectionAPI;
using ozDrvCybeRio.EmxServiceReference;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;

namespace ozDrvCybeRio
{
    public class HttpHostService : SmsNotification
    {
        public void ReceiveSMSNotification(EmxSendSMSNotification receiveSMSNotification)
        {
            // Any exception is reported and swallowed, including a NullReferenceException from a
            // notification without txtMessageStatus, so no report is forwarded and no fault is
            // returned to the sender.
            try
            {
                OzConnectionDeliveryReport report = new OzConnectionDeliveryReport();
                report.ReferenceMessageId = receiveSMSNotification.txtMessageStatus.mtMessageId.ToString();
                report.Receiver = receiveSMSNotification.txtMessageStatus.numericDestination;
                report.StatusMessage = receiveSMSNotification.txtMessageStatus.deliveryStatus;
                // Only sendStatus 3 maps to SUCCESS and only 4 maps to FAILURE; every other value,
                // including codes not listed here, is reported as PENDING.
                switch (receiveSMSNotification.txtMessageStatus.sendStatus)
                {
                    case 3:
                        report.StatusCode = DeliveryStatus.SUCCESS;
                        break;
                    case 4:
                        report.StatusCode = DeliveryStatus.FAILURE;
                        break;
                    default:
                        report.StatusCode = DeliveryStatus.PENDING;
                        break;
                }
                Main.Instance.SmsServer.DeliveryReportReceived(report);
            }
            catch (Exception e)
            {
                Main.Instance.Error.Report(OzError.OZDRVCYBERIO_ERROR_ERRORWHILERECEIVING, "MSG", e.Message);
            }
        }
    }

    public class WebServiceHost
    {
        public Uri baseAddress;
        public OzError Error;
        private ServiceHost host;
        private Type intf;
        private Type impl;
        private string endpointname;
        private string url;
        private bool running;

        public WebServiceHost(OzError error)
        {
            Error = error;
        }

        public void SetBaseaddress(string specUrl)
        {
            // An empty URL clears url but leaves baseAddress and endpointname as they were.
            if (string.IsNullOrEmpty(specUrl))
            {
                url = string.Empty;
                return;
            }
            url = specUrl;
            int i = specUrl.LastIndexOf('/');
            string baseUrl = specUrl.Substring(0, i + 1);
            endpointname = specUrl.Substring(i + 1);
            baseAddress = new Uri(baseUrl);
        }

        public void Start()
        {
            if (string.IsNullOrEmpty(url)) return;
            try
            {
                // These fields must be set before HostWithServiceHost, which reads them.
                impl = typeof(HttpHostService);
                intf = typeof(SmsNotification);
                HostWithServiceHost(baseAddress);
                running = true;
                Error.Report(OzError.OZDRVCYBERIO_INFO_SERVICEHOSTSTARTED, "MSG", url);
            }
            catch (Exception ex)
            {
                running = false;
                // Aborting releases whatever the failed Open had already acquired; host is null
                // when the ServiceHost constructor itself threw.
                if (host != null)
                    host.Abort();
                Error.Report(OzError.OZDRVCYBERIO_ERROR_ERRORSTARTINGSERVICEHOST, "MSG", ex.Message);
            }
        }

        private void HostWithServiceHost(Uri shBaseAddress)
        {
            host = new ServiceHost(impl, shBaseAddress);
            BasicHttpBinding binding = new BasicHttpBinding();
            // endpointname is a relative address, resolved against the base address given to the
            // ServiceHost.
            host.AddServiceEndpoint(intf, binding, endpointname);
            ServiceMetadataBehavior mdBehavior = new ServiceMetadataBehavior {HttpGetEnabled = true};
            host.Description.Behaviors.Add(mdBehavior);
            
            // Exceptions from Open propagate to Start, which reports them and marks the host as
            // not running.
            host.Open();
        }

        public void Stop()
        {
            if (string.IsNullOrEmpty(url)) return;
            try
            {
                // Closing happens only after a successful Start, but the stopped message is
                // reported either way.
                if (running && host != null)
                {
                    host.Close();
                    running = false;
                }
                Error.Report(OzError.OZDRVCYBERIO_INFO_SERVICEHOSTSTOPPED);
            }
            catch (Exception e)
            {
                Error.Report(OzError.OZDRVCYBERIO_ERROR_ERRORSTOPPINGSERVICEHOST, "MSG", e.Message);
            }
        }

    }
}
