/*
 * Moves SMS records between a SQL Server database and the IApplication host. Rows waiting to be
 * sent are read into OzApplicationSMS objects, while status changes and incoming messages are
 * turned into SQL text that BatchUpdate runs inside one transaction. Every database call uses the
 * single sqlConn opened by ConnectToDatabase, so that call must succeed first. Failures are logged
 * through Smsserver and set Connected to false, so Smsserver must be assigned before any call that
 * may log.
 */
using System;
using System.Collections.Generic;
using ozApplicationAPI;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.Text;

namespace fenriBex
{
    public class OzDb
    {
      public string ConnectionString = 
            @"Server=.\SQLEXPRESS;User ID=smsuser;password=YOUR_PASSWORD;Database=smsgateway;Persist Security Info=True";
        /// <summary>
        /// Shared by every read and write, and opened only by ConnectToDatabase.
        /// </summary>
        private SqlConnection sqlConn;
        /// <summary>
        /// Set to true only after a successful Open, and reset to false by any failed read or
        /// batch.
        /// </summary>
        public bool Connected = false;
        public IApplication Smsserver;

    /// <summary>
    /// Returns false instead of throwing, and the log text hides the password.
    /// </summary>
    public bool ConnectToDatabase()
    {
          try
          {
              sqlConn = new SqlConnection(ConnectionString);
              sqlConn.Open();
              Connected = true;
          }
          catch (Exception x)
          {
              Log("Cannot connect to database server using connection string " + ConnectionStringForLog() + ". Error message: " + x.Message);
              Connected = false;
              return false;
          }
          return true;
      }

    /// <summary>
    /// Parses the connection string again and drops the Password key so that the log never shows
    /// it. If the string cannot be parsed, the fallback text is returned.
    /// </summary>
    private string ConnectionStringForLog()
    {
        try
        {
            var builder = new SqlConnectionStringBuilder(ConnectionString);
            builder.Remove("Password");
            return builder.ConnectionString;
        }
        catch (Exception)
        {
            return "(not shown)";
        }
    }

    /// <summary>
    /// Any error from Close is swallowed, so the flag is cleared and the log line is written even
    /// when closing fails.
    /// </summary>
    public void DisconnectFromDatabase()
    {
        if (Connected)
        {
            try
            {
                sqlConn.Close();
            }
            catch (Exception)
            {
            }
            Log("Disconnected from the database");
        }
        Connected = false;
    }
      
      /// <summary>
      /// Columns are read by position (0 id, 1 sender, 2 receiver, 3 msg, 4 msgtype), so the select
      /// list order must stay as written. The id is kept in Tag, which is the value the update
      /// methods later use to find the same row.
      /// </summary>
      public List<OzApplicationSMS> ReadMessagesForSending(int count)
      {
          string commandString = "Select top " + count + " id,sender,receiver,msg,msgtype,stat from ozekimessageout where stat=1";
          List <OzApplicationSMS> messages = new List<OzApplicationSMS>(); 
          try {
              SqlCommand cmd = new SqlCommand(commandString, sqlConn);
              SqlDataReader reader = cmd.ExecuteReader();
              if (reader.HasRows)
              {
                  while (reader.Read())
                  {
                      String id = Convert.ToString(reader[0]);
                      String sender = Convert.ToString(reader[1]);
                      String receiver = Convert.ToString(reader[2]);
                      String data = Convert.ToString(reader[3]);
                      String type = Convert.ToString(reader[4]);
                      var sms = new OzApplicationSMS
                      {
                          Tag = id,
                          Sender = sender,
                          Receiver = receiver,
                          MessageData = data,
                          MessageType = type
                      };
                      messages.Add(sms);
                  }
              }
              reader.Close();
              cmd.Dispose();
          } catch (Exception x)
          {
              // Messages read before the error stay in the returned list, so the caller may get a
              // partial batch.
              Log("Cannot read messages from database. Error message: " + x.Message);
              Connected = false;              
          }
          return messages;
      }

      /// <summary>
      /// Doubles single quotes so a value fits inside a SQL string literal, and turns null into an
      /// empty string. For example, it's becomes it''s.
      /// </summary>
      private static string Quote(string value)
      {
          return value == null ? "" : value.Replace("'", "''");
      }

