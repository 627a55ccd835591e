/*
 * Wraps log4net in static methods that pick a logger named after the calling type and prefix each
 * message with the calling method's name. The static constructor loads the configuration once,
 * looking for log.config in the working directory, then beside the assembly, and otherwise using
 * an embedded default. Each logging method first calls GetLogger, which walks the stack and stores
 * the chosen frame in the shared field lastCallerFrame; the method then reads that frame to build
 * the prefix. Error and Fatal also raise ErrorLogged, and the overloads taking an exception also
 * raise ExceptionLogged, synchronously on the caller's thread.
 */
using log4net;

using System;
using System.Collections.Generic;
using System.Reflection;
using System.Diagnostics;
using System.IO;

namespace ServiceLog
{
    /// <summary>
    /// Klasse untersttzt das Logging unter Verwendung der Log4Net Library (http://logging.apache.org/log4net/index.html).
    /// Diese Klasse Methoden liefert die Log-Nachrichten mit zustzlichen Informationen, die die Ttigkeit
    /// sowie ggf. Fehler in der Anwendung wiederspiegeln. Die Ausgabeform der Nachricht ist abhngig von der Konfiguration
    /// des Logsystems: log.config
    /// </summary>
    /// <remarks>
    /// LoadConfiguration liets nach der Datei "log.config" Datei. Wenn sie nicht existiert, wird die Kopie
    /// welche innerhalb des Assembly besteht geladen.
    /// </remarks>
    public static class Logging
    {
        /// <summary>
        /// Only the names matter outside this class; CastLevel maps each name to the log4net level
        /// of the same name.
        /// </summary>
        public enum Level { DEBUG = 0, INFO = 1, WARN = 2, ERROR = 3, FATAL = 4 };

