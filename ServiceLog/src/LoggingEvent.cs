using log4net;

using System;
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
    public static class LoggingEvent
    {
        public enum Level { DEBUG = 0, INFO = 1, WARN = 2, ERROR = 3, FATAL = 4 };

        /// <summary>
        /// event to fire when Log must be written to 
        /// </summary>
        public delegate void delegateErrorLogged(string msg);
        private static delegateErrorLogged deErrorLogged;
        public static event delegateErrorLogged ErrorLogged
        {

            add
            {
                delegateErrorLogged handler = deErrorLogged;
                delegateErrorLogged comparand;
                do
                {
                    comparand = handler;
                    delegateErrorLogged handler2 = (delegateErrorLogged)Delegate.Combine(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<delegateErrorLogged>(ref deErrorLogged, handler2, comparand);
                }
                while (handler != comparand);
            }
            remove
            {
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

        private static void FireErrorLogged(string sMsg)
        {
            if (deErrorLogged != null)
                deErrorLogged(sMsg);
        }

        /// <summary>
        /// Runs once before first use of LoggingEvent. It configures the same log4net repository as
        /// Logging, so whichever class is touched first loads the configuration.
        /// </summary>
        static LoggingEvent()
        {

            LoadConfiguration();
        }

        private static void LoadConfiguration()
        {
            bool exists = false;

            // relative to execution working directory
            String fileName = "log.config";
            exists = File.Exists(fileName);

            // search in assembly directory
            if (!exists)
            {
                Assembly current = Assembly.GetExecutingAssembly();
                if (current != null)
                {
                    // Same CodeBase handling as in Logging: the "file:\" prefix is cut to get a
                    // file system path.
                    fileName = System.IO.Path.GetDirectoryName(current.CodeBase) + "\\log.config";
                    if (fileName.StartsWith("file:\\")) fileName = fileName.Substring(6, fileName.Length - 6);
                    exists = File.Exists(fileName);
                }

            }

            if (exists)
            {
                FileInfo fi = new FileInfo(fileName);


                Assembly executingAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                Assembly rootAssembly = System.Reflection.Assembly.GetEntryAssembly() ?? executingAssembly;

                // GetEntryAssembly is null when no managed entry point exists, for example when
                // called from unmanaged code; the executing assembly is then used instead.
                string asmName = rootAssembly.GetName().Name; // this is a friendly name

                // Set before configuring so appenders can read the entry assembly name from the
                // global property "EventSource" while they are built.
                GlobalContext.Properties["EventSource"] = asmName;


                log4net.Config.XmlConfigurator.ConfigureAndWatch(fi);
            }
            else
            {
                Assembly current = Assembly.GetExecutingAssembly();
                Stream res = current.GetManifestResourceStream("ServiceLog.Default.xml");
  

                Assembly rootAssembly = System.Reflection.Assembly.GetEntryAssembly() ?? current;
                string asmName = rootAssembly.GetName().Name; // this is a friendly name
                // The embedded default gets the same "EventSource" property as a file
                // configuration.
                GlobalContext.Properties["EventSource"] = asmName;

                log4net.Config.XmlConfigurator.Configure(res);
            }
        } //end fun

        /// <summary>
        /// Every message goes to the logger named "EventLogAppender", whoever calls; the caller
        /// frame is kept but not written into messages.
        /// </summary>
        private static ILog GetLogger()
        {
            // retrieve the class from where is beeing called:
            StackTrace stackTrace = new StackTrace();
            lastCallerFrame = stackTrace.GetFrame(2);

            return LogManager.GetLogger("EventLogAppender"); 
        }

        #region Memory
        public static void Memory(string sMsg)
        {
            // for my memorytest-fun
            log4net.ILog logger = log4net.LogManager.GetLogger("memory");
            logger.Debug(sMsg);
        }
        #endregion



        public static void Debug(string sMsg)
        {
            ILog logger = GetLogger();
            logger.Debug(sMsg);
        }

        public static void Info(string sMsg)
        {
            ILog logger = GetLogger();
            logger.Info(sMsg);
        }

        public static void Warn(string sMsg)
        {
            ILog logger = GetLogger();
            logger.Warn(sMsg);
        }

        #region EXCEPTION
        /// <summary>
        /// General Error Logging.
        /// </summary>
        /// <param name="sMsg"></param>
        public static void Error(string sMsg)
        {
            ILog logger = GetLogger();
            logger.Error(sMsg);
            FireErrorLogged(sMsg); // must the exact same result as Log4NetLog
        }
        /// <summary>
        /// Unlike Logging, only ErrorLogged is raised; there is no exception event in this class.
        /// </summary>
        public static void Error(string sMsg, Exception exception)
        {
            string sFullErrorMessage = sMsg + System.Environment.NewLine + exception.ToString();
            ILog logger = GetLogger();
            logger.Error(sFullErrorMessage, exception);
            FireErrorLogged(sFullErrorMessage);
        }
        public static void Exception(Exception exception)
        {
            ILog logger = GetLogger();
            // The message starts with a newline so the exception text begins on its own line.
            logger.Error(System.Environment.NewLine + exception.ToString(), exception);
            FireErrorLogged(exception.ToString());
        }
        #endregion
        #region FATAL
        public static void Fatal(string sMsg)
        {
            ILog logger = GetLogger();
            logger.Fatal(sMsg);
            FireErrorLogged(sMsg);
        }
        public static void Fatal(string sMsg, Exception exception)
        {
            string sFullErrorMessage = sMsg + System.Environment.NewLine + exception.ToString();
            ILog logger = GetLogger();
            logger.Fatal(sFullErrorMessage, exception);

            FireErrorLogged(sFullErrorMessage);

        }
        #endregion

        #region SetLevel
        /// <summary>
        /// Rude low-level routine for changing the Loglevel per loggerName. No top-down change.
        /// </summary>
        /// <param name="loggerName">loggerName - mainly the Class from wheere to call the Logging method</param>
        /// <param name="level">Log Level as defined in LoggingEvent.Level</param>
        public static void SetLevel(string loggerName, LoggingEvent.Level level)
        {
            ILog logger = LogManager.GetLogger(loggerName);
            log4net.Repository.Hierarchy.Logger log = (log4net.Repository.Hierarchy.Logger)logger.Logger;
            log.Level = CastLevel(level);
        }

        /// <summary>
        /// Changes the root level for the whole repository, which Logging shares.
        /// </summary>
        public static void SetLevel(LoggingEvent.Level level)
        {

            log4net.Repository.Hierarchy.Hierarchy h = (log4net.Repository.Hierarchy.Hierarchy)LogManager.GetLoggerRepository();

            h.Root.Level = CastLevel(level);
            h.RaiseConfigurationChanged(EventArgs.Empty);
        }
        #endregion
        #region Properties
        /// <summary>
        /// Values outside the enum fall back to Warn.
        /// </summary>
        private static log4net.Core.Level CastLevel(LoggingEvent.Level level)
        {
            log4net.Core.Level retLevel = log4net.Core.Level.Warn;
            switch (level)
            {
                case LoggingEvent.Level.DEBUG:
                    retLevel = log4net.Core.Level.Debug;
                    break;
                case LoggingEvent.Level.INFO:
                    retLevel = log4net.Core.Level.Info;
                    break;
                case LoggingEvent.Level.WARN:
                    retLevel = log4net.Core.Level.Warn;
                    break;
                case LoggingEvent.Level.ERROR:
                    retLevel = log4net.Core.Level.Error;
                    break;
                case LoggingEvent.Level.FATAL:
                    retLevel = log4net.Core.Level.Fatal;
                    break;
            } // end switch

            return retLevel;
        } // end Function

    
        #endregion

        /// <summary>
        /// Indicator for messages that are the responsibility of the class calling Log instead of relevant method name 
        /// </summary>
        private static StackFrame lastCallerFrame = null;

    }
}
