/*
 * Tracks serial ports being added and removed, and raises OnSerialPortRegistered or
 * OnSerialPortUnregistered. Off Mono, the constructor sets up two WMI watchers for Win32_PnPEntity
 * creation and deletion. Each of their events re-reads the COM list and compares it with
 * oldPortNames to find the port's name. On Mono, a task built in the constructor hands
 * CallbackHandler to SerialInterop and then keeps calling SerialInterop.OwnLoop, so events carry
 * no real port name. Nothing is watched until Start is called, and Stop ends watching on either
 * path.
 */
using System;
using System.Management;
using FenreLin.Logger;
using System.Threading;
using System.Collections.Generic;
using System.IO.Ports;

namespace FenreLin.Net
{
    /// <summary>
    /// Keep track of available serial ports via WMI, remember it
    /// </summary>
    public class OzSerialPortPresence
    {
        /// <summary>
        /// COM names from the last GetPortNames call; each WMI handler compares against it and then
        /// replaces it. It is set only off Mono.
        /// </summary>
        List<string> oldPortNames;
   
        // WMI event watchers to check for changes in available ports
        ManagementEventWatcher _attachWatcher;
        ManagementEventWatcher _removeWatcher;

        /// <summary>
        /// Raised when USB serial port has been added
        /// </summary>
        public event EventHandler<OzSerialPortPresenceEventArgs> OnSerialPortRegistered;

        /// <summary>
        /// Raised when USB serial port has been removed
        /// </summary>
        public event EventHandler<OzSerialPortPresenceEventArgs> OnSerialPortUnregistered;

        /// <summary>
        /// OnMono picks the watch path once, in the constructor; Stop sets IsStopped, which makes
        /// CallbackHandler drop any later callbacks.
        /// </summary>
        bool OnMono, IsStopped;

        private System.Threading.Tasks.Task LinuxTask;
        System.Threading.CancellationTokenSource cts;
        System.Threading.CancellationToken token ;

        #region \\ Constructors
        public OzSerialPortPresence()
        {
            OnMono = OzCommonWindows.IsRunningOnMono();
            
            
            // Each branch leaves the other branch's fields unset, so Start and Stop branch on
            // OnMono the same way and touch only their own fields.
            if(!OnMono) { 

            // initialize old port names
            oldPortNames = GetPortNames();

            // Define query for System.Management.ManagementEventWatcher
            WqlEventQuery queryAttach = new WqlEventQuery("SELECT * FROM __InstanceCreationEvent WITHIN 2 WHERE TargetInstance ISA 'Win32_PnPEntity'");
            // WITHIN 2 makes WMI poll every two seconds; any PnP device fires these events, not
            // only serial ports.
            WqlEventQuery queryRemove = new WqlEventQuery("SELECT * FROM __InstanceDeletionEvent WITHIN 2 WHERE TargetInstance ISA 'Win32_PnPEntity'");

            // Init event watchers
            _attachWatcher = new ManagementEventWatcher(queryAttach);
            _removeWatcher = new ManagementEventWatcher(queryRemove);

            // Set event handlers
            _attachWatcher.EventArrived += new EventArrivedEventHandler(_attachWatcher_EventArrived);
            _removeWatcher.EventArrived += new EventArrivedEventHandler(_removeWatcher_EventArrived);
            }else
            {
                this.cts = new System.Threading.CancellationTokenSource();
                this.token = cts.Token;
                // The task is created here but run only by Start. The token is checked between
                // OwnLoop calls, so a cancel takes effect once the current call returns.
                this.LinuxTask = new System.Threading.Tasks.Task(() =>{
						System.Threading.Thread.CurrentThread.IsBackground = false;
                        SerialInterop.Initialize(CallbackHandler);
                        while(!token.IsCancellationRequested){
							SerialInterop.OwnLoop(); 
						}
                }, token);                
            }
        }

        /// <summary>
        /// State 1 raises the registered event and any other value raises the unregistered one; the
        /// callback gives no port, so both carry the name "unknown".
        /// </summary>
        private void CallbackHandler(int state){
            if(this.IsStopped) return;
			if(state == 1) 
			{ this.CallOnSerialPortRegistered(new OzSerialPortPresenceEventArgs("unknown")); }
					else{ this.CallOnSerialPortUnregistered(new OzSerialPortPresenceEventArgs("unknown")); }
        }

