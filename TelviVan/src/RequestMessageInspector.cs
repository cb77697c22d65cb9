using System;
using System.Xml;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Channels;
using System.ServiceModel.Dispatcher;

namespace telviVan
{
	public class RequestMessageInspector : IClientMessageInspector, IDispatchMessageInspector
	{
		public TelviVan.Main MainInstance { get; set; }

		public RequestMessageInspector(TelviVan.Main mainInstance)
		{
			this.MainInstance = mainInstance;
		}


		//IClientMessageInspector methods
		#region
		public object BeforeSendRequest(ref Message request, IClientChannel channel)
		{
			return null;
		}

		public void AfterReceiveReply(ref Message reply, object correlationState)
		{
		}
		#endregion

		//IDispatchMessageInspector methods
		#region
		public object AfterReceiveRequest(ref Message request,
			IClientChannel channel, InstanceContext instanceContext)
		{
			try
			{
				for (int i = 0; i < request.Headers.Count; i++)
				{
					if (request.Headers[i].Name.ToLower().Equals("linkid"))
					{
						string linkId = request.Headers.GetHeader<string>(i);
						MainInstance.SetLinkId(linkId);
						break;
					}
					else if (request.Headers[i].Name.Equals("NotifySOAPHeader"))
					{
						System.Xml.XmlReader reader = request.Headers.GetReaderAtHeader(i);

						while (reader.Read())
						{
							if (reader.LocalName.Equals("linkid"))
							{
								string id = reader.ReadElementContentAsString();
								MainInstance.SetLinkId(id);

								break;
							}
						}

						break;
					}
				}
			}
			catch (System.Exception ex)
			{
				string msg = ex.Message;
			}

			return null;
		}

		public void BeforeSendReply(ref Message reply, object correlationState)
		{
		}
		#endregion
	}
}
