using System;
using System.Collections.Generic;
using System.Linq;

namespace CommonUtility.Logger
{
    public class Log
    {
        private Log()
        {
            // Logging starts switched on.
            this.Enabled = true;
        }

        private static Log instance;

        public static Log Instance
        {
            get
            {
                // The single instance is created on first access.
                if (instance == null)
                {
                    instance = new Log();
                }
                return instance;
            }
        }

        /// <summary>
        /// Determina si el logging esta activado.
        /// </summary>
        public bool Enabled { get; set; }
        /// <summary>
        /// Loggers receive each message in the order they were added.
        /// </summary>
        private List<Logger> loggers = new List<Logger>();

        public void ConfigureLevel(Level level)
        {
            foreach (Logger logger in loggers)
            {
                // The debug output keeps the Debug level it got in AddDebugOutput, and only the
                // other loggers follow this setting.
                if (!(logger is DebugLogger))
                {
                    logger.ConfigureLevel(level);
                }
            }
        }

        private void Write(Level level, string category, Type type, string message)
        {
            // When logging is off, no logger is filtered or written to.
            if (!Enabled)
            {
                return;
            }
            IEnumerable<Logger> matchingLoggers = this.filterLoggers(level, category, type);
            foreach (Logger logger in matchingLoggers)
            {
                logger.Write(message);
            }
        }

        internal IEnumerable<Logger> filterLoggers(Level level, string category, Type type)
        {
            // The result is lazy and is only enumerated in Write, so the loggers list must not
            // change while that loop runs.
            return loggers.Where(logger =>
            {
                // A logger receives a message when its configured level is at or below the message
                // level and both filters pass. An empty category or type list on the logger
                // accepts everything. A null or empty category, or a null type, on the message
                // passes that filter for every logger. For example, a logger with categories
                // {"Net"} receives InfoFor("Net", ...) and Info(...), but not InfoFor("Db", ...).
                return logger.Level <= level && (logger.Categories.Count() == 0 || string.IsNullOrEmpty(category)
                    || logger.Categories.Contains(category)) &&
                    (logger.Types.Count() == 0 || type == null || logger.Types.Contains(type));
            });
        }

        /// <summary>
        /// Anhade un log de depuracion.
        /// </summary>
        public static void AddDebugOutput()
        {
            // Each call adds another debug logger at Debug level, but the DebugLogger property
            // returns only the first one.
            Logger logger = new DebugLogger();
            logger.ConfigureLevel(Level.Debug);
            Log.Instance.loggers.Add(logger);
        }

        /// <summary>
        /// Anhade un log a un fichero.
        /// </summary>
        /// <param name="filePath">Path del fichero.</param>
        public static Logger AddFileOutput(string filePath)
        {
            // Only a logger of exactly type FileLogger whose FileName equals filePath as a string
            // is reused, so two spellings of the same path give two loggers. Because this method
            // never adds a second match, SingleOrDefault finds at most one.
            Logger existingFileLogger = Instance.loggers.SingleOrDefault(l => l.GetType() == typeof(FileLogger) &&
                (l as FileLogger).FileName == filePath);
            if (existingFileLogger != null)
            {
                return existingFileLogger;
            }
            // ConfigureLevel applies only to loggers already in the list, so a file logger added
            // after that call keeps whatever level it starts with.
            Logger logger = new FileLogger(filePath);
            Log.Instance.loggers.Add(logger);
            return logger;
        }

        #region Métodos Generales
        /// <summary>
        /// Guarda el mensaje si el nivel de log esta establecido a informacion o superior.
        /// </summary>
        /// <param name="message">Mensaje</param>
        public static void Info(string message)
        {
            // The empty category passes every logger's category filter, just as the null category
            // of the InfoFor(Type, ...) overloads does.
            Instance.Write(Level.Info, "", null, formatTime() + " " + message);
        }

        private static string formatTime()
        {
            // Uses local time with a trailing bar. With the space the callers add, a line reads
            // like "14:05:09:123| message".
            return DateTime.Now.ToString("HH:mm:ss:fff|");
        }

        /// <summary>
        /// Guarda el mensaje (si el nivel de log esta establecido a informacion o superior) aplicando los parametros al formato dado por message.
        /// </summary>
        /// <param name="message">Mensaje</param>
        /// <param name="parameters">Parametros</param>
        public static void Info(string message, params object[] parameters)
        {
            // string.Format runs before the Enabled check in Write. A format string with more
            // placeholders than parameters throws FormatException even while logging is off.
            Info(string.Format(message, parameters));
        }

