/*
 * Gives callers one static hook for log messages: WriteLogEntry passes each message and its level,
 * cast to int, to whatever handler is in errorReporting.
 */
using System;

namespace Tallatix.Garmevo.DotNetControls
{
    /// <summary>
    /// log the entries that are to be loggen in the Logger
    /// </summary>
    public sealed class Logger
    {
        /// <summary>
        /// Delegate that should be called by clients wishing to log an error.
        /// </summary>
        /// <param name="str"></param>
        /// <param name="iDataInfo"></param>
        public delegate void LoggError(string str, int iDataInfo);

        /// <summary>
        /// Static, so one handler serves the whole process, and assigning it replaces any earlier
        /// one.
        /// </summary>
        public static LoggError errorReporting;

        private Logger()
        {
        }

        /// <summary>
        /// Invokes the LoggError delegate with a given error message. 
        /// </summary>
        /// <param name="loggingMessage">Error message to be logged</param>
        public static void WriteLogEntry(string loggingMessage, LoggingLevel logType)
        {
            // verify the delegate is not empty
            // and invoke the delegte
            if (errorReporting != null)
            {
                // With no handler set, the message is dropped without any error.
                errorReporting(loggingMessage, (int)logType);
            }
        }
    }
}
