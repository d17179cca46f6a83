/*
 * Builds per-source loggers from logging.config in this assembly's folder, and falls back to
 * standard error for errors of last resort. GetLogger takes the first source element with a
 * matching name. It reads that element's level case-insensitively, its optional usage flag and its
 * file path relative to the same folder. Write drops messages below the configured level. Append
 * makes every instance's file writes take one static lock.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Zentevik.GALNENIA.SpeechExec.Internal.ExceptionManagement;

namespace Zentevik.GALNENIA.SpeechExec.Internal.Logging
{
    /// <summary>
    /// The logger of a trace source in logging.config, which lies beside this assembly. Each entry
    /// is one line appended to the source's file, with time, level and message.
    /// </summary>
    public class Logger : ILog
    {
        /// <summary>
        /// Levels are compared by their order here, so Off, placed last, is above every message
        /// level and turns all of them off.
        /// </summary>
        private enum Level { Debug, Info, Warn, Error, Fatal, Off }

        /// <summary>
        /// Static, so loggers of different sources, even ones sharing a file, take turns appending
        /// within this process.
        /// </summary>
        private static readonly object FileLock = new object();

        private readonly Level _level;
        private readonly bool _usage;
        private readonly string _file;

        private Logger(Level level, bool usage, string file)
        {
            _level = level;
            _usage = usage;
            _file = file;
        }

        /// <summary>
        /// Null where logging.config or the source of that name is missing; never throws.
        /// </summary>
        public static ILog GetLogger(string name)
        {
            try
            {
                var configFolder = Path.GetDirectoryName(typeof(Logger).Assembly.Location);
                var configPath = Path.Combine(configFolder, "logging.config");
                if (!File.Exists(configPath)) return null;

                // With duplicate source names, the first one in the file wins.
                var source = XDocument.Load(configPath).Root.Elements("source").FirstOrDefault(s => (string)s.Attribute("name") == name);
                if (source == null) return null;

                // A missing or unknown level, a missing file attribute or a usage value that is
                // not a boolean throws here, and the catch below returns null.
                return new Logger((Level)Enum.Parse(typeof(Level), (string)source.Attribute("level"), true),
                                  (bool?)source.Attribute("usage") ?? false,
                                  Path.Combine(configFolder, (string)source.Attribute("file")));
            }
            catch (Exception ex)
            {
                // Goes to standard error, because no logger exists at this point.
                LogError(ex);
                return null;
            }
        }

        /// <summary>
        /// The error log of last resort, for modules without a logger: standard error.
        /// </summary>
        public static void LogError(string message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogError(Exception exception)
        {
            LogError(ExceptionManager.ExceptionString(exception));
        }

        /// <summary>
        /// Example: level Info makes IsDebugEnabled false, and IsInfoEnabled, IsWarnEnabled and
        /// IsErrorEnabled true.
        /// </summary>
        public bool IsDebugEnabled => _level <= Level.Debug;

        public bool IsInfoEnabled => _level <= Level.Info;

        public bool IsWarnEnabled => _level <= Level.Warn;

        public bool IsErrorEnabled => _level <= Level.Error;

        public bool IsUsageLogEnabled => _usage;

        public void Debug(string message) => Write(Level.Debug, message);

        public void Info(string message) => Write(Level.Info, message);

        public void Warn(string message) => Write(Level.Warn, message);

        public void Error(string message) => Write(Level.Error, message);

        public void Fatal(string message) => Write(Level.Fatal, message);

        public void UsageLog(string message)
        {
            // Usage entries ignore the level and are labelled Usage. They are written only when
            // the source's usage flag is set.
            if (_usage) Append("Usage", message);
        }

        private void Write(Level level, string message)
        {
            // Uses the same comparison as the enabled flags, so a message is written exactly when
            // its flag would be true. Fatal passes every level except Off.
            if (level >= _level) Append(level.ToString(), message);
        }

        private void Append(string level, string message)
        {
            lock (FileLock)
            {
                // Each entry holds local time to the millisecond, the level name and the message,
                // ended by the platform newline. AppendAllText creates the file if it is missing.
                File.AppendAllText(_file, string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1} {2}{3}", DateTime.Now, level, message, Environment.NewLine));
            }
        }
    }
}