      /// <summary>
      /// Only builds SQL text and does not run it. Submitted ids get stat 3 and rejected ids get
      /// stat 4, and each message can also get a msgreferences insert. These inserts are placed
      /// between the update commands in the list.
      /// </summary>
      public List<String> UpdateMessageSubmitResult(List<OzApplicationSMS> submitted, List<OzApplicationSMS> rejected, bool writeReferences)
      {
          List<String> commands = new List<string>();
          StringBuilder upd = new StringBuilder();
          int cntr = 1;
          if (submitted.Count > 0)
          {
              upd.Append("update ozekimessageout set stat=3 where id in (");
              foreach (OzApplicationSMS sms in submitted)
              {
                  if (cntr > 1)
                  {
                      upd.Append(",");
                  }
                  upd.Append(sms.Tag);
                  // The counter is checked before it is incremented, so a statement is closed
                  // after its 1001st id. The next id then starts a new statement without a leading
                  // comma.
                  if (cntr++ > 1000)
                  {
                      upd.Append(")");
                      commands.Add(upd.ToString());
                      upd.Length = 0;
                      upd.Append("update ozekimessageout set stat=3 where id in (");
                      cntr = 1;
                  }
                  if (writeReferences)
                  {
                      commands.Add("insert into msgreferences (id,reference,senttime,errormessage) values ('" + Quote(sms.Tag) + "','" + Quote(sms.CallbackId) + "','" + sms.SentTime.ToString("yyyy-MM-dd HH:mm:ss") + "','" + Quote(sms.ErrorMessage) + "')");
                  }

                  
              }
              upd.Append(")");
              // When the id count is an exact multiple of 1001, the counter is back at 1. The
              // empty trailing statement is then dropped.
              if (cntr > 1) { commands.Add(upd.ToString()); }
          }

          // The counter is reset so that the rejected list starts a fresh statement after the
          // submitted one.
          cntr = 1;
              if (rejected.Count > 0)
          {
              upd.Length = 0;
              upd.Append("update ozekimessageout set stat=4 where id in (");
              foreach (OzApplicationSMS sms in rejected)
              {
                  if (cntr > 1)
                  {
                      upd.Append(",");
                  }
                  upd.Append(sms.Tag);
                  if (cntr++ > 1000)
                  {
                      upd.Append(")");
                      commands.Add(upd.ToString());
                      upd.Length = 0;
                      upd.Append("update ozekimessageout set stat=4 where id in (");
                      cntr = 1;
                  }
                  if (writeReferences)
                  {
                      commands.Add("insert into msgreferences (id,reference,senttime,errormessage) values ('" + Quote(sms.Tag) + "','" + Quote(sms.CallbackId) + "','" + sms.SentTime.ToString("yyyy-MM-dd HH:mm:ss") + "','" + Quote(sms.ErrorMessage) + "')");
                  }

              }
              upd.Append(")");
              if (cntr > 1) { commands.Add(upd.ToString()); }
          }
          return commands;
      }
      /// <summary>
      /// Builds one statement that sets stat 2 for every Tag in msgs. Unlike the submit method, the
      /// id list is not split into chunks.
      /// </summary>
      public List<string> UpdateMessageAccepted(List<OzApplicationSMS> msgs)
      {
          List<String> commands = new List<string>();
          StringBuilder upd = new StringBuilder();
          upd.Append("update ozekimessageout set stat=2 where id in (");
          bool first = true;
          foreach (OzApplicationSMS sms in msgs)
          {
              if (!first) { upd.Append(","); }
              else { first = false; }
              upd.Append(sms.Tag);
          }
          upd.Append(")");
          commands.Add(upd.ToString());
          return commands;
      }
      /// <summary>
      /// Every incoming message becomes one insert, and both times are written in yyyy-MM-dd
      /// HH:mm:ss text.
      /// </summary>
      public void StoreIncoming(List<OzApplicationSMS> msgs)
      {
          List<String> commands = new List<string>();
          foreach (OzApplicationSMS sms in msgs)
          {
              commands.Add(
                  "INSERT INTO ozekimessagein (sender,receiver,msg,senttime,receivedtime,msgtype) VALUES ('" +
                  Quote(sms.Sender) + "','" + Quote(sms.Receiver) + "','" + Quote(sms.MessageData) + "','"
                  + sms.SentTime.ToString("yyyy-MM-dd HH:mm:ss") + "','"
                  + sms.ReceivedTime.ToString("yyyy-MM-dd HH:mm:ss") + "','" + Quote(sms.MessageType) +"')");
          }
          // The list is cleared only when the whole batch commits, so messages from a failed batch
          // remain in msgs.
          if (BatchUpdate(commands))
          {
              msgs.Clear();
          }
      }
       
      /// <summary>
      /// Runs the commands in order on one reused command object, all within a single transaction.
      /// Either all of them commit, or the failure is logged, a rollback is attempted and false is
      /// returned.
      /// </summary>
      public bool BatchUpdate(List <string> commands) 
      {
          SqlTransaction sqlTran = null;
          try
          {
              // Serializable isolation holds locks on the rows read until the commit.
              sqlTran = sqlConn.BeginTransaction(IsolationLevel.Serializable, "UpdateData");
              SqlCommand cmd = new SqlCommand();
              cmd.Connection = sqlConn;
              cmd.Transaction = sqlTran;

              foreach (string sql in commands)
              {
                  cmd.CommandText = sql;
                  if (Smsserver.CanLogComm)
                  {
                      Log(sql);
                  }
                  cmd.ExecuteNonQuery();
              }
              sqlTran.Commit();
          }
          catch (Exception x)
          {
              Log("Cannot execute SQL commands. Error message: " + x.Message);
              try
              {
                  sqlTran.Rollback();
              }
              catch (Exception ex)
              {
                  Log("Cannot roll back transaction" + ex.Message);
              }
              Connected = false;
              return false;              
          }
          return true;      }

        /// <summary>
        /// Every log line, including SQL text when CanLogComm is set, goes to the host application.
        /// </summary>
        private  void Log(string logmessage)
        {
            Smsserver.Log(logmessage);
        }

      
   
     
    }
}
