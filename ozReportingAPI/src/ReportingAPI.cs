/*
 * Declares the two interfaces of the reporting plug-in contract. IOzReporting is handed to an
 * events object through DoInit, and that object keeps it for callbacks such as menu registration,
 * logging, form loading and saving, and translation. IOzReportingEvents collects the lifecycle,
 * menu, form, timer and message-delivery callbacks, plus Export.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml;

using OzCommon;

namespace ozReportingAPI
{
  #region Interface IOzReporting
  public interface IOzReporting
  {
    /// <summary>
    /// The sender argument tells the server which events object is registering the item.
    /// </summary>
    void RegisterMenuItem(IOzReportingEvents sender, string menuItemName, bool adminonly);

    string GetConfigDir();

    bool LoadForm(Form Form1, string fileName);

    bool SaveForm(Form Form1, string fileName);

    object GetParameter(string parametername);

    void Log(string logEntry);

    /// <summary>
    /// Takes the calling events object along with the text to translate.
    /// </summary>
    string Tr(IOzReportingEvents sender, string texttotranslate);
  }
  #endregion

  #region Interface IOzReportingEvents
  public interface IOzReportingEvents
  {
    /// <summary>
    /// This is the only way the server reference reaches an events object, since there is no OnInit
    /// on the interface.
    /// </summary>
    void DoInit(IOzReporting myServer);

    //
    // Service Event Handlers
    //

    void OnShutdown();

    object OnMenuItemClick(Hashtable postData, string menuItemName);

    object OnFormPost(Hashtable postData, string menuItemName);

    void OnTimerEvent(Guid timerEventId);

    void OnEnvelopeReceived(OzReportingSms msg);

    void OnEnvelopeAcceptedForDelivery(OzReportingSms msg);

    void OnEnvelopeDeliveredToNetwork(OzReportingSms msg);

    void OnEnvelopeDeliveredToHandset(OzReportingSms msg);

    /// <summary>
    /// This is the only envelope callback that also receives an error message.
    /// </summary>
    void OnEnvelopeDeliveryFailed(OzReportingSms msg, string errorMessage);

    /// <summary>
    /// Returns the instance name for this business.
    /// </summary>
    string GetInstanceName();

    //
    // Reporting actions.
    //

    string Export(string format, string toExport, string repDirection, ozHashtable actionParams, XmlTextWriter xm, ozDatabase.ozSQL db);
  }
  #endregion
}
