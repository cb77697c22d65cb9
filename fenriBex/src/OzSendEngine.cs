/*
 * Runs the send loop on its own message thread. Work polls the database for waiting outgoing rows
 * and hands each batch to the server. It then waits until every message is reported as submitted
 * or failed, and writes the final statuses back in one transaction. Reports and received messages
 * arrive as thread messages, which OnMessage routes into shared collections that Work clears and
 * reads between batches. CheckAllSent sets allprocessed once nothing is outstanding, ending Work's
 * wait, and setting StopNow ends Work and closes the connection.
 */
using System;
using System.Collections.Generic;
using ozApplicationAPI;
using OzCommon;

namespace fenriBex
{
    public class OzSendEngine : OzThreadModule
    {
        public IApplication Server;
        private OzTimer timer;

      public  string ConnectionString =
            @"Server=.\SQLEXPRESS;User ID=smsuser;password=YOUR_PASSWORD;Database=smsgateway;Persist Security Info=True";

      public bool UpdateAfterSelect = true;
        private OzDb db;
        public bool StopNow;
        private bool allprocessed;
      public bool StoreMessageReferences = false;
      /// <summary>
      /// Keyed by the value Server.SendMessage returns, with the message's MessageId as value. An
      /// entry leaves only when CheckAllSent finds a reported MessageId equal to its key.
      /// </summary>
      private readonly Dictionary<string, string> outStanding = new Dictionary<string, string>();
      /// <summary>
      /// Reports keyed by MessageId and held until CheckAllSent can match them; a later report for
      /// the same id replaces the earlier one.
      /// </summary>
      private readonly Dictionary<string, OzApplicationSMS> reported = new Dictionary<string, OzApplicationSMS>();
      private readonly List<OzApplicationSMS> submitted = new List<OzApplicationSMS>();
      private readonly List<OzApplicationSMS> rejected = new List<OzApplicationSMS>();
      private readonly List<OzApplicationSMS> incoming = new List<OzApplicationSMS>();
      /// <summary>
      /// Row limit for each database read. Work copies it once at its start, so a change takes
      /// effect only on the next Work call.
      /// </summary>
      public int BatchSize = 5000;

      public OzSendEngine()
            : base("Send engine")
        {
        }

        // Handle my private window messages.
        protected override void OnMessage(OzThreadMessage threadMessage)
        {
            // Each case casts MessageParam1 to the message object; these cases are the only path
            // by which reports reach RegisterSubmit, RegisterFailure and RegisterIncoming.
            switch (threadMessage.MessageId)
            {
                case OzMyWinMessages.WM_SEND_SOME:
                    Work();
                    break;
                case OzMyWinMessages.WM_SMS_SUBMITTED:
                    RegisterSubmit((OzApplicationSMS) threadMessage.MessageParam1);
                    break;
                case OzMyWinMessages.WM_SMS_DELIVERYFAILED:
                    RegisterFailure((OzApplicationSMS)threadMessage.MessageParam1);
                    break;
                case OzMyWinMessages.WM_SMS_RECEIVED:
                    RegisterIncoming((OzApplicationSMS) threadMessage.MessageParam1);
                    break;
                default:
                    base.OnMessage(threadMessage);
                    break;
            }
            return;
        }
        private void Log(string message)
        {
            Server.Log(message);
        }
        /// <summary>
        /// TimerMessageReset appends the time since the marker and then restarts it, so each
        /// LogTimed call on a marker shows the time since the previous call.
        /// </summary>
        private void LogTimed(string message)
        {
            Server.Log(timer.TimerMessageReset(0, message));
        }
        private void LogTimed(int marker, string message)
        {
            Server.Log(timer.TimerMessageReset(marker, message));
        }

        #region database functions
        /// <summary>
        /// Restarts marker 0 so the log line shows how long the connect attempt took.
        /// </summary>
        private void ConnectToDatabase()
        {
            timer.ResetMarker();
            db.ConnectionString = ConnectionString;
            bool good = db.ConnectToDatabase();
            LogTimed(good ? "Successfull database connection" : "Could not connect to the database");
        }
        private void DisconnectFromDatabase()
        {
                db.DisconnectFromDatabase();
          
        }
    
     
     
        #endregion


