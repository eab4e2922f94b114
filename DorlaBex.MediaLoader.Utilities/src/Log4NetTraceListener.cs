using System.Diagnostics;

namespace DorlaBex.MediaLoader.Utilities
{
    /// <summary>
    /// Log4Net trace listener
    /// </summary>
    public class Log4NetTraceListener : TraceListener
    {
        //Logger
        private static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(Log4NetTraceListener));

        /// <summary>
        /// Writes the specified message.
        /// </summary>
        /// <param name="message">The message.</param>
        public override void Write(string message)
        {
            if (logger != null)
            {
                // Each Write call becomes its own debug entry, so text assembled from several
                // Write calls is split across separate log entries.
                logger.Debug(message);
            }
        }

        /// <summary>
        /// Writes the specified message.
        /// </summary>
        /// <param name="message">The message.</param>
        public override void WriteLine(string message)
        {
            if (logger != null)
            {
                // WriteLine adds no line break and logs exactly like Write, one debug entry per
                // call.
                logger.Debug(message);
            }
        }
    }
}
