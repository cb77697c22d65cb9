/*
 * Reads a link id from the SOAP headers of each incoming service request and hands it to
 * Main.SetLinkId, while the client-side hooks do nothing. The inspector keeps the Main instance it
 * reports to and never alters the message.
 */
using System;
using System.ServiceModel.Dispatcher;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml;
using System.ServiceModel.Description;

using TelviVan;

namespace telviVan
{
    public class RequestMessageInspector : IClientMessageInspector, IDispatchMessageInspector
    {
        public Main MainInstance { get; set; }

        public RequestMessageInspector(Main mainInstance)
        {
            this.MainInstance = mainInstance;
        }

        #region IClientMessageInspector Members

        public object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            return null;
        }

        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
        }

        #endregion

        #region IDispatchMessageInspector Members

        public object AfterReceiveRequest(ref Message request, IClientChannel channel, InstanceContext instanceContext)
        {
            try
            {
                // The scan ends at the first header named linkid in any letter case, or named
                // exactly NotifySOAPHeader. Later headers are not examined, even if that header
                // held no link id.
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
                        XmlReader reader = request.Headers.GetReaderAtHeader(i);
                        // Walks the header's XML up to the first element whose local name is
                        // linkid, whatever its namespace.
                        while (reader.Read())
                        {
                            if (reader.LocalName.Equals("linkid"))
                            {
                                string myLinkId = reader.ReadElementContentAsString();
                                MainInstance.SetLinkId(myLinkId);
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
            // Any exception while reading headers is swallowed, so the request is still
            // dispatched. Null is returned because no correlation state is used.
            return null;
        }

        public void BeforeSendReply(ref Message reply, object correlationState)
        {
        }

        #endregion
    }
}
