/*
 * Maps numeric codes 4601–4609 to message templates and sorts them into errors and info for the
 * inherited error log. No code is ever classed as a warning.
 */
using System.Windows.Forms;
using OzCommon;

namespace dordeTia
{
    public class OzError :OzCommon.OzErrorLog
    {
      private const int ERROR_BASE = 4600;
      public const int ERROR_HTTPREQUEST = (ERROR_BASE + 1);
      public const int ERROR_INVALID_ENCODING = (ERROR_BASE + 2);
      public const int ERROR_EMPTY_RESPONSE = (ERROR_BASE + 3);
      public const int ERROR_UNEXPECTED_RESPONSE = (ERROR_BASE + 4);
      public const int ERROR_SMSC_REJECTED = (ERROR_BASE + 5);
      public const int ERROR_MD5HASHCOMPUTE = (ERROR_BASE + 6);

      /// <summary>
      /// Info codes start right after the last error code. That makes INFO_BASE 4607 and the info
      /// codes 4608 and 4609; IsError and IsInfo split their ranges at this value.
      /// </summary>
      private const int INFO_BASE = (ERROR_BASE + 7);
      public const int INFO_REQUEST_SENT = (INFO_BASE + 1);
      public const int INFO_RESPONSE_RECEIVED = (INFO_BASE + 2);


      public OzError(OzLogger defaultLogger)
         : base(defaultLogger)
      {
      }

      /// <summary>
      /// Returns a template that keeps its bracketed tokens, such as [MSG], [ENCNAME] or [URL], as
      /// literal text. Any code not listed yields an empty string.
      /// </summary>
      public override string GetMessageDescr(int errorcode, string paramsUrl)
      {
         switch (errorcode)
         {
            case ERROR_HTTPREQUEST:
               return "HTTP Request Error. [MSG]";
            case ERROR_INVALID_ENCODING:
               return "Unknown encoding '[ENCNAME]'. utf8 is going to be used.";
            case ERROR_EMPTY_RESPONSE:
               return "Unexpected empty response has been received from the server.";
            case ERROR_UNEXPECTED_RESPONSE:
               return "Unexpected response has been received from the server.";
            case ERROR_SMSC_REJECTED:
               return "The SMSC rejected the message. [MSG]";
            case ERROR_MD5HASHCOMPUTE:
               return "Error occured while computing the MD5 hash: [MSG]";
            case INFO_REQUEST_SENT:
               return "HTTP request sent to [URL]";
            case INFO_RESPONSE_RECEIVED:
               return "HTTP response received from [URL]";
            default:
               return "";
         }
      }
      public override bool IsError(int errorCode)
      {
         // True for 4600 through 4606 inclusive. For example, 4606 is an error, while 4607 falls
         // to IsInfo.
         if ((errorCode >= ERROR_BASE) && (errorCode < INFO_BASE))
            return true;
         else
            return false;
      }
      public override bool IsWarning(int errorCode)
      {
         return false;
      }
      public override bool IsInfo(int errorCode)
      {
         // There is no upper bound, so any code from 4607 up counts as info, even one with no
         // message text here.
         if (errorCode >= INFO_BASE)
            return true;
         else
            return false;
      }
    }
}
