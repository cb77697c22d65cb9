namespace ozDrvCybeRio.Properties
{
    internal sealed class Settings
    {
        private static readonly Settings defaultInstance = new Settings();

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// The proxy's starting address; Main sets the configured tSendUrl before each call.
        /// </summary>
        public string ozDrvCybeRio_EmxServiceReference_EmxService
        {
            get { return "http://0.0.0.0/soap/emx2ws.asmx"; }
        }
    }
}
