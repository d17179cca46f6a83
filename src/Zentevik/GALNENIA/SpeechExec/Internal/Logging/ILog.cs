/*
 * A per-source logging contract: callers can check an enabled flag, then write at debug, info,
 * warn, error or fatal level, or to a separate usage log.
 */
namespace Zentevik.GALNENIA.SpeechExec.Internal.Logging
{
    /// <summary>
    /// The logger of one trace source.
    /// </summary>
    public interface ILog
    {
        bool IsDebugEnabled { get; }

        bool IsInfoEnabled { get; }

        bool IsWarnEnabled { get; }

        bool IsErrorEnabled { get; }

        bool IsUsageLogEnabled { get; }

        void Debug(string message);

        void Info(string message);

        void Warn(string message);

        void Error(string message);

        void Fatal(string message);

        void UsageLog(string message);
    }
}
