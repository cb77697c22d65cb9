using System;
using System.ServiceModel.Description;
using System.ServiceModel;
using ozConnectionAPI;


namespace ozDrvCybeRio
{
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
            string s1 = specUrl.Substring(0, i + 1);
            endpointname = specUrl.Substring(i + 1);
            baseAddress = new Uri(s1);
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
                HostWithServiceHost(baseAddress);

                running = true;

                Error.Report(5698, "MSG", url);
            }
            catch (Exception ex)
            {
                running = false;
                host?.Abort();
                Error.Report(5683, "MSG", ex.Message);
            }
        }

        private void HostWithServiceHost(Uri shBaseAddress)
        {
            host = new ServiceHost(impl, shBaseAddress);
            BasicHttpBinding httpBinding = new BasicHttpBinding();
            host.AddServiceEndpoint(intf, httpBinding, endpointname);
            ServiceMetadataBehavior smBehavior = new ServiceMetadataBehavior { HttpGetEnabled = true };
            host.Description.Behaviors.Add(smBehavior);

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
                if (running && host != null)
                {
                    host.Close();
                    running = false;
                }
                Error.Report(5699);
            }
            catch (Exception ex)
            {
                Error.Report(5684, "MSG", ex.Message);
            }
        }
    }
}
