using System;
using System.ServiceProcess;
using System.Windows.Forms;

namespace FenreLin
{
    public static class ProgramInit
    {
        public enum RunMode
        {
            Application,
            Console,
            Service
        }

        public static RunMode Mode = RunMode.Application;
        public static bool LogToConsole = true;

        /// <summary>
        /// No arguments: the window. -console: the console. -service: the service, as
        /// mono-service starts it.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            if (Array.IndexOf(args, "-console") >= 0)
                Mode = RunMode.Console;
            else if (Array.IndexOf(args, "-service") >= 0)
                Mode = RunMode.Service;

            OzAppLogger.OpenLogFile();
            switch (Mode)
            {
                case RunMode.Console:
                    System.Console.CancelKeyPress += (sender, e) =>
                    {
                        e.Cancel = true;
                        BootLoader.StopExecution();
                    };
                    StartConsole.OpenConsole();
                    break;
                case RunMode.Service:
                    ServiceBase.Run(new StartService());
                    break;
                default:
                    Application.EnableVisualStyles();
                    Application.Run(new StartApplication());
                    break;
            }
            OzAppLogger.CloseLogFile();
        }
    }
}
