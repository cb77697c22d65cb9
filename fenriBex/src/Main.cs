/*
 * Hooks a send engine into the host server as an application. OnInit loads saved settings into one
 * shared ConfigForm and registers its menu item. OnEnable copies the form's settings into the
 * OzSendEngine and starts it, and OnDisable stops it and waits. Sent, failed and received message
 * events are handed to the engine as posted messages instead of being handled here. Posting the
 * settings form saves it and, while enabled, restarts the engine so the new settings take effect.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using ozApplicationAPI;

namespace fenriBex
{
    public class Main : OzApplicationEventsImpl
    {
        private string configDir = "";
        /// <summary>
        /// Both paths stay empty until OnInit builds them, and OnFormPost saves to configFileName,
        /// so OnInit must run first.
        /// </summary>
        private string configFileName = "";
        /// <summary>
        /// One form instance is loaded, shown, saved and read throughout, so its fields hold the
        /// live settings.
        /// </summary>
        private readonly ConfigForm configForm = new ConfigForm();
        private readonly OzSendEngine sender = new OzSendEngine();
        /// <summary>
        /// True between OnEnable and OnDisable; OnFormPost restarts the engine only while it is
        /// set.
        /// </summary>
        private bool enabled;

        public override void OnInit()
        {
            configDir = SmsServer.GetConfigDir();
            configFileName = configDir + Path.DirectorySeparatorChar + "mssqlconfig.txt";

            // Load config file
            if (new FileInfo(configFileName).Exists)
            {
                // Without a saved file the form keeps its own defaults.
                SmsServer.LoadForm(configForm, configFileName);
            }
            RegisterMenuItems();
            sender.Server = SmsServer;
        }

        public override OzApplicationDescription OnGetDescription()
        {
              return new OzApplicationDescription
               {
                   ServiceName = "Database optimized for MS SQL",
                   ServiceIcon80X56 = "sqlbatch.gif",
                   ServiceDescription =
                       "This is a high performance SQL to SMS gateway module. It uses batch processing to achieve throughput of 500 MPS or more. It works with Microsoft SQL Server (MS SQL). Please read the following webpage for configuration instructions: <a href='http://www.sms-gateway.example/index.php?owpn=604'>http://www.sms-gateway.example/index.php?owpn=604</a>",
                   ServiceDescriptionShort = "SQL to SMS.",
                   ServiceGroup = "Application interfaces",
                   LicenceName = "MSS"
               };
        }

        public override void OnDisable()
        {
            sender.StopNow = true;
            sender.StopAndWait();
            enabled = false;
            base.OnDisable();
        }

        public override void OnEnable()
        {
            // Settings are read from the form on every enable, so a restart from OnFormPost picks
            // up what was just saved.
            sender.ConnectionString = configForm.GetConnectionString();
            sender.UpdateAfterSelect = configForm.UpdateAfterSelect();
            sender.BatchSize = configForm.GetBatchSize();
            sender.StoreMessageReferences = configForm.StoreMessageReferences();
            // OnDisable raised this flag, so it is lowered again before the new run starts.
            sender.StopNow = false;
            sender.Start();
            sender.PostMessage(this, OzMyWinMessages.WM_SEND_SOME, null, null);
            enabled = true;
            base.OnEnable();
        }

        public override bool OnMessageDeliveredToNetwork(OzApplicationSMS sms)
        {
            // The event is queued for the engine and true is returned at once; failures and
            // received messages take the same route with their own message codes.
            sender.PostMessage(this, OzMyWinMessages.WM_SMS_SUBMITTED, sms, null);
            return true;
        }
        public override bool OnMessageDeliveryToNetworkFailed(OzApplicationSMS sms)
        {
            sender.PostMessage(this, OzMyWinMessages.WM_SMS_DELIVERYFAILED, sms, null);
            return true;
        }
        public override bool OnMessageReceived(OzApplicationSMS sms)
        {
            sender.PostMessage(this, OzMyWinMessages.WM_SMS_RECEIVED, sms, null);
            return true;
        }
  


        #region implementation of callbacks


        private void RegisterMenuItems()
        {
            SmsServer.RegisterMenuItem("MS SQL settings",true,true);
        }

        public override Object OnMenuItemClick(string menuItemName)
        {
            // This name must match the one registered in RegisterMenuItems and the one checked in
            // OnFormPost.
            if (menuItemName == "MS SQL settings")
            {
                return configForm;
            }
            return "";
        }

        public override Object OnFormPost(Hashtable postData, string menuItemName)
        {
            if (menuItemName == "MS SQL settings")
            {
                SmsServer.SaveForm(configForm, configFileName);
                // While enabled, the engine is stopped and started again so it reads the saved
                // settings; when disabled, the next OnEnable reads them.
                if (enabled)
                {
                    OnDisable();
                    OnEnable();
                }
                return configForm;
            }
            return "";
        }

        #endregion

    }
}