        /// <summary>
        /// Guarda el mensaje si el nivel de log esta establecido a informacion o superior y la categoria coincide.
        /// </summary>
        /// <param name="category">Categoria del mensaje</param>
        /// <param name="message">Mensaje</param>
        public static void InfoFor(string category, string message)
        {
            Instance.Write(Level.Info, category, null, formatTime() + " " + message);
        }

        /// <summary>
        /// Guarda el mensaje si el nivel de log esta establecido a informacion o superior y la categoria y clase/tipo coinciden.
        /// </summary>
        /// <param name="category">Categoria del mensaje</param>
        /// <param name="type">Tipo</param>
        /// <param name="message">Mensaje</param>
        public static void InfoFor(string category, Type type, string message)
        {
            Instance.Write(Level.Info, category, type, formatTime() + " " + message);
        }

        /// <summary>
        /// Guarda el mensaje (si el nivel de log esta establecido a informacion o superior y la categoria coincide) aplicando los parametros al formato dado por message.
        /// </summary>
        /// <param name="category">Categoria del mensaje</param>
        /// <param name="message">Mensaje</param>
        /// <param name="parameters">Parametros</param>
        public static void InfoFor(string category, string message, params object[] parameters)
        {
            InfoFor(category, string.Format(message, parameters));
        }

        /// <summary>
        /// Guarda el mensaje (si el nivel de log esta establecido a informacion o superior y la categoria y clase/tipo coinciden) aplicando los parametros al formato dado por message.
        /// </summary>
        /// <param name="category">Categoria del mensaje</param>
        /// <param name="type">Tipo</param>
        /// <param name="message">Mensaje</param>
        /// <param name="parameters">Parametros</param>
        public static void InfoFor(string category, Type type, string message, params object[] parameters)
        {
            InfoFor(category, type, string.Format(message, parameters));
        }

        /// <summary>
        /// Guarda el mensaje si el nivel de log esta establecido a informacion o superior y la clase/tipo coincide.
        /// </summary>
        /// <param name="type">Tipo</param>
        /// <param name="message">Mensaje</param>
        public static void InfoFor(Type type, string message)
        {
            Instance.Write(Level.Info, null, type, formatTime() + " " + message);
        }

        /// <summary>
        /// Guarda el mensaje (si el nivel de log esta establecido a informacion o superior y la clase/tipo coincide) aplicando los parametros al formato dado por message.
        /// </summary>
        /// <param name="type">Tipo</param>
        /// <param name="message">Mensaje</param>
        /// <param name="parameters">Parametros</param>
        public static void InfoFor(Type type, string message, params object[] parameters)
        {
            InfoFor(null, type, string.Format(message, parameters));
        }


        /// <summary>
        /// Guarda el mensaje en el log de debug.
        /// </summary>
        /// <param name="message">Mensaje</param>
        public static void Debug(string message)
        {
            Instance.Write(Level.Debug, "", null, formatTime() + " " + message);
        }

        /// <summary>
        /// Guarda el mensaje en el log de debug aplicando los parametros al formato dado por message.
        /// </summary>
        /// <param name="message">Mensaje</param>
        /// <param name="parameters">Parametros</param>
        public static void Debug(string message, params object[] parameters)
        {
            Debug(string.Format(message, parameters));
        }

        /// <summary>
        /// Guarda el mensaje en el log de debug si la categoria coincide.
        /// </summary>
        /// <param name="category">Categoria del mensaje</param>
        /// <param name="message">Mensaje</param>
        public static void DebugFor(string category, string message)
        {
            Instance.Write(Level.Debug, category, null, formatTime() + " " + message);
        }

        /// <summary>
        /// Guarda el mensaje en el log de debug si la categoria y clase/tipo coinciden.
        /// </summary>
        /// <param name="category">Categoria del mensaje</param>
        /// <param name="type">Tipo</param>
        /// <param name="message">Mensaje</param>
        public static void DebugFor(string category, Type type, string message)
        {
            Instance.Write(Level.Debug, category, type, formatTime() + " " + message);
        }

        /// <summary>
        /// Guarda el mensaje en el log de debug (si la categoria coincide) aplicando los parametros al formato dado por message.
        /// </summary>
        /// <param name="category">Categoria del mensaje</param>
        /// <param name="message">Mensaje</param>
        /// <param name="parameters">Parametros</param>
        public static void DebugFor(string category, string message, params object[] parameters)
        {
            DebugFor(category, string.Format(message, parameters));
        }

        /// <summary>
        /// Guarda el mensaje en el log de debug (si la categoria y clase/tipo coinciden) aplicando los parametros al formato dado por message.
        /// </summary>
        /// <param name="category">Categoria del mensaje</param>
        /// <param name="type">Tipo</param>
        /// <param name="message">Mensaje</param>
        /// <param name="parameters">Parametros</param>
        public static void DebugFor(string category, Type type, string message, params object[] parameters)
        {
            DebugFor(category, type, string.Format(message, parameters));
        }

