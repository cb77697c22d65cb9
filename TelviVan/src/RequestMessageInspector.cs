/*
 * Scans each incoming request's SOAP headers for a link id and passes it to Main.SetLinkId. The
 * client-side and reply hooks are empty.
 */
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
				// Stops at the first header named linkid in any case, or named exactly
				// NotifySOAPHeader, whether or not a value was found in it.
				for (int i = 0; i < request.Headers.Count; i++)
				{
					if (request.Headers[i].Name.ToLower().Equals("linkid"))
					{
						MainInstance.SetLinkId(request.Headers.GetHeader<string>(i));
						break;
					}
					else if (request.Headers[i].Name.Equals("NotifySOAPHeader"))
					{
						System.Xml.XmlReader reader = request.Headers.GetReaderAtHeader(i);

						while (reader.Read())
						{
							// Matches on local name only, so a linkid element in any namespace
							// inside NotifySOAPHeader is taken.
							if (reader.LocalName.Equals("linkid"))
							{
								MainInstance.SetLinkId(reader.ReadElementContentAsString());

								break;
							}
						}

						break;
					}
				}
			}
			catch (System.Exception)
			{
			}

			// Read failures are ignored and null is returned, so the message is never changed or
			// rejected here.
			return null;
		}

		public void BeforeSendReply(ref Message reply, object correlationState)
		{
		}
		#endregion
	}
}
