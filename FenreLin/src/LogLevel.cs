namespace FenreLin
{
    /// <summary>
    /// The mixed-case names are aliases of the upper-case ones, so LogLevelToString and Parse
    /// know every level.
    /// </summary>
    public enum LogLevel
    {
        TRACE,
        DEBUG,
        INFO,
        WARNING,
        ERROR,
        Communication = TRACE,
        Debug = DEBUG,
        Informative = INFO,
        Warning = WARNING,
        Log_WARNING = WARNING,
        Error = ERROR
    }
}
