/*
 * Hosts a WCF endpoint for incoming notifications. SetBaseaddress splits the configured URL into a
 * base address and an endpoint name. Start opens a ServiceHost serving HttpHostService under the
 * SmsNotification contract over BasicHttpBinding, and Stop closes it. Both return at once when the
 * stored URL is empty, so SetBaseaddress has to run first. The outcomes are reported through the
 * shared OzError, and running records whether there is an open host to close.
 */
using System;
using System.ServiceModel.Description;
using System.ServiceModel;
using ozConnectionAPI;


namespace ozDrvCybeRio
{
    public class WebServiceHost
    {
        /// <summary>
        /// Stays null until SetBaseaddress receives a non-empty URL.
        /// </summary>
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
            if (string.IsNullOrEmpty(specUrl))
            {
                url = "";
                return;
            }

            url = specUrl;
            int i = specUrl.LastIndexOf("/", StringComparison.Ordinal);
            if (i <= specUrl.IndexOf("//", StringComparison.Ordinal) + 1)
            {
                // No path: the endpoint is the address itself.
                specUrl += "/";
                i = specUrl.Length - 1;
            }
            string baseUrl = specUrl.Substring(0, i + 1);
            // A URL ending in a slash yields an empty endpoint name, so the endpoint is the base
            // address itself.
            endpointname = specUrl.Substring(i + 1);
            baseAddress = new Uri(baseUrl);
        }

        public void Start()
        {
            if (string.IsNullOrEmpty(url))
            {
                return;
            }

            try
            {

                impl = typeof(HttpHostService);
                intf = typeof(SmsNotification);
                // Any failure while building or opening the host lands in the catch below, leaving
                // running false.
                HostWithServiceHost(baseAddress);

                running = true;

                Error.Report(OzError.OZDRVCYBERIO_INFO_SERVICEHOSTSTARTED, "MSG", url);
            }
            catch (Exception ex)
            {
                running = false;
                // The host is null if the ServiceHost constructor threw; otherwise Abort releases
                // a host left partly set up.
                host?.Abort();
                Error.Report(OzError.OZDRVCYBERIO_ERROR_ERRORSTARTINGSERVICEHOST, "MSG", ex.Message);
            }
        }

        private void HostWithServiceHost(Uri shBaseAddress)
        {
            host = new ServiceHost(impl, shBaseAddress);
            host.AddServiceEndpoint(intf, new BasicHttpBinding(), endpointname);
            // Serves the service metadata over HTTP GET at the base address.
            host.Description.Behaviors.Add(new ServiceMetadataBehavior { HttpGetEnabled = true });

            // Whether or not a debug behaviour is already present, the result is that fault
            // messages never carry exception details.
            ServiceDebugBehavior debug = host.Description.Behaviors.Find<ServiceDebugBehavior>();
            if (debug == null)
            {
                host.Description.Behaviors.Add(new ServiceDebugBehavior { IncludeExceptionDetailInFaults = false });
            }
            else
            {
                if (debug.IncludeExceptionDetailInFaults)
                {
                    debug.IncludeExceptionDetailInFaults = false;
                }
            }
            // Open binds the listener and throws if the address cannot be used.
            host.Open();
        }

        public void Stop()
        {
            if (string.IsNullOrEmpty(url))
            {
                return;
            }

            try
            {
                // Closes only a host that Start opened; the stopped message is reported either
                // way.
                if (running && host != null)
                {
                    host.Close();
                    running = false;
                }
                Error.Report(OzError.OZDRVCYBERIO_INFO_SERVICEHOSTSTOPPED);
            }
            catch (Exception ex)
            {
                Error.Report(OzError.OZDRVCYBERIO_ERROR_ERRORSTOPPINGSERVICEHOST, "MSG", ex.Message);
            }
        }
    }
}