        #endregion //\\ CONSTRUCTORS

        // WMI event watcher for port attached
        private void _attachWatcher_EventArrived(object sender, EventArrivedEventArgs e)
        {
            // Takes the first new name the old list lacks. Example: old {COM1}, new {COM1, COM4}
            // gives COM4. If no name differs, as when a non-serial device arrives, the event is
            // still raised with an empty name.
            List<string> newPortNames = GetPortNames();        
        
            string portName = string.Empty;
            foreach (string port in newPortNames)
            {
                if (!oldPortNames.Contains(port))
                {
                    portName = port;
                    break;
                }
            }

            oldPortNames = newPortNames;

            CallOnSerialPortRegistered(new OzSerialPortPresenceEventArgs(portName));
        }

        // WMI event watcher for port detached
        private void _removeWatcher_EventArrived(object sender, EventArrivedEventArgs e)
        {
            // Same as the attach case, reversed: it takes the first old name missing from the new
            // list, or an empty name if none is missing.
            List<string> newPortNames = GetPortNames();

            string portName = string.Empty;
            foreach (string port in oldPortNames)
            {
                if (!newPortNames.Contains(port))
                {
                    portName = port;
                    break;
                }
            }

            oldPortNames = newPortNames;


            CallOnSerialPortUnregistered(new OzSerialPortPresenceEventArgs(portName));
        }


        /// <summary>
        /// Start watching for the serial ports
        /// </summary>
        public void Start()
        {
            // Starting the Mono task a second time throws, because a Task can be started only
            // once.
            if(!OnMono) { _attachWatcher.Start(); _removeWatcher.Start(); return;}
            this.LinuxTask.Start();
        }


        /// <summary>
        /// Final stop
        /// </summary>
        public void Stop()
        {
            // IsStopped is set first so callbacks still coming from the Mono loop are ignored; it
            // has no effect on the WMI handlers.
            this.IsStopped = true;
			if(!OnMono){ _attachWatcher.Stop(); _removeWatcher.Stop(); return;}
            this.cts.Cancel();
        }



        /// <summary>
        /// Gets all of the port names
        /// </summary>
        /// <returns></returns>
        public static List<string> GetPortNames()
        {
            List<string> portNames = new List<string>();

                // Query for all serial ports gets an query where guid's list is "Common-class-serial-ports family"
                SelectQuery query = new SelectQuery(@"SELECT * FROM Win32_PnPEntity WHERE ClassGuid = '{4d36e978-e325-11ce-bfc1-08002be10318}'");
                ManagementObjectSearcher portsSearcher = new ManagementObjectSearcher(query);

                // Get all names, pick the port name out of the brackets
                    foreach (System.Management.ManagementBaseObject item in portsSearcher.Get())
                {
                    string desc = item["Name"].ToString();
                    // Example: "USB Serial Device (COM3)" splits on '(' into a last part "COM3)",
                    // which trims to "COM3" and is kept. A name with no '(' is tested whole and
                    // kept only if it contains "COM".
                    string[] nameParts = desc.Split('(');
                
                    string fullPortName = nameParts[nameParts.Length - 1];
                    string strippedPortName = fullPortName.TrimEnd(')');
                
                    if (strippedPortName.Contains("COM"))
                    {
                       portNames.Add(strippedPortName);
                    }
                }

            
            return portNames;
        }
    
        protected virtual void CallOnSerialPortRegistered(OzSerialPortPresenceEventArgs e)
        {
            // The copied delegate cannot be nulled by another thread between the check and the
            // call; subclasses may override this to intercept the event.
            EventHandler<OzSerialPortPresenceEventArgs> handler = this.OnSerialPortRegistered;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        
        protected virtual void CallOnSerialPortUnregistered(OzSerialPortPresenceEventArgs e)
        {
            EventHandler<OzSerialPortPresenceEventArgs> handler = this.OnSerialPortUnregistered;
            if(handler != null)
            {
                handler(this, e);
            }
        }
    }
}