        /// <summary>
        /// Each call starts with a fresh OzDb, a fresh timer and empty tracking collections, then
        /// loops until StopNow. Marker 1 times single steps, marker 2 a whole batch, and marker 3 a
        /// round of consecutive non-empty batches, which ends when a read finds nothing.
        /// </summary>
        public void Work()
        {
            db = new OzDb {Smsserver = Server};

            timer = new OzTimer();

            int count = BatchSize;
            int samplesize = 30;
            int sampletimer = 30;
            outStanding.Clear();
            reported.Clear();
            rejected.Clear();
            submitted.Clear();
            int batchNumber = 1;
            int roundNumber = 1;
            int overall = 0;
            while (!StopNow) 
            {
                // Because sampletimer starts at 30, the first connect happens on the second pass.
                // After a connect the counter drops to 0, so once Connected is cleared the loop
                // sleeps 31 times 50 ms, about 1.5 s, before trying again.
                if (sampletimer++ > samplesize)
                {
                    sampletimer = 0;
                    ConnectToDatabase();
                }
                else
                {
                    System.Threading.Thread.Sleep(50);
                }
                // Left as soon as a database call clears Connected, which returns control to the
                // reconnect logic above.
                while (!StopNow && db.Connected)
                {
                    PeekMessages();
                    // Received messages are stored before each read so they are not held while a
                    // batch is being sent.
                    if (incoming.Count > 0)
                    {
                        int incomingCount = incoming.Count;
                        timer.ResetMarker(1);
                        db.StoreIncoming(incoming);
                        LogTimed(1, incomingCount + " incoming messages have been received and stored in the database");
                    }
                    timer.ResetMarker(1);
                    timer.ResetMarker(2);
                    List<OzApplicationSMS> sms = db.ReadMessagesForSending(count);
                    if (sms.Count > 0)
                    {
                        if (overall == 0) { timer.ResetMarker(3); }
                        overall += sms.Count;
                        Log("--------------- Batch processing started " + roundNumber + "/" + batchNumber++ + " ------------------");
                        
                        
                        LogTimed(1, sms.Count + " messages are found in the database");
                        // Cleared before sending so the wait below cannot end on the flag left by
                        // the previous batch; CheckAllSent sets it again.
                        allprocessed = false;

                        SendBatch(sms);
                        LogTimed(1,"Messages are queued for delivery");
                        // Marks the selected rows stat 2, which takes them out of the stat 1 set
                        // that ReadMessagesForSending selects.
                        if (UpdateAfterSelect)
                        {
                            db.BatchUpdate(db.UpdateMessageAccepted(sms));
                            LogTimed(1, "Status changed to accepted in the database on " + sms.Count + " messages");
                        }   
                      int cnt = 0;
                        bool warningSent = false;
                        int lastReportedCount = 0;
                        // Waits in 50 ms steps until every message in the batch has been reported.
                        // Every 302nd pass, roughly 15 s, it compares the report count with the
                        // previous check. If nothing new arrived, it logs the warning once and
                        // stores received messages so they don't wait for the batch to finish.
                        while (!Stopped && !allprocessed)
                        {
                            PeekMessages();
                            if (cnt++ > 300)
                            {
                                cnt = 0;
                                if (reported.Keys.Count - lastReportedCount == 0)
                                {
                                    if (!warningSent) Log("Warning: Message delivery speed is less then 5 MPM, this indicates a non-functional mobile network connection. Please check your connection's event log!");
                                    warningSent = true;
                                    if (incoming.Count > 0)
                                    {
                                        db.StoreIncoming(incoming);
                                    }
                                }
                                lastReportedCount = reported.Keys.Count;
                            }
                            System.Threading.Thread.Sleep(50);
                        }
                        // Marker 1 was last restarted by the LogTimed(1) call after sending or
                        // after the stat 2 update, so this covers only the wait for reports. The
                        // value is in milliseconds, hence the division: 5000 messages in 25000 ms
                        // give 5000 / 25 = 200 MPS.
                        double seconds = timer.TimerValue(1);
                    LogTimed(1, "Delivery attempt of " + sms.Count + " messages completed");
                    Log( "Message delivery speed on mobile network connection is " + Math.Round(sms.Count / (seconds / 1000)) + " MPS");
                        List <String> dbSubmitResult = db.UpdateMessageSubmitResult(submitted,rejected,this.StoreMessageReferences);
                        bool ok = db.BatchUpdate(dbSubmitResult);
                        // Retried every 100 ms with the same statements until it succeeds or
                        // StopNow is set, because the next read must not start before the statuses
                        // are written. Otherwise, with UpdateAfterSelect off, the rows would still
                        // have stat 1 and be selected again.
                        while (!ok && !StopNow)
                        {
                            Log("ERROR. Could not execute status update on database. Cannot continue. Trying again with the following queries:");
                            foreach (string s in dbSubmitResult)
                            {
                                Log(s);
                            }
                            System.Threading.Thread.Sleep(100);
                            ok = db.BatchUpdate(dbSubmitResult);
                        }
                       
                        LogTimed(1, "Status changed to sent (" + submitted.Count + ")/failed (" + rejected.Count + ") on " +
                                sms.Count + " messages in the database");



                        // Emptied only after the statements built from them have been written,
                        // ready for the next batch.
                        reported.Clear();
                        submitted.Clear();
                        rejected.Clear();

                        seconds = timer.TimerValue(2);
                        Log("Message processing speed on this batch is " + Math.Round(sms.Count / (seconds / 1000)) + " MPS");
                    }
                    else
                    {
                        // An empty read ends a round: the totals since marker 3 are logged once,
                        // and the counters restart for the next round.
                        if (overall > 0) {
                            double seconds = timer.TimerValue(3);
                            Log("--------------- Performance results ------------------");
                            Log("Total message processing speed was: " + Math.Round(overall / (seconds / 1000)) + " MPS (" + overall +
                                " messages were sent in " + (seconds/1000)+ " seconds)");
                            timer.ResetMarker(3);
                            overall = 0;
                            batchNumber = 1;
                            roundNumber++;
                        }
                        // Idles about 2 s in 100 ms steps before the next read, checking StopNow
                        // at each step so a stop is not delayed.
                        int i = 0;
                        while (!StopNow && i++ < 20)
                        {
                            System.Threading.Thread.Sleep(100);
                        }
                    }
                }
            }
            DisconnectFromDatabase();
        }

