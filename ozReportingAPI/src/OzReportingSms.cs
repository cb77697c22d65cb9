/*
 * Plain data holder for one SMS message, handed to the envelope event handlers.
 */
using System;

namespace ozReportingAPI
{
  public class OzReportingSms
  {
    public string MessageId;
    public string MessageType;
    public string Sender;
    public string Receiver;
    public string MessageData;

    public DateTime SentTime;
    public DateTime ReceivedTime;
    public string OperatorNames;
  }
}