        /// <summary>
        /// event to fire when Log must be written to 
        /// </summary>
        public delegate void delegateErrorLogged(string msg);
        /// <summary>
        /// Backing field for ErrorLogged, changed only through the compare-and-swap loops in the
        /// accessors below.
        /// </summary>
        private static delegateErrorLogged deErrorLogged;
        public static event delegateErrorLogged ErrorLogged
        {

            add
            {
                // Lock-free add: build the combined delegate from a snapshot, then swap it in only
                // if the field still holds that snapshot.
                delegateErrorLogged handler = deErrorLogged;
                delegateErrorLogged comparand;
                do
                {
                    comparand = handler;
                    delegateErrorLogged handler2 = (delegateErrorLogged)Delegate.Combine(comparand, value);
                    // CompareExchange returns the value it found; if another thread changed the
                    // field meanwhile, it differs from comparand and the loop retries with the
                    // newer value.
                    handler = System.Threading.Interlocked.CompareExchange<delegateErrorLogged>(ref deErrorLogged, handler2, comparand);
                }
                while (handler != comparand);
            }
            remove
            {
                // Same retry loop as add, using Delegate.Remove so that a handler added twice
                // loses only one registration per removal.
                delegateErrorLogged handler = deErrorLogged;
                delegateErrorLogged comparand;
                do
                {
                    comparand = handler;
                    delegateErrorLogged handler2 = (delegateErrorLogged)Delegate.Remove(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<delegateErrorLogged>(ref deErrorLogged, handler2, comparand);
                }
                while (handler != comparand);
            }
        }

        /// <summary>
        /// event to fire when Exception occured
        /// </summary>
        public delegate void delegateExceptionLogged(Exception x);
        private static delegateExceptionLogged deExceptionLogged;
        public static event delegateExceptionLogged ExceptionLogged
        {
            add
            {
                delegateExceptionLogged handler = deExceptionLogged;
                delegateExceptionLogged comparand;
                do
                {
                    comparand = handler;
                    delegateExceptionLogged handler2 = (delegateExceptionLogged)Delegate.Combine(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<delegateExceptionLogged>(ref deExceptionLogged, handler2, comparand);
                }
                while (handler != comparand);
            }
            remove
            {
                delegateExceptionLogged handler = deExceptionLogged;
                delegateExceptionLogged comparand;
                do
                {
                    comparand = handler;
                    delegateExceptionLogged handler2 = (delegateExceptionLogged)Delegate.Remove(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<delegateExceptionLogged>(ref deExceptionLogged, handler2, comparand);
                }
                while (handler != comparand);
            }
        }

        private static void FireErrorLogged(string sMsg)
        {
            // Handlers run synchronously inside the logging call, so an exception thrown by a
            // handler reaches the code that logged.
            if (deErrorLogged != null)
                deErrorLogged(sMsg);
        }
        private static void FireExceptionLogged(Exception x)
        {
            if (deExceptionLogged != null)
                deExceptionLogged(x);
        }

        /// <summary>
        /// Runs once, before the first use of any member, so every logging call sees a configured
        /// repository.
        /// </summary>
        static Logging()
        {
            LoadConfiguration();
        }

        private static void LoadConfiguration()
        {
            bool exists = false;

            // relative to execution working directory
            String fileName = "log.config";
            // A relative name is resolved against the current working directory, which for a
            // service need not be the executable's folder.
            exists = File.Exists(fileName);

            // search in assembly directory
            if (!exists)
            {
                Assembly current = Assembly.GetExecutingAssembly();
                if (current != null)
                {
                    // CodeBase is a URI, so its directory can begin with "file:\".
                    fileName = System.IO.Path.GetDirectoryName(current.CodeBase) + "\\log.config";
                    // Removes those six leading characters so File.Exists receives a local path.
                    if (fileName.StartsWith("file:\\")) fileName = fileName.Substring(6, fileName.Length - 6);
                    exists = File.Exists(fileName);
                }
            }

            if (exists)
            {
                FileInfo fi = new FileInfo(fileName);
                // ConfigureAndWatch also reloads the settings when the file later changes.
                log4net.Config.XmlConfigurator.ConfigureAndWatch(fi);
            }
            else
            {
                Assembly current = Assembly.GetExecutingAssembly();
                // The embedded default is loaded once and not watched.
                Stream res = current.GetManifestResourceStream("ServiceLog.Default.xml");
                log4net.Config.XmlConfigurator.Configure(res);
            }
        } //end fun

        private static ILog GetLogger()
        {
            // retrieve the class from where is beeing called:
            StackTrace stackTrace = new StackTrace();
            // Frame 0 is GetLogger, frame 1 the public logging method, frame 2 its caller;
            // methodRelevanceLevel adds frames, so with 1 the caller's caller is used.
            lastCallerFrame = stackTrace.GetFrame(2 + methodRelevanceLevel);
            bool exactFrame = true;
            // Falls back to the direct caller if the stack is too short or the frame is the
            // runtime's assembly entry method.
            if (lastCallerFrame == null || lastCallerFrame.GetMethod().Name == "nExecuteAssembly")
            {
                lastCallerFrame = stackTrace.GetFrame(2);
                exactFrame = false;
            }

            // The logger is named after the type that declares the chosen method, which log4net
            // configuration can filter by namespace.
            ILog logger = log4net.LogManager.GetLogger(lastCallerFrame.GetMethod().DeclaringType); // wrong frame number then returns debug.cs

            if (!exactFrame)
            {
                // Frame 0 is GetLogger itself, so the warning names this method together with the
                // rejected methodRelevanceLevel.
                logger.Warn(stackTrace.GetFrame(0).GetMethod().Name + "(): methodRelevanceLevel " + methodRelevanceLevel + " ungültig!");
            }
            return logger;
        }

        public static void Info(string sMsg)
        {
            ILog logger = GetLogger();
            // lastCallerFrame was just set by GetLogger; the two calls must stay together in this
            // order for the prefix to name the right method.
            logger.Info(lastCallerFrame.GetMethod().Name + "(): " + sMsg);
        }

        public static void Debug(string sMsg)
        {
            ILog logger = GetLogger();
            logger.Debug(lastCallerFrame.GetMethod().Name + "(): " + sMsg);
        }

        public static void Warn(string sMsg)
        {
            ILog logger = GetLogger();
            logger.Warn(lastCallerFrame.GetMethod().Name + "(): " + sMsg);
        }
        #region EXCEPTION
        /// <summary>
        /// General Error Logging. Adds the current Method Name to the message
        /// </summary>
        /// <param name="sMsg"></param>
        public static void Error(string sMsg)
        {
            ILog logger = GetLogger();
            logger.Error(lastCallerFrame.GetMethod().Name + "(): " + sMsg);
            // The event receives only sMsg, without the method-name prefix that the log line gets.
            FireErrorLogged(sMsg); // must the exact same result as Log4NetLog
        }
        public static void Error(string sMsg, Exception exception)
        {
            ILog logger = GetLogger();
            // Unlike Error(string), the event here receives the full text, prefix and exception
            // included.
            string sFullErrorMessage = lastCallerFrame.GetMethod().Name + "(): " + sMsg + System.Environment.NewLine + exception.ToString();
            logger.Error(sFullErrorMessage, exception);
            FireErrorLogged(sFullErrorMessage);
            FireExceptionLogged(exception);
        }
        public static void Exception(Exception exception)
        {
            ILog logger = GetLogger();
            // The message has the method-name prefix, then a line break, then the exception text.
            logger.Error(lastCallerFrame.GetMethod().Name + "(): " + System.Environment.NewLine + exception.ToString(), exception);

            FireErrorLogged(exception.ToString());
            FireExceptionLogged(exception);
        }
        #endregion
        #region FATAL
        public static void Fatal(string sMsg)
        {
            ILog logger = GetLogger();
            logger.Fatal(lastCallerFrame.GetMethod().Name + "(): " + sMsg);
            // Fatal(string) raises only ErrorLogged, as Error(string) does.
            FireErrorLogged(sMsg);
        }
        public static void Fatal(string sMsg, Exception exception)
        {
            ILog logger = GetLogger();
            string sFullErrorMessage = lastCallerFrame.GetMethod().Name + "(): " + sMsg + System.Environment.NewLine + exception.ToString();
            logger.Fatal(sFullErrorMessage, exception);

            FireErrorLogged(sFullErrorMessage);
            FireExceptionLogged(exception);
        }
        #endregion

        #region SetLevel
        /// <summary>
        /// Rude low-level routine for changing the Loglevel per loggerName. No top-down change.
        /// </summary>
        /// <param name="loggerName">loggerName - mainly the Class from wheere to call the Logging method</param>
        /// <param name="level">Log Level as defined in Logging.Level</param>
        public static void SetLevel(string loggerName, Logging.Level level)
        {
            ILog logger = LogManager.GetLogger(loggerName);
            // Sets only this named logger; loggers below it without their own level inherit it
            // through the hierarchy, and no configuration-changed event is raised.
            log4net.Repository.Hierarchy.Logger log = (log4net.Repository.Hierarchy.Logger)logger.Logger;
            log.Level = CastLevel(level);
        }

        /// <summary>
        /// SetLevel, called with one parameter only, sets the Log level of the root logger: CastLevel(level)
        /// </summary>
        /// <param name="level">Log Level as defined in Logging.Level</param>
        public static void SetLevel(Logging.Level level)
        {

            log4net.Repository.Hierarchy.Hierarchy h = (log4net.Repository.Hierarchy.Hierarchy)LogManager.GetLoggerRepository();
            // Setting the root level affects every logger that has no level of its own.
            h.Root.Level = CastLevel(level);

            // Notifies listeners of the repository that its configuration changed, which the
            // per-name overload does not do.
            h.RaiseConfigurationChanged(EventArgs.Empty);
        }
        #endregion
        #region Properties
        private static log4net.Core.Level CastLevel(Logging.Level level)
        {
            // Warn is the result for any value not named in the enum, for example (Level)7.
            log4net.Core.Level retLevel = log4net.Core.Level.Warn; // initialize the result
            switch (level)
            {
                case Logging.Level.DEBUG:
                    retLevel = log4net.Core.Level.Debug;
                    break;
                case Logging.Level.INFO:
                    retLevel = log4net.Core.Level.Info;
                    break;
                case Logging.Level.WARN:
                    retLevel = log4net.Core.Level.Warn;
                    break;
                case Logging.Level.ERROR:
                    retLevel = log4net.Core.Level.Error;
                    break;
                case Logging.Level.FATAL:
                    retLevel = log4net.Core.Level.Fatal;
                    break;
            } // end switch

            return retLevel;
        } // end Function

        /// <summary>
        ///  Property that retrieves the log path.
        /// </summary>
        public static string LogPath
        {
            get
            {
                // Obtain the repository
                try
                {
                    log4net.Repository.Hierarchy.Hierarchy rep = (log4net.Repository.Hierarchy.Hierarchy)LogManager.GetRepository();
                    log4net.Appender.IAppender[] appenders = rep.GetAppenders();
                    // Assumes the first appender is a RollingFileAppender; with no appenders or
                    // another appender type the cast or index fails and the catch below runs.
                    log4net.Appender.RollingFileAppender appender = (log4net.Appender.RollingFileAppender)appenders[0];
                    return appender.File;
                }
                catch
                {
                    // Called from a property getter, so frame 2 is still the code that read
                    // LogPath.
                    ILog logger = GetLogger();
                    logger.Debug(lastCallerFrame.GetMethod().Name + "(): Pfad der Logdatei konnte nicht ermittelt werden");
                    // The original exception is dropped; callers get a generic Exception with a
                    // German message.
                    throw new Exception("Pfad der Logdatei konnte nicht ermittelt werden");
                }
            }
        }

        /// <summary>
        /// Propety LogLevel returns or sets the log level of the root logger.
        /// </summary>
        public static string LogLevel
        {
            get
            {
                try
                {
                    log4net.Repository.Hierarchy.Hierarchy rep = (log4net.Repository.Hierarchy.Hierarchy)LogManager.GetRepository();
                    log4net.Repository.Hierarchy.Logger root = rep.Root;
                    // Returns the level's name, for example "DEBUG".
                    return root.Level.Name;
                }
                catch
                {
                    ILog logger = GetLogger();
                    // The logged text speaks of the log path although the thrown exception
                    // concerns the level.
                    logger.Debug(lastCallerFrame.GetMethod().Name + "(): Pfad der Logdatei konnte nicht ermittelt werden");
                    throw new Exception("LogLevel konnte nicht ermittelt werden");
                }
            }
            set
            {
                try
                {
                    log4net.Repository.Hierarchy.Hierarchy rep = (log4net.Repository.Hierarchy.Hierarchy)LogManager.GetRepository();
                    log4net.Repository.Hierarchy.Logger root = rep.Root;
                    // Looks up the level by name in the repository's level map, for example
                    // "INFO".
                    root.Level = rep.LevelMap[value];
                }
                catch
                {
                    ILog logger = GetLogger();
                    // Errors are logged at Debug and swallowed, so a setter that cannot apply the
                    // level leaves the previous one without telling the caller.
                    logger.Debug(lastCallerFrame.GetMethod().Name + "(): LogLevel konnte nicht gesetzt werden");
                }
            }
        }

        #endregion

        /// <summary>
        /// property: how many frames to raise in GetLogger() from the class that is being used for logging. 
        /// </summary>
        public static int methodRelevanceLevel { get; set; }

        #region Frame indicator
        /// <summary>
        /// Static and shared by all threads; each logging method overwrites it in GetLogger and
        /// reads it right afterwards.
        /// </summary>
        private static StackFrame lastCallerFrame = null;
        #endregion

        #region Memory
        public static void Memory(string sMsg)
        {
            // for my memorytest-fun
            log4net.ILog logger = log4net.LogManager.GetLogger("memory");
            // Writes to the fixed logger "memory", independent of the caller and of
            // methodRelevanceLevel.
            logger.Debug(sMsg);
        }
        #endregion
    }
}