      /// <summary>
      /// Dictionary.Add throws if SendMessage returns a key that is already outstanding.
      /// </summary>
      private void SendBatch(IEnumerable<OzApplicationSMS> messages)
      {
            foreach (OzApplicationSMS sms in messages)
            {
                string reference = Server.SendMessage(sms);
                outStanding.Add(reference, sms.MessageId);
            }
      }
        /// <summary>
        /// Tag2 "3" marks a submit and "4" a failure; CheckAllSent sorts reports by it, matching
        /// the stat values UpdateMessageSubmitResult writes.
        /// </summary>
        private void RegisterSubmit(OzApplicationSMS sms)
        {
            sms.Tag2 = "3";
            reported[sms.MessageId] = sms;
            CheckAllSent();
        }

        private void RegisterFailure(OzApplicationSMS sms)
        {
            sms.Tag2 = "4";
            if (reported.ContainsKey(sms.MessageId))
            {
                reported[sms.MessageId] = sms;
            }
            else
            {
                reported.Add(sms.MessageId, sms);
            }
            CheckAllSent();
        }

        /// <summary>
        /// Does nothing until there are at least as many reports as outstanding entries. It then
        /// moves every report whose MessageId is still outstanding into submitted or rejected and
        /// drops it from both collections; unmatched reports stay. For example, with 3 outstanding
        /// and 2 reports it returns at once, and a third report matches all three and sets
        /// allprocessed.
        /// </summary>
        private void CheckAllSent()
        {
            if (reported.Count < outStanding.Count)
            {
                return;
            }
            var remove = new List<string>();
            foreach (var key in reported.Keys) 
            {
                if (outStanding.ContainsKey(key))
                {
                    outStanding.Remove(key);
                    OzApplicationSMS onhold = reported[key];
                    if (onhold.Tag2 == "3")
                    {
                        submitted.Add(onhold);
                    }
                    else
                    {
                        rejected.Add(onhold);
                    }
                    remove.Add(key);;
                }
            }
            foreach (string s in remove)
            {
                reported.Remove(s);
            }
            if (outStanding.Count == 0) {
                allprocessed = true;
            }
        }
        /// <summary>
        /// Held until Work stores them through OzDb.StoreIncoming, which clears this list.
        /// </summary>
        private void RegisterIncoming(OzApplicationSMS sms)
        {
            incoming.Add(sms);
        }
   
    }
}
