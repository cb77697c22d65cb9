/*
 * Builds SQL Server script lists for a test database: statements that create the outgoing,
 * incoming and reference tables, statements that drop them, and bulk inserts of sample outgoing
 * rows. Nothing here runs SQL; each method returns strings for a caller to execute in list order.
 */
using System;
using System.Collections.Generic;

namespace fenriBex
{
    public static class OzDBScripts
    {
        #region SQL scripts for testing
        public static List<String> InsertTestMessages()
        {
            return InsertTestMessages(1000);
        }
        /// <summary>
        /// Each row gets stat 1, the value ReadMessagesForSending selects, and a fresh GUID in its
        /// text so the rows differ. A cnt of zero or less returns an empty list.
        /// </summary>
        public static List<string> InsertTestMessages(int cnt)
        {
            List<string> ret = new List<string>();
            for (int i = 0;i<cnt;i++) {
            ret.Add(
                "INSERT INTO ozekimessageout (sender,receiver,msg,stat) VALUES ('1111111','222222','Test message " +
                Guid.NewGuid() + "','1')");
            }
            return ret;
        }

        /// <summary>
        /// The INFORMATION_SCHEMA check turns the drop into a no-op when the table is absent, so
        /// ClearDB also works on a partly built database.
        /// </summary>
        public static String Droptable(String tablename)
        {
            return "IF EXISTS(SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = '" + 
                tablename + "') drop table " + tablename;
        }

         public static List<String> ClearDB()
        {
           // Drop statements. Run this script if you want to delete all tables from the database.
            return new List<string>{Droptable("ozekimessagein"), Droptable("ozekimessageout"),Droptable("msgreferences")};
        }

        /// <summary>
        /// The statements must run in list order, because each CREATE INDEX needs the table created
        /// just before it. The outgoing and incoming ids are identity columns, while
        /// msgreferences.id is filled by UpdateMessageSubmitResult with the outgoing row's id.
        /// </summary>
        public static List<String> DefineDB()
        {
            List<String> ret = new List<string>();
            String createout =@"CREATE TABLE ozekimessageout (
                 id int IDENTITY (1,1),
                 sender varchar(30),
                 receiver varchar(30),
                 msg varchar(160),
                 msgtype varchar(30),
                 stat int
                );
                ";
            ret.Add(createout);
            ret.Add("CREATE INDEX idindex ON ozekimessageout (id)");
            createout = @"CREATE TABLE msgreferences (
             id int primary key,
             reference char(200),
             senttime datetime,
             errormessage varchar(2048)
            )";
            ret.Add(createout);
            ret.Add("CREATE INDEX refindex ON msgreferences (id)");
            createout = @"CREATE TABLE ozekimessagein (
             id int IDENTITY (1,1),
             sender varchar(30),
             receiver varchar(30),
             msg varchar(160),
             senttime varchar(100),
             receivedtime varchar(100),
             msgtype varchar(30)
            );
            "; 
            ret.Add(createout);
            return ret;
        }

        #endregion SQL scripts for testing
    }
}
