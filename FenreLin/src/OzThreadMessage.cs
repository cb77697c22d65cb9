using System;
using System.Threading;

namespace FenreLin
{
    public delegate void OnThreadModuleException(string exceptionLine);

    public class OzThreadMessage
    {
        public object Sender { get; private set; }
        public int MessageId { get; private set; }
        public object MessageParam1 { get; private set; }
        public object MessageParam2 { get; private set; }
        public string Caller { get; set; }
        public string ExecutionResult { get; set; }
        public int Executestarted;
        public int Executecompleted;
        /// <summary>
        /// Null unless the poster sets it; the thread module sets it once the message is handled.
        /// </summary>
        public ManualResetEvent MessageProcessed;

        public OzThreadMessage(object sender, int messageId, object messageParam1, object messageParam2)
        {
            Sender = sender;
            MessageId = messageId;
            MessageParam1 = messageParam1;
            MessageParam2 = messageParam2;
            Caller = sender == null ? String.Empty : sender.GetType().Name;
        }

        public override string ToString()
        {
            return "Message " + MessageId + " from " + Caller;
        }
    }

    public class ThreadMessageReceivedArgs : EventArgs
    {
        public OzThreadMessage ThreadMessage { get; private set; }

        public ThreadMessageReceivedArgs(OzThreadMessage threadMessage)
        {
            ThreadMessage = threadMessage;
        }
    }
}
