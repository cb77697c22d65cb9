/*
 * Passes each SMS the host hands to the application straight to SmsServer.SendMessage, without
 * modifying it, and reports whether sending threw. The other overrides give the host the service's
 * descriptive metadata and choose which configuration tabs it shows.
 */
using System;

namespace ozAppForwarder
{
  public class Main : ozApplicationAPI.OzApplicationEventsImpl
  {
    public Main()
    {
    }

    #region Overridden OzApplicationAPI.OzApplicationEventsImpl methods

    public override bool OnGetConfigFormTabVisibility(string tabName)
    {
      // Only the General and ServicePeriod tabs are hidden; Logging, Advanced and any unrecognized
      // tab name fall through to visible.
      switch (tabName)
      {
        case "General": return false;
        case "ServicePeriod": return false;
        case "Logging": return true;
        case "Advanced": return true;
        default: return true;
      }
    }

    public override ozApplicationAPI.OzApplicationDescription OnGetDescription()
    {
      // A new description object is built on every call.
      return new ozApplicationAPI.OzApplicationDescription
      {
        ServiceName = "Forwarder",
        ServiceIcon80X56 = "user_forwarder.gif",
        ServiceDescription = @"This service allows yout to forwarder an SMS message coming in on one service provider connection to another service provider connection. When an SMS goes through this service, the originator and the recipient addresses are not changed. For more information about installation and configuration of this service please visit: <a href=http://www.sms-gateway.example/index.php?owpn=670>http://www.sms-gateway.example/index.php?owpn=670</a>",
        ServiceDescriptionShort = "This is an SMS forwarder service, that can be used to forward messages from one service provider to another.",
        ServiceGroup = "Application interfaces",
        LicenceName = "FWD",
      };
    }

    public override bool OnMessageReceived(ozApplicationAPI.OzApplicationSMS sms)
    {
        // Any exception from sending is caught and turned into false, so the host learns only that
        // forwarding failed, not why.
        try
        {
          SmsServer.SendMessage(sms);
          return true;
        }
        catch (Exception)
        {
          return false;
        }
    }

    #endregion Overridden OzApplicationAPI.OzApplicationEventsImpl methods

  }
}
