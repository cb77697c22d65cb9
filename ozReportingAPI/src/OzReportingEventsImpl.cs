/*
 * Base implementation of IOzReportingEvents in which every event handler does nothing, so a
 * subclass overrides only the events it cares about. DoInit stores the server reference and then
 * calls OnInit, so the server is in place before any setup code in a subclass runs.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

using OzCommon;
using ozDatabase;

namespace ozReportingAPI
{
  public class OzReportingEventsImpl : IOzReportingEvents
  {
    // Global objects that will be needed from all over the place.
    public IOzReporting Server;

    public void DoInit(IOzReporting myServer)
    {
      // Assigned before OnInit so that an override of OnInit can already call back through Server.
      Server = myServer;
      OnInit();
    }

    //
    // Service Event Handlers
    //
    public virtual void OnInit() { }

    public virtual void OnShutdown() { }

    /// <summary>
    /// Returns null unless overridden.
    /// </summary>
    public virtual object OnMenuItemClick(Hashtable postData, string menuItemName) { return null; }

    public virtual object OnFormPost(Hashtable postData, string menuItemName) { return null; }

    public virtual void OnTimerEvent(Guid timerEventId) { }

    public virtual void OnEnvelopeReceived(OzReportingSms msg) { }

    public virtual void OnEnvelopeAcceptedForDelivery(OzReportingSms msg) { }

    public virtual void OnEnvelopeDeliveredToNetwork(OzReportingSms msg) { }

    public virtual void OnEnvelopeDeliveredToHandset(OzReportingSms msg) { }

    public virtual void OnEnvelopeDeliveryFailed(OzReportingSms msg, string errorMessage) { }

    /// <summary>
    /// Default name, used unless a subclass overrides it.
    /// </summary>
    public virtual string GetInstanceName() { return "ReportingAPI"; }

    /// <summary>
    /// The db parameter is optional here, but the interface declares it without a default, so
    /// callers going through IOzReportingEvents must pass it.
    /// </summary>
    public virtual string Export(string format, string toExport, string repDirection, ozHashtable actionParams, XmlTextWriter xm, ozSQL db = null)
    {
      return string.Empty;
    }
  } // class
} // namespace
