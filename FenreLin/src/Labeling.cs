namespace FenreLin
{
    public static class Labeling
    {
        public static string ProductTitle = "FenreLin";
        public static string ProductName = "FenreLin";
        /// <summary>
        /// Icon file in ExeDir; without it the default icons are kept.
        /// </summary>
        public static string SymbolLogo = "FenreLin.ico";
    }
}
