using System;
using Zentevik.GALNENIA.SpeechExec.Internal.Logging;

namespace Zentevik.GALNENIA.SpeechExec.Internal.ExceptionManagement
{
    public static class ExceptionManager
    {
        /// <summary>
        /// The exception's type, message and stack trace, with those of its inner exceptions.
        /// </summary>
        public static string ExceptionString(Exception exception)
        {
            return exception.ToString();
        }

        /// <summary>
        /// Writes the exception to the error log of last resort.
        /// </summary>
        public static void Publish(Exception exception)
        {
            Logger.LogError(ExceptionString(exception));
        }
    }
}