        /// <summary>
        /// Guarda el mensaje en el log de debug si la clase/tipo coincide.
        /// </summary>
        /// <param name="type">Tipo</param>
        /// <param name="message">Mensaje</param>
        public static void DebugFor(Type type, string message)
        {
            Instance.Write(Level.Debug, null, type, formatTime() + " " + message);
        }

        /// <summary>
        /// Guarda el mensaje en el log de debug (si la clase/tipo coincide) aplicando los parametros al formato dado por message.
        /// </summary>
        /// <param name="type">Tipo</param>
        /// <param name="message">Mensaje</param>
        /// <param name="parameters">Parametros</param>
        public static void DebugFor(Type type, string message, params object[] parameters)
        {
            DebugFor(null, type, string.Format(message, parameters));
        }

        /// <summary>
        /// Guarda el mensaje si el nivel de log esta establecido a error o superior.
        /// </summary>
        /// <param name="message">Mensaje</param>
        public static void Error(string message)
        {
            Instance.Write(Level.Error, "", null, formatTime() + " " + message);
        }

        /// <summary>
        /// Guarda el mensaje (si el nivel de log esta establecido a error o superior) aplicando los parametros al formato dado por message.
        /// </summary>
        /// <param name="message">Mensaje</param>
        /// <param name="parameters">Parametros</param>
        public static void Error(string message, params object[] parameters)
        {
            Error(string.Format(message, parameters));
        }

        /// <summary>
        /// Guarda el mensaje si el nivel de log esta establecido a error o superior y la categoria coincide.
        /// </summary>
        /// <param name="category">Categoria del mensaje</param>
        /// <param name="message">Mensaje</param>
        public static void ErrorFor(string category, string message)
        {
            Instance.Write(Level.Error, category, null, formatTime() + " " + message);
        }

        /// <summary>
        /// Guarda el mensaje si el nivel de log esta establecido a error o superior y la categoria y clase/tipo coinciden.
        /// </summary>
        /// <param name="category">Categoria del mensaje</param>
        /// <param name="type">Tipo</param>
        /// <param name="message">Mensaje</param>
        public static void ErrorFor(string category, Type type, string message)
        {
            Instance.Write(Level.Error, category, type, formatTime() + " " + message);
        }

        /// <summary>
        /// Guarda el mensaje (si el nivel de log esta establecido a error o superior y la categoria coincide) aplicando los parametros al formato dado por message.
        /// </summary>
        /// <param name="category">Categoria del mensaje</param>
        /// <param name="message">Mensaje</param>
        /// <param name="parameters">Parametros</param>
        public static void ErrorFor(string category, string message, params object[] parameters)
        {
            ErrorFor(category, string.Format(message, parameters));
        }

        /// <summary>
        /// Guarda el mensaje (si el nivel de log esta establecido a error o superior y la categoria y clase/tipo coinciden) aplicando los parametros al formato dado por message.
        /// </summary>
        /// <param name="category">Categoria del mensaje</param>
        /// <param name="type">Tipo</param>
        /// <param name="message">Mensaje</param>
        /// <param name="parameters">Parametros</param>
        public static void ErrorFor(string category, Type type, string message, params object[] parameters)
        {
            ErrorFor(category, type, string.Format(message, parameters));
        }

        /// <summary>
        /// Guarda el mensaje si el nivel de log esta establecido a error o superior y la clase/tipo coincide.
        /// </summary>
        /// <param name="type">Tipo</param>
        /// <param name="message">Mensaje</param>
        public static void ErrorFor(Type type, string message)
        {
            Instance.Write(Level.Error, null, type, formatTime() + " " + message);
        }

        /// <summary>
        /// Guarda el mensaje (si el nivel de log esta establecido a error o superior y la clase/tipo coincide) aplicando los parametros al formato dado por message.
        /// </summary>
        /// <param name="type">Tipo</param>
        /// <param name="message">Mensaje</param>
        /// <param name="parameters">Parametros</param>
        public static void ErrorFor(Type type, string message, params object[] parameters)
        {
            // The cast binds null to the category parameter, which reaches the same three-argument
            // overload that InfoFor and DebugFor reach with a plain null.
            ErrorFor((string)null, type, string.Format(message, parameters));
        }

        #endregion

        public static Logger DebugLogger
        {
            get
            {
                // Returns null when AddDebugOutput has not been called.
                return Instance.loggers.FirstOrDefault(logger => logger is DebugLogger) as DebugLogger;
            }
        }


