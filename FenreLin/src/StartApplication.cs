/*
 * This is a Windows Forms window with a tray icon that starts and stops the BootLoader and shows
 * its log output. The constructor builds the controls and the tray menu. Load subscribes to logger
 * and BootLoader events, and Shown starts the service at once if Start is enabled. BootLoader
 * events may arrive on other threads, so each handler sends its UI changes through InvokeThread.
 * Log lines go into a locked StringBuilder, and a timer later copies that buffer into the Logs tab
 * on the UI thread. Items in the Commands menu raise CommandReceived with their own caption.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using FenreLin.Logger;

namespace FenreLin
{
    /// <summary>
    /// Description of StartApplication.
    /// </summary>
    public class StartApplication : Form
    {
        /// <summary>
        /// LoggerLog sets this flag when the buffer changes, and timer1_Tick clears it. A burst of
        /// messages therefore causes at most one text box refresh per tick.
        /// </summary>
        private bool logFlagSet;  // access needs to be synchronized as used by two threads
        /// <summary>
        /// This holds the log text shown in the Logs tab and also serves as the lock object between
        /// the logger thread and the UI thread.
        /// </summary>
        private StringBuilder logMessageBuilder = new StringBuilder();

        private System.ComponentModel.IContainer components;
        private Panel panel2;
        private Panel panel1;
        private Button bHome;
        private Panel panel3;
        private Button button1;
        private Button bStop;
        private Button bStart;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem exitToolStripMenuItem;
        private ToolStripMenuItem commandsToolStripMenuItem;
        private TabControl tabControl1;
        private TabPage tabPageLogs;
        private TextBox logMsgText;
        private TabPage tabPageMessages;
        private TextBox textBoxDisplay;
        private Timer timer1;
        private CheckBox cbUpdateLog;
        private NotifyIcon notifyIcon1;
        private ToolStripMenuItem startItem;
        private ToolStripMenuItem stopItem;

        /// <summary>
        /// This is raised by the home button, by the tray's Open item and by the constructor, with
        /// this form as the sender.
        /// </summary>
        public event EventHandler<EventArgs> OnHomeButtonClicked;
        /// <summary>
        /// This is raised with the caption of the Commands menu item that was clicked.
        /// </summary>
        internal event EventHandler<OzEventArgs<string>> CommandReceived;

        //-----------------------------------------------------------------------------------------------
        //--- START STOP
        //-----------------------------------------------------------------------------------------------
        public StartApplication()
        {
            // The InitializeComponent() call is required for Windows Forms designer support.
            InitializeComponent();
            // This must run after InitializeComponent, because it sets up notifyIcon1, which that
            // method creates.
            SetTaskBar();
            CallOnHomeButtonClicked(EventArgs.Empty);
        }

        void StartApplication_Load(object sender, EventArgs e)
        {
            Text = Labeling.ProductTitle;
            // If the logo file is missing, the form keeps its default icon.
            if (File.Exists(Path.Combine(OzFileManager.ExeDir, Labeling.SymbolLogo)))
            {
                Icon = new System.Drawing.Icon(Path.Combine(OzFileManager.ExeDir, Labeling.SymbolLogo));
            }
            
            // initialize UX
            bStart.Enabled = true;
            // The form opens in the stopped state, so Start is the only action enabled.
            bStop.Enabled = false;
            bHome.Visible = false;
            
            // handle other events raised
            OzAppLogger.Log += LoggerLog;
            // The BootLoader may raise these on a worker thread. Each handler therefore changes
            // controls only through InvokeThread.
            BootLoader.OnStartRequested += BootLoaderStartRequested;
            BootLoader.OnStartCompleted += BootLoaderStartCompleted;
            BootLoader.OnStopRequested += BootLoaderStopRequested;
            BootLoader.OnStopCompleted += BootLoaderStopCompleted;
            BootLoader.OnExecutionHalted += BootLoaderExecutionHalted;
            Closed += StartApplication_Closed;

        }

        void StartApplication_Closed(object sender, EventArgs e)
        {
            // The tray icon is hidden after the balloon so it does not stay in the notification
            // area after the form has closed.
            notifyIcon1.BalloonTipText = "Service is closed...";
            notifyIcon1.BalloonTipTitle = Labeling.ProductName;
            notifyIcon1.ShowBalloonTip(2000);
            notifyIcon1.Visible = false;
        }

        #region TaskBar
        /// <summary>
        /// Builds the tray context menu. Each image comes from an embedded resource, and when
        /// GetManifestResourceStream returns null the item is shown without one. startItem and
        /// stopItem are kept in fields so the BootLoader handlers can enable and disable them.
        /// </summary>
        private void SetTaskBar()
        {
            // logo
            string szSymbolFile = Path.Combine(OzFileManager.ExeDir, Labeling.SymbolLogo);
            if (File.Exists(szSymbolFile))
            {
                notifyIcon1.Icon = new System.Drawing.Icon(szSymbolFile);
            }

            // Create the tray menu.
            ContextMenuStrip trayMenu = new ContextMenuStrip();

            // label
            ToolStripLabel menuTitle = new ToolStripLabel(Labeling.ProductName);
            trayMenu.Items.Add(menuTitle);

            // get images from resource.
            Assembly assemblyResource = System.Reflection.Assembly.GetExecutingAssembly();

            // settings
            ToolStripMenuItem openitem = new ToolStripMenuItem();
            openitem.Text = "Open";
            openitem.Click += OpenItem_Click;
            trayMenu.Items.Add(openitem);
            // ToolStrip turns the text "-" into a separator.
            trayMenu.Items.Add("-");

            // start
            Stream resourceStreamStart = assemblyResource.GetManifestResourceStream("OzFramework2.Resources.Icons.start_icon2.png");
            startItem = new ToolStripMenuItem();
            startItem.Text = "Start service";
            startItem.Click += StartItem_Click;
            if (resourceStreamStart != null)
            {
                startItem.Image = Image.FromStream(resourceStreamStart);
            }
            trayMenu.Items.Add(startItem);

            // stop
            Stream resourceStreamStop = assemblyResource.GetManifestResourceStream("OzFramework2.Resources.Icons.stop_icon2.png");
            stopItem = new ToolStripMenuItem();
            stopItem.Text = "Stop service";
            stopItem.Click += StopItem_Click;
            if (resourceStreamStop != null) 
            {
                stopItem.Image = Image.FromStream(resourceStreamStop);
            }
            trayMenu.Items.Add(stopItem);

            // restart
            Stream resourceStreamRestart = assemblyResource.GetManifestResourceStream("OzFramework2.Resources.Icons.restart_icon2.png");
            ToolStripMenuItem restartItem = new ToolStripMenuItem();
            restartItem.Text = "Restart service";
            restartItem.Click += RestartItem_Click;
            if (resourceStreamRestart != null) 
            {
                restartItem.Image = Image.FromStream(resourceStreamRestart);
            }
            trayMenu.Items.Add(restartItem);
            trayMenu.Items.Add("-");

            // help
            Stream resourceStreamHelp = assemblyResource.GetManifestResourceStream("OzFramework2.Resources.Icons.help_icon2.png");
            ToolStripMenuItem helpItem = new ToolStripMenuItem();
            helpItem.Text = "Help";
            helpItem.Click += HelpItem_Click;
            if (resourceStreamHelp != null) 
            {
                helpItem.Image = Image.FromStream(resourceStreamHelp);
            }
            trayMenu.Items.Add(helpItem);
            
            // about
            ToolStripMenuItem aboutItem = new ToolStripMenuItem();
            aboutItem.Text = "About";
            aboutItem.Click += AboutItem_Click;
            trayMenu.Items.Add(aboutItem);
            trayMenu.Items.Add("-");

            // exit
            Stream resourceStreamExit = assemblyResource.GetManifestResourceStream("OzFramework2.Resources.Icons.exit.png");
            ToolStripMenuItem exitItem = new ToolStripMenuItem();
            exitItem.Text = "Exit";
            exitItem.Click += ExitItem_Click;
            if (resourceStreamExit != null) 
            {
                exitItem.Image = Image.FromStream(resourceStreamExit);
            }
            trayMenu.Items.Add(exitItem);
            
            // Add menu to tray icon and show it.
            notifyIcon1.ContextMenuStrip = trayMenu;
            // Every place that shows a balloon sets its own text first, so this value is never
            // shown.
            notifyIcon1.BalloonTipText = "text";
            notifyIcon1.BalloonTipTitle = Labeling.ProductName;
        }
        #endregion

        #region Task Bar event handlers
        private void AboutItem_Click(object sender, EventArgs e)
        {
        }

        private void HelpItem_Click(object sender, EventArgs e)
        {
        }

        private void RestartItem_Click(object sender, EventArgs e)
        {
            // StartService runs as soon as StopService returns, without waiting for
            // OnStopCompleted.
            StopService();
            StartService();
        }

        private void StopItem_Click(object sender, EventArgs e)
        {
            StopService();
        }

        private void StartItem_Click(object sender, EventArgs e)
        {
            StartService();
        }

        private void OpenItem_Click(object sender, EventArgs e)
        {
            CallOnHomeButtonClicked(e);
        }

        #endregion

        void ExitItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        void bStart_Click(object sender, EventArgs e)
        {
            StartService();
        }

        /// <summary>
        /// The Start controls are disabled before the call, so a second click cannot start the
        /// service twice. Stop is enabled later, only when OnStartCompleted arrives. noConsole is
        /// true in every run mode except Application.
        /// </summary>
        void StartService()
        {
            bStart.Enabled = false;
            startItem.Enabled = false;
            
            bool noConsole = !( ProgramInit.Mode == ProgramInit.RunMode.Application );
            BootLoader.StartExecution(noConsole);
        }

        void BootLoaderExecutionHalted(object sender, EventArgs e)
        {
            // BeginInvoke posts Close to the UI thread that owns the form.
            InvokeThread(Close);        // avoid error about returning to unowned thread
        }
        void BootLoaderStopCompleted(object sender, EventArgs e)
        {
            InvokeThread(() => 
            {
                bStart.Enabled = true;
                startItem.Enabled = true;
                notifyIcon1.BalloonTipText = "Service is stopped...";
                notifyIcon1.BalloonTipTitle = Labeling.ProductName;
                notifyIcon1.ShowBalloonTip(2000);
            });
        }

        /// <summary>
        /// While a start or stop is in progress, all four start and stop controls are disabled. The
        /// completion handlers then re-enable only the action that makes sense next.
        /// </summary>
        void BootLoaderStopRequested(object sender, EventArgs e)
        {
            InvokeThread(() =>
            {
                bStop.Enabled = false;
                bStart.Enabled = false;
                stopItem.Enabled = false;
                startItem.Enabled = false;
            });
        }

        void BootLoaderStartCompleted(object sender, EventArgs e)
        {
            InvokeThread(() =>
            {
                bStop.Enabled = true;
                stopItem.Enabled = true;
                notifyIcon1.BalloonTipText = "Service is operational...";
                notifyIcon1.BalloonTipTitle = Labeling.ProductName;
                notifyIcon1.ShowBalloonTip(2000);
            });
        }

        void BootLoaderStartRequested(object sender, EventArgs e)
        {
            InvokeThread(() =>
            {
                bStop.Enabled = false;
                bStart.Enabled = false;
                stopItem.Enabled = false;
                startItem.Enabled = false;
            });
        }

        void bStop_Click(object sender, EventArgs e)
        {
            StopService();
        }

        /// <summary>
        /// Only bStop is disabled here. The other controls change through the BootLoader's
        /// requested and completed events.
        /// </summary>
        void StopService()
        {
            bStop.Enabled = false;
            BootLoader.Stop();
        }

        void StartApplication_FormClosing(object sender, FormClosingEventArgs e)
        {
            // bStop.Enabled serves as the "service is running" indicator. The close itself is not
            // cancelled.
            if (bStop.Enabled)
            {
                // if the service is running then stop the service regardless
                // as only in this manner we would have a proper 'record' in the Windows Event Log
                exitToolStripMenuItem_Click(sender, null);
            }
        }
        
        /// <summary>
        /// This can run on the logger's thread, which is why every buffer access is locked. Once
        /// the buffer grows past 60,000 characters, the front is cut so that the newest 10,000
        /// remain. For example, at 60,050 characters, 50,050 are removed. One pass of the loop
        /// always brings the length down to 10,000.
        /// </summary>
        public void LoggerLog(object sender, OzLoggerEventArgs e)
        {
            lock (logMessageBuilder)
            {
                logMessageBuilder.AppendLine(e.LogMessage.ToString());
                while (logMessageBuilder.Length > 60 * 1000)
                {
                    logMessageBuilder.Remove(0, logMessageBuilder.Length - 10 * 1000);
                }
                logFlagSet = true;
            }
        }

        /// <summary>
        /// This is a Windows Forms timer with the default 100 ms interval, so it ticks on the UI
        /// thread. InvokeThread still queues the redraw instead of running it inline.
        /// </summary>
        void timer1_Tick(object sender, EventArgs e)
        {
            if ( logFlagSet )
            {
                logFlagSet = false;
                // make sure this is executed in the right thread
                InvokeThread(() =>
                    { 
                        DisplayLogEntry(e);
                    });
            }
        }

        /// <summary>
        /// The whole buffer is copied into the text box, and the caret moves to the end so the
        /// newest line scrolls into view. While "Update log" is unchecked, the flag has already
        /// been cleared, so the text appears only after the next message once the box is checked
        /// again. Any exception thrown here is swallowed.
        /// </summary>
        void DisplayLogEntry(EventArgs e)
        {
            try
            {
                if (cbUpdateLog.Checked)
                {
                    lock (logMessageBuilder)
                    {
                        logMsgText.Text = logMessageBuilder.ToString();
                    }
                    logMsgText.SelectionStart = logMsgText.TextLength;
                    logMsgText.ScrollToCaret();
                }
            }
            catch
            {
            }
        }

        private void StartApplication_Shown(object sender, EventArgs e)
        {
            // Load enables bStart, so the service starts on its own the first time the form is
            // shown.
            if ( bStart.Enabled )
            {
                bStart_Click(sender, e);
            }
        }

        /// <summary>
        /// This can be called from any thread, because the change is posted to the UI thread.
        /// </summary>
        public void ShowHomeButton(string buttonCaption)
        {
            InvokeThread(() =>
            {
                bHome.Visible = true;
                bHome.Text = buttonCaption;
            });
        }

        void bHome_Click(object sender, EventArgs e)
        {
            CallOnHomeButtonClicked(e);
        }

        void CallOnHomeButtonClicked(EventArgs e)
        {
            EventHandler<EventArgs> handler = OnHomeButtonClicked;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        void button1_Click(object sender, EventArgs e)
        {
            lock (logMessageBuilder)
            {
                // Both the buffer and the text box are emptied. Otherwise the next tick would show
                // the old text again.
                logMessageBuilder.Clear();
            }
            logMsgText.Clear();
        }

        void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // This stops execution through the BootLoader and does not close the form itself.
            BootLoader.StopExecution();
        }

        public void ShowMessage(string s)
        {
            InvokeThread(() =>
            {
                textBoxDisplay.AppendText(s);
            });
        }

        public void AddCommandMenuItem(string menuItemName)
        {
            // Each item gets a random Name, so items with the same caption can exist side by side.
            // Commands are dispatched by Text, so two items with the same caption send the same
            // command. This method changes the menu directly, without InvokeThread.
            ToolStripMenuItem cmdItem = new ToolStripMenuItem { Text = menuItemName, Name = OzCommonStrings.RandomString() };
            cmdItem.Click += cmdItem_Click;
            commandsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { cmdItem });
        }

        void cmdItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem cmdItem = (ToolStripMenuItem)sender;
            OnCommandReceived(cmdItem.Text);
        }

        void OnCommandReceived(string command)
        {
            EventHandler<OzEventArgs<string>> handler = CommandReceived;
            if (handler != null)
            {
                handler(this, new OzEventArgs<string>(command));
            }
        }

        void InvokeThread(Action action)
        {
            try
            {
                // BeginInvoke runs the action later on the UI thread and returns immediately. Only
                // a failure to post it, such as when the window handle does not exist, is caught
                // and logged here. Exceptions thrown inside the action are not caught.
                BeginInvoke(action);
            }
            catch (Exception ex)
            {
                OzLogger.Log(OzBase.LogSource, LogLevel.ERROR, "Error while trying to work with form: " + ex.Message + " " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Disposes resources used by the form.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // timer1 and notifyIcon1 were created in this container, so disposing it disposes them
            // as well.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Forms Designer generated code
        /// <summary>
        /// The timer is created enabled, so log polling starts before Load, and "Update log" starts
        /// checked.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StartApplication));
            panel2 = new Panel();
            tabControl1 = new TabControl();
            tabPageLogs = new TabPage();
            logMsgText = new TextBox();
            tabPageMessages = new TabPage();
            textBoxDisplay = new TextBox();
            panel1 = new Panel();
            cbUpdateLog = new CheckBox();
            bHome = new Button();
            panel3 = new Panel();
            button1 = new Button();
            bStop = new Button();
            bStart = new Button();
            menuStrip1 = new MenuStrip();
            fileToolStripMenuItem = new ToolStripMenuItem();
            exitToolStripMenuItem = new ToolStripMenuItem();
            commandsToolStripMenuItem = new ToolStripMenuItem();
            timer1 = new Timer(components);
            notifyIcon1 = new NotifyIcon(components);
            panel2.SuspendLayout();
            tabControl1.SuspendLayout();
            tabPageLogs.SuspendLayout();
            tabPageMessages.SuspendLayout();
            panel1.SuspendLayout();
            panel3.SuspendLayout();
            menuStrip1.SuspendLayout();
            SuspendLayout();
            // 
            // panel2
            // 
            panel2.Controls.Add(tabControl1);
            panel2.Controls.Add(panel1);
            panel2.Controls.Add(menuStrip1);
            panel2.Dock = DockStyle.Fill;
            panel2.Location = new Point(0, 0);
            panel2.Name = "panel2";
            panel2.Size = new Size(780, 328);
            panel2.TabIndex = 1;
            // 
            // tabControl1
            // 
            tabControl1.Alignment = TabAlignment.Bottom;
            tabControl1.Controls.Add(tabPageLogs);
            tabControl1.Controls.Add(tabPageMessages);
            tabControl1.Dock = DockStyle.Fill;
            tabControl1.Location = new Point(0, 70);
            tabControl1.Multiline = true;
            tabControl1.Name = "tabControl1";
            tabControl1.SelectedIndex = 0;
            tabControl1.Size = new Size(780, 258);
            tabControl1.TabIndex = 8;
            // 
            // tabPageLogs
            // 
            tabPageLogs.Controls.Add(logMsgText);
            tabPageLogs.Location = new Point(4, 4);
            tabPageLogs.Name = "tabPageLogs";
            tabPageLogs.Padding = new Padding(3);
            tabPageLogs.Size = new Size(772, 232);
            tabPageLogs.TabIndex = 0;
            tabPageLogs.Text = "Logs";
            tabPageLogs.UseVisualStyleBackColor = true;
            // 
            // logMsgText
            // 
            logMsgText.Dock = DockStyle.Fill;
            logMsgText.Location = new Point(3, 3);
            logMsgText.Multiline = true;
            logMsgText.Name = "logMsgText";
            logMsgText.ScrollBars = ScrollBars.Both;
            logMsgText.Size = new Size(766, 226);
            logMsgText.TabIndex = 9;
            logMsgText.WordWrap = false;
            // 
            // tabPageMessages
            // 
            tabPageMessages.Controls.Add(textBoxDisplay);
            tabPageMessages.Location = new Point(4, 4);
            tabPageMessages.Name = "tabPageMessages";
            tabPageMessages.Padding = new Padding(3);
            tabPageMessages.Size = new Size(772, 232);
            tabPageMessages.TabIndex = 1;
            tabPageMessages.Text = "Messages";
            tabPageMessages.UseVisualStyleBackColor = true;
            // 
            // textBoxDisplay
            // 
            textBoxDisplay.Dock = DockStyle.Fill;
            textBoxDisplay.Location = new Point(3, 3);
            textBoxDisplay.Multiline = true;
            textBoxDisplay.Name = "textBoxDisplay";
            textBoxDisplay.Size = new Size(766, 226);
            textBoxDisplay.TabIndex = 3;
            // 
            // panel1
            // 
            panel1.BackColor = SystemColors.ControlDark;
            panel1.Controls.Add(cbUpdateLog);
            panel1.Controls.Add(bHome);
            panel1.Controls.Add(panel3);
            panel1.Controls.Add(bStop);
            panel1.Controls.Add(bStart);
            panel1.Dock = DockStyle.Top;
            panel1.Location = new Point(0, 24);
            panel1.Name = "panel1";
            panel1.Size = new Size(780, 46);
            panel1.TabIndex = 7;
            // 
            // cbUpdateLog
            // 
            cbUpdateLog.AutoSize = true;
            cbUpdateLog.Checked = true;
            cbUpdateLog.CheckState = CheckState.Checked;
            cbUpdateLog.Location = new Point(402, 15);
            cbUpdateLog.Name = "cbUpdateLog";
            cbUpdateLog.Size = new Size(78, 17);
            cbUpdateLog.TabIndex = 5;
            cbUpdateLog.Text = "Update log";
            cbUpdateLog.UseVisualStyleBackColor = true;
            // 
            // bHome
            // 
            bHome.Location = new Point(210, 10);
            bHome.Name = "bHome";
            bHome.Size = new Size(169, 24);
            bHome.TabIndex = 4;
            bHome.Text = "Open browser";
            bHome.UseVisualStyleBackColor = true;
            bHome.Click += bHome_Click;
            // 
            // panel3
            // 
            panel3.Controls.Add(button1);
            panel3.Dock = DockStyle.Right;
            panel3.Location = new Point(670, 0);
            panel3.Name = "panel3";
            panel3.Size = new Size(110, 46);
            panel3.TabIndex = 3;
            // 
            // button1
            // 
            button1.Location = new Point(16, 10);
            button1.Name = "button1";
            button1.Size = new Size(82, 24);
            button1.TabIndex = 3;
            button1.Text = "Clear log";
            button1.UseVisualStyleBackColor = true;
            button1.Click += button1_Click;
            // 
            // bStop
            // 
            bStop.Location = new Point(97, 10);
            bStop.Name = "bStop";
            bStop.Size = new Size(82, 24);
            bStop.TabIndex = 1;
            bStop.Text = "Stop";
            bStop.UseVisualStyleBackColor = true;
            bStop.Click += bStop_Click;
            // 
            // bStart
            // 
            bStart.Location = new Point(9, 10);
            bStart.Name = "bStart";
            bStart.Size = new Size(82, 24);
            bStart.TabIndex = 0;
            bStart.Text = "Start";
            bStart.UseVisualStyleBackColor = true;
            bStart.Click += bStart_Click;
            // 
            // menuStrip1
            // 
            menuStrip1.Items.AddRange(new ToolStripItem[] { fileToolStripMenuItem, commandsToolStripMenuItem });
            menuStrip1.Location = new Point(0, 0);
            menuStrip1.Name = "menuStrip1";
            menuStrip1.Size = new Size(780, 24);
            menuStrip1.TabIndex = 6;
            menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            fileToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { exitToolStripMenuItem });
            fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            fileToolStripMenuItem.Size = new Size(37, 20);
            fileToolStripMenuItem.Text = "File";
            // 
            // exitToolStripMenuItem
            // 
            exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            exitToolStripMenuItem.Size = new Size(92, 22);
            exitToolStripMenuItem.Text = "Exit";
            exitToolStripMenuItem.Click += exitToolStripMenuItem_Click;
            // 
            // commandsToolStripMenuItem
            // 
            commandsToolStripMenuItem.Name = "commandsToolStripMenuItem";
            commandsToolStripMenuItem.Size = new Size(81, 20);
            commandsToolStripMenuItem.Text = "Commands";
            // 
            // timer1
            // 
            timer1.Enabled = true;
            timer1.Tick += timer1_Tick;
            // 
            // notifyIcon1
            // 
            notifyIcon1.BalloonTipIcon = ToolTipIcon.Info;
            notifyIcon1.Text = Labeling.ProductName;
            notifyIcon1.Visible = true;
            // 
            // StartApplication
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(780, 328);
            Controls.Add(panel2);
            Name = "StartApplication";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "StartApplication";
            FormClosing += StartApplication_FormClosing;
            Load += StartApplication_Load;
            Shown += StartApplication_Shown;
            panel2.ResumeLayout(false);
            panel2.PerformLayout();
            tabControl1.ResumeLayout(false);
            tabPageLogs.ResumeLayout(false);
            tabPageLogs.PerformLayout();
            tabPageMessages.ResumeLayout(false);
            tabPageMessages.PerformLayout();
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            panel3.ResumeLayout(false);
            menuStrip1.ResumeLayout(false);
            menuStrip1.PerformLayout();
            ResumeLayout(false);
        }
        #endregion
    }
}
