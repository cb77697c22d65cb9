using System.ServiceProcess;
using FenreLin;
using FenreLin.Logger;

namespace FenreLin
{
    internal class StartService : ServiceBase
    {
        private System.ComponentModel.IContainer components;

        public static OzLogSource logSourceStartService = OzBase.LogSource.RegisterSubSource("Bootloader/StartService");
        public StartService()
        {
            // The InitializeComponent() call is required for Windows Forms designer support.
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            ServiceName = "StartService";
        }

        #region ServiceBase
        protected override void OnStart(string[] args)
        {
            OzLogger.Log(logSourceStartService, LogLevel.INFO, "Service startup requested.");
            // Always started with noConsole true, since a service has no console.
            BootLoader.StartExecution(true);
        }

        protected override void OnStop()
        {
            OzLogger.Log(logSourceStartService, LogLevel.INFO, "Service shutdown requested.");
            // Asks the service control manager for 6,000 ms more before it treats the stop as
            // hung. Mono has no such request.
            if (!OzCommonWindows.IsRunningOnMono())
                RequestAdditionalTime(6*1000);
            BootLoader.StopExecution();
        }

        /// <summary>
        /// Dispose of objects that need it.
        /// </summary>
        /// <param name="disposing">Whether or not disposing is going on.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