        #region Metodos auxiliares

        public static void Invariants(IdentifiedObject source)
        {
            // Unlike the other overloads, this writes the invariants text alone, without the
            // object id prefix.
            InfoFor(source.GetType(), LoggableObjectHelpers.GetInvariants(source, false));
        }

        public static void Invariants(IdentifiedObject source, string message)
        {
            // The text reads "<id> - <message>: <invariants>".
            InfoFor(source.GetType(), LoggableObjectHelpers.extractObjectId(source) +
                                     " - " + message + ": " + LoggableObjectHelpers.GetInvariants(source, false));
        }

        public static void Invariants(String category, IdentifiedObject source, string message)
        {
            InfoFor(category, source.GetType(), LoggableObjectHelpers.extractObjectId(source) +
                                                " - " + message + ": " + LoggableObjectHelpers.GetInvariants(source, false));
        }

        public static void State(IdentifiedObject source)
        {
            // The text reads "<id> - <state>", with no message between them.
            InfoFor(source.GetType(), LoggableObjectHelpers.extractObjectId(source) +
                                     " - " + LoggableObjectHelpers.GetState(source, false));
        }

        public static void State(IdentifiedObject source, string message)
        {
            InfoFor(source.GetType(), LoggableObjectHelpers.extractObjectId(source) +
                                     " - " + message + ": " + LoggableObjectHelpers.GetState(source, false));
        }

        public static void State(String category, IdentifiedObject source, string message)
        {
            InfoFor(category, source.GetType(), LoggableObjectHelpers.extractObjectId(source) +
                                                " - " + message + ": " + LoggableObjectHelpers.GetState(source, false));
        }

        public static void Event(IdentifiedObject source, string message)
        {
            // Only this overload labels the text "Event:". The format and category overloads write
            // it with no label.
            InfoFor(source.GetType(), LoggableObjectHelpers.extractObjectId(source) + " - Event: " + message);
        }

        public static void Event(IdentifiedObject source, string format, params object[] parameters)
        {
            // The parameters are applied only to format. The object id is prefixed after
            // formatting, so braces in it are never parsed.
            InfoFor(source.GetType(), LoggableObjectHelpers.extractObjectId(source) + " - " + string.Format(format, parameters));
        }

        public static void Event(String category, IdentifiedObject source, string message)
        {
            InfoFor(category, source.GetType(), LoggableObjectHelpers.extractObjectId(source) + " - " + message);
        }

        public static void Info(IdentifiedObject source, string message)
        {
            InfoFor(source.GetType(), LoggableObjectHelpers.extractObjectId(source) + " - Info: " + message);
        }

        public static void Info(IdentifiedObject source, string format, params object[] parameters)
        {
            InfoFor(source.GetType(), LoggableObjectHelpers.extractObjectId(source) + " - Info: " + string.Format(format, parameters));
        }

        /// <summary>
        /// A call with a string, an IdentifiedObject and a string binds here rather than to
        /// Info(string, params object[]), because the form without params is preferred.
        /// </summary>
        public static void Info(String category, IdentifiedObject source, string message)
        {
            // The category appears twice, once as the filter and once in the text, giving "<id> -
            // <category>: <message>".
            InfoFor(category, source.GetType(), LoggableObjectHelpers.extractObjectId(source) + " - " + category + ": " + message);
        }

        public static void Debug(IdentifiedObject source, string message)
        {
            DebugFor(source.GetType(), LoggableObjectHelpers.extractObjectId(source) + " - Debug: " + message);
        }

        public static void Debug(IdentifiedObject source, string format, params object[] parameters)
        {
            DebugFor(source.GetType(), LoggableObjectHelpers.extractObjectId(source) + " - Debug: " + string.Format(format, parameters));
        }

        public static void Debug(String category, IdentifiedObject source, string message)
        {
            // As with Info, the category both filters the message and labels the text.
            DebugFor(category, source.GetType(), LoggableObjectHelpers.extractObjectId(source) + " - " + category + ": " + message);
        }

        public static void Error(IdentifiedObject source, string message)
        {
            ErrorFor(source.GetType(), LoggableObjectHelpers.extractObjectId(source) + " - Error: " + message);
        }

        public static void Error(IdentifiedObject source, string format, params object[] parameters)
        {
            ErrorFor(source.GetType(), LoggableObjectHelpers.extractObjectId(source) + " - Error: " + string.Format(format, parameters));
        }

        public static void Error(String category, IdentifiedObject source, string message)
        {
            ErrorFor(category, source.GetType(), LoggableObjectHelpers.extractObjectId(source) + " - " + category + ": " + message);
        }
        #endregion

    }
}
