/*
 * Wraps a WCF ServiceHost that serves one notification contract at one configured URL.
 * SetBaseaddress must run before Start, because Start builds the host from the base address and
 * endpoint name that it stores. Start and Stop do nothing when there is no URL, when a host is
 * already running, or when none is running. They report success or failure through main.Error. A
 * failed Start leaves host null, so a later Start can try again.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace telviVan
{
	// Hosts one notification listener (BasicHttpBinding) on a URL; the linkid of every request is captured
	public class WebServiceHost
	{
		private ServiceHost host;
		private Type intf;
		private object instance;
		private TelviVan.Main main;
		private Uri baseAddress;
		private string endpointname;
		private string url;

		public WebServiceHost(Type contractInterface, object serviceInstance, TelviVan.Main mainInstance)
		{
			intf = contractInterface;
			instance = serviceInstance;
			main = mainInstance;
		}

		public void SetBaseaddress(string specUrl)
		{
			url = specUrl;
			if (string.IsNullOrEmpty(specUrl))
			{
				return;
			}

			int i = specUrl.LastIndexOf("/", StringComparison.Ordinal);
			baseAddress = new Uri(specUrl.Substring(0, i + 1));
			endpointname = specUrl.Substring(i + 1);
		}

		public void Start()
		{
			if (string.IsNullOrEmpty(url) || host != null)
			{
				return;
			}

			try
			{
				host = new ServiceHost(instance, baseAddress);
				// A ServiceHost built around an existing instance requires single-instance mode,
				// so this one object serves every request.
				host.Description.Behaviors.Find<ServiceBehaviorAttribute>().InstanceContextMode = InstanceContextMode.Single;
				host.AddServiceEndpoint(intf, new BasicHttpBinding(), endpointname);
				// The behaviour is added before Open, because the host applies its behaviours when
				// it opens.
				host.Description.Behaviors.Add(new RequestMessageInspectorBehaviour(main));
				host.Open();

				main.Error.Report(5737, "MSG", url);
			}
			catch (Exception ex)
			{
				// Abort is used here because the host may have failed partway through opening, and
				// Abort releases it without a graceful close.
				host?.Abort();
				host = null;
				main.Error.Report(5713, "MSG", ex.Message);
			}
		}

		public void Stop()
		{
			if (host == null)
			{
				return;
			}

			try
			{
				host.Close();
				main.Error.Report(5738, "MSG", url);
			}
			catch (Exception ex)
			{
				host.Abort();
				main.Error.Report(5714, "MSG", ex.Message);
			}
			host = null;
		}
	}
}
