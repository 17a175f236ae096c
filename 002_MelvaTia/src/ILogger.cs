namespace MelvaTia
{
    /// <summary>
    /// The logging surface the library writes to; Logger (log4net) and ConsoleLoger implement it.
    /// </summary>
    public interface ILogger
    {
        void Debug(string message);
        void Info(string message);
        void Warning(string message);
        void Error(string message);
    }
}
