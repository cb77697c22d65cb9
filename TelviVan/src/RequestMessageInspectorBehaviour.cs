/*
 * Service behaviour that attaches a RequestMessageInspector, built with the shared Main instance,
 * to every endpoint of the host it is added to. Only ApplyDispatchBehavior does work; Validate and
 * AddBindingParameters change nothing.
 */
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;
using System.Collections.ObjectModel;


namespace telviVan
{
	public class RequestMessageInspectorBehaviour : IServiceBehavior
	{
		public RequestMessageInspectorBehaviour(TelviVan.Main mainInstance)
		{
			this.MainInstance = mainInstance;
		}

		public TelviVan.Main MainInstance
		{
			get; set;
		}

		//IServiceBehavior methods
		#region
		public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
		{
		}

		public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints,
			BindingParameterCollection bindingParameters)
		{
		}

		public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
		{
			// Only ChannelDispatcher entries expose endpoints, so other dispatcher kinds are
			// skipped; each endpoint gets its own inspector, all sharing MainInstance.
			foreach (ChannelDispatcherBase item in serviceHostBase.ChannelDispatchers)
			{
				ChannelDispatcher cDispatcher = item as ChannelDispatcher;
				if (cDispatcher != null)
				{
					foreach (EndpointDispatcher epDispatcher in cDispatcher.Endpoints)
					{
						epDispatcher.DispatchRuntime.MessageInspectors.Add(new RequestMessageInspector(this.MainInstance));
					}
				}
			}
		}
		#endregion
	}
}
