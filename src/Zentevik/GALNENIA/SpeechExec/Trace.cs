using JetBrains.Annotations;
using Zentevik.GALNENIA.SpeechExec.Internal;
using Zentevik.GALNENIA.SpeechExec.Internal.ExceptionManagement;
using Zentevik.GALNENIA.SpeechExec.Internal.Logging;
using Zentevik.GALNENIA.SpeechExec.Internal.SELogging;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime.CompilerServices;


namespace Zentevik.GALNENIA.SpeechExec
{
    // <summary>
    /// This class is the internal to SpeechExec logging. Every class (and every application)
    /// should have its own internal help class(es), which calls the functions of this class.
    /// This way, all trace sources are guaranteed to exist in logging.config.
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal class Trace
    {
        /// <summary>
        /// Null if Logger.GetLogger yields nothing; every entry point checks for null before use.
        /// </summary>
        private static ILog ModuleLogger;
        private static string m_sStartupInfo;

        #region static constructor

        static Trace()
        {
            ModuleLogger = null;
            m_sStartupInfo = "";

            // The logger is named after the assembly that holds this class, so its trace source
            // must exist in the logging configuration.
            ModuleLogger = Logger.GetLogger(typeof(Trace).Assembly.GetName().Name);

            // Gathering startup details must never stop type initialization; any failure leaves
            // the startup info empty.
            try
            {
                // GetEntryAssembly can return null when called from unmanaged hosts, so the
                // executing assembly is used as a fallback.
                Assembly entryAssembly = Assembly.GetEntryAssembly();
                if (entryAssembly == null)
                {
                    entryAssembly = Assembly.GetExecutingAssembly();
                }

                if (entryAssembly != null)
                {
                    AssemblyName entryAssemblyName = entryAssembly.GetName();
                    // A block written once per process at the head of the log, holding entry
                    // assembly, version, OS, machine, user and DPI scaling.
                    m_sStartupInfo = Environment.NewLine + "*-*-*-*-*-*-*-*-*-*-*-*-*-*-*-*-*-*-*-*-*-" +
                                     Environment.NewLine + "Entry assembly: " + entryAssemblyName.Name +
                                     Environment.NewLine + "File version  : " + entryAssemblyName.Version +
                                     string.Format("{0}OS            : {1}, {2}", Environment.NewLine, Environment.OSVersion, OSFriendlyNameHelper.FriendlyName) +
                                     GetSensitiveInformation() + 
                                      string.Format("{0}DPI scaling   : {1}%", Environment.NewLine, (int)(DpiHelper.GetScaleFactor(false) * 100)) + 
                                     Environment.NewLine + "*-*-*-*-*-*-*-*-*-*-*-*-*-*-*-*-*-*-*-*-*-" + "\n";
                }
            }
            catch { }
        }//end static constructor

        /// <summary>
        /// Adds the machine name and the domain-qualified user name to the log header.
        /// </summary>
        private static string GetSensitiveInformation()
        {
            return Environment.NewLine + "Workstation   : " + Environment.MachineName +
                                     Environment.NewLine + "User name     : " + Environment.UserDomainName + "\\" + Environment.UserName;
        }
        #endregion

        #region logging

        /// <summary>
        /// Adds a message info logging to the central logger for SpeechExec (note: only if logging
        /// is set to logInfo)
        /// logs: [ASSEMBLYINFO]
        ///       [message]
        /// </summary>
        internal static void Log(string message)
        {
            if ((ModuleLogger != null) && ModuleLogger.IsInfoEnabled)
            {
                innerLogStartupInfo();
                innerLogInfo(message);
            }
        }

        /// <summary>
        /// Adds the message info logging together with current function const name to the central logger for SpeechExec (note: only if logging
        /// is set to logInfo).
        /// logs: [ASSEMBLYINFO]
        ///       [functionName] - message
        /// </summary>
        internal static void LogC([NotNull] string message, [CallerMemberName] string functionName = "")
        {
            if ((ModuleLogger != null) && ModuleLogger.IsInfoEnabled)
            {
                innerLogStartupInfo();
                innerLogInfo(functionName + " - " + message);
            }
        }

        /// <summary>
        /// Adds the "BEGIN" message info logging together with current function const name to the central logger for SpeechExec (note: only if logging
        /// is set to logInfo).
        /// </summary>
        internal static void LogCBegin([CallerMemberName] string functionName = "")
        {
            if ((ModuleLogger != null) && ModuleLogger.IsInfoEnabled)
            {
                innerLogStartupInfo();
                innerLogInfo(functionName + " - BEGIN");
            }
        }

        /// <summary>
        /// Adds the "END" message info logging together with current function const name to the central logger for SpeechExec (note: only if logging
        /// is set to logInfo).
        /// </summary>
        internal static void LogCEnd([CallerMemberName] string functionName = "")
        {
            if ((ModuleLogger != null) && ModuleLogger.IsInfoEnabled)
            {
                innerLogStartupInfo();
                innerLogInfo(functionName + " - END");
            }
        }

        /// <summary>
        /// Adds the message info logging together with current function name to the central logger for SpeechExec (note: only if logging
        /// is set to logInfo), and returns input parameter <see cref="message"/>
        /// logs: [ASSEMBLYINFO]
        ///       [functionName] - message
        /// </summary>
        internal static T LogCWithReturnValuePrefix<T>(T message, [CallerMemberName] string functionName = "")
        {
            if ((ModuleLogger != null) && ModuleLogger.IsInfoEnabled)
            {
                innerLogStartupInfo();
                innerLogInfo(string.Format("{0} return value: {1}", functionName, message));
            }

            return message;
        }

        /// <summary>
        /// Adds the debug logging together with current function name to the central logger for SpeechExec (note: only if logging
        /// is set to logDebug).
        /// logs: [ASSEMBLYINFO]
        ///       [functionName] return value: message
        /// </summary>
        internal static void LogDebugCWithReturnValuePrefix<T>(T message, [CallerMemberName] string functionName = "")
        {
            if ((ModuleLogger != null) && ModuleLogger.IsDebugEnabled)
            {
                innerLogStartupInfo();
                innerLogDebug(string.Format("{0} return value: {1}", functionName, message));
            }
        }

        /// <summary>
        /// Writes the startup block once before the first entry; the flag is shared through
        /// StartupTimeLogFlag, not this class.
        /// </summary>
        private static void innerLogStartupInfo()
        {
            if (StartupTimeLogFlag.AssemblyInfoHasBeenLogged) return;
            // because it could run since it is a multiproces app
            StartupTimeLogFlag.AssemblyInfoHasBeenLogged = true;
            if (ModuleLogger != null)
            {
                // Logged at Fatal level so the header appears whatever the configured threshold.
                ModuleLogger.Fatal(m_sStartupInfo);
            }
        }

        private static void innerLogInfo(string message)
        {
            if (ModuleLogger != null)
            {
                ModuleLogger.Info(message);
            }
        }

        private static void innerLogDebug(string message)
        {
            if (ModuleLogger != null)
            {
                ModuleLogger.Debug(message);
            }
        }

        internal static void LogUsage(string message)
        {
            if ((ModuleLogger != null) && ModuleLogger.IsUsageLogEnabled)
            {
                innerLogStartupInfo();
                ModuleLogger.UsageLog(message);
            }
        }

        internal static bool IsLogEnabled()
        {
            if ((ModuleLogger == null) || !ModuleLogger.IsInfoEnabled) return false;
            return true;
        }

        /// <summary>
        /// Adds a warning to the central logger for SpeechExec
        /// </summary>
        internal static void LogWarning(string message)
        {
            if ((ModuleLogger != null) && ModuleLogger.IsWarnEnabled)
                ModuleLogger.Warn(message);
        }

        /// <summary>
        /// Adds an error to the central logger for SpeechExec
        /// </summary>
        internal static void LogErrorC(Exception exception, [CallerMemberName] string functionName = "")
        {
            // A null exception is logged with a placeholder message instead of failing.
            LogErrorC(exception?.Message ?? "<no error message provided>", exception, functionName);
        }

        /// <summary>
        /// Adds an error to the central logger for SpeechExec
        /// </summary>
        internal static void LogErrorC([NotNull] string message, Exception exception = null, [CallerMemberName] string functionName = "")
        {
            if ((ModuleLogger != null) && ModuleLogger.IsErrorEnabled)
            {
                innerLogStartupInfo();
                ModuleLogger.Error(functionName + " - " + message);
                if (exception != null)
                {
                    ModuleLogger.Error(ExceptionManager.ExceptionString(exception));
                }
            }
            else
            {
                Logger.LogError(message);
            }
        }

        /// <summary>
        /// Logs string message and exception to the log as an error.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="exception"></param>
        internal static void LogError(string message, Exception exception = null)
        {
            if ((ModuleLogger != null) && ModuleLogger.IsErrorEnabled)
            {
                innerLogStartupInfo();
                ModuleLogger.Error(message);
                if (exception != null)
                {
                    ModuleLogger.Error(ExceptionManager.ExceptionString(exception));
                }
            }
            else
            {
                Logger.LogError(message);
            }
        }

        internal static bool IsLogErrorEnabled()
        {
            if (ModuleLogger == null || !ModuleLogger.IsErrorEnabled) return false;
            return true;
        }

        internal static void LogError(Exception ex)
        {
            if ((ModuleLogger != null) && ModuleLogger.IsErrorEnabled)
            {
                innerLogStartupInfo();
                ModuleLogger.Error(ExceptionManager.ExceptionString(ex));
            }
            else
            {
                Logger.LogError(ex);
            }
        }

        /// <summary>
        /// Formatting errors from a bad format string or arguments are printed to the console and
        /// an empty argument list is logged instead.
        /// </summary>
        internal static void LogEnter(string ClassName, string functionName, [NotNull] string argumentFormat, params object[] args)
        {
            if ((ModuleLogger != null) && ModuleLogger.IsDebugEnabled)
            {
                innerLogStartupInfo();
                string formattedArguments = "";
                try
                {
                    formattedArguments = string.Format(argumentFormat ?? "", args);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.ToString());
                }
                try
                {
                    // ReSharper disable once StringLiteralTypo
                    ModuleLogger.Debug(ClassName + "." + functionName + "(" + formattedArguments + ")");
                }
                catch
                {
                    // ReSharper disable once RedundantJumpStatement
                    return;
                }
            }
        }

