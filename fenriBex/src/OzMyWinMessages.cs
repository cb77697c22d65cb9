/*
 * Integer ids for the engine's thread messages; OzSendEngine.OnMessage acts on 101 to 104 and
 * passes every other id to its base handler.
 */
namespace fenriBex
{
  internal class OzMyWinMessages
  {
    #region message numbers

    public const int WM_APP = 0; // private base for application

    public const int WM_OZ_FIRSTMESSAGE = WM_APP + 0;
    public const int WM_OZ_LASTMESSAGE = WM_APP + 2000;
      public const int WM_OZ_STOP = WM_OZ_FIRSTMESSAGE + 1;
      public const int WM_SEND_SOME = 101;
      public const int WM_SMS_SUBMITTED = 102;
      public const int WM_SMS_DELIVERYFAILED = 103;
      public const int WM_SMS_RECEIVED = 104;

    #endregion
  }
    }