        internal static void LogEnterC([NotNull] string loggedParameterInfo = "",
                                        [NotNull] string ClassName = "",
                                        [CallerMemberName] string functionName = "")
        {
            if ((ModuleLogger != null) && ModuleLogger.IsDebugEnabled)
            {
                innerLogStartupInfo();
                try
                {
                    ModuleLogger.Debug(ClassName + "." + functionName + "(" + loggedParameterInfo + ")");
                }
                catch
                {
                    // ReSharper disable once RedundantJumpStatement
                    return;
                }
            }
        }

        /// <summary>
        /// No argument formatting is done, so this overload cannot fail on the format.
        /// </summary>
        internal static void LogEnter(string ClassName, string functionName)
        {
            if ((ModuleLogger != null) && ModuleLogger.IsDebugEnabled)
            {
                innerLogStartupInfo();
                // ReSharper disable once StringLiteralTypo
                ModuleLogger.Debug(ClassName + "." + functionName + "()");
            }
        }

        internal static void LogReturn(string ClassName, string functionName, [CanBeNull] string argumentFormat = null, params object[] args)
        {
            if ((ModuleLogger != null) && ModuleLogger.IsDebugEnabled)
            {
                innerLogStartupInfo();
                try
                {
                    string formattedArguments = "";
                    try
                    {
                        formattedArguments = string.Format(argumentFormat ?? "", args);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.ToString());
                    }
                    // ReSharper disable once StringLiteralTypo
                    ModuleLogger.Debug(ClassName + "." + functionName + "(" + formattedArguments + ")");
                }
                catch
                {
                    // ReSharper disable once RedundantJumpStatement
                    return;
                }
            }
        }

        /// <summary>
        /// With no arguments the text is logged as is, so braces in a message without arguments do
        /// not break string.Format.
        /// </summary>
        internal static void LogDebug(string format, params object[] args)
        {
            if ((ModuleLogger != null) && ModuleLogger.IsDebugEnabled)
            {
                innerLogStartupInfo();
                // An exception passed as an argument, as RecorderSession does, is formatted into
                // the format's "{0}".
                if (args.Length > 0)
                {
                    ModuleLogger.Debug(string.Format(format, args));
                }
                else
                {
                    ModuleLogger.Debug(format);
                }
            }
        }

        internal static void LogDebug(Exception ex)
        {
            if ((ModuleLogger != null) && ModuleLogger.IsDebugEnabled)
            {
                innerLogStartupInfo();
                ModuleLogger.Debug(ExceptionManager.ExceptionString(ex));
            }
        }

        /// <summary>
        /// Publishes an exception, so that an administrator gets notified
        /// </summary>
        internal static void PublishException(Exception exception)
        {
            ExceptionManager.Publish(exception);
        }

        #endregion
    }
}
