/*
 * Writes leveled messages either to the Windows Application event log under a fixed source or by
 * appending timestamped lines to a text file. The constructor picks the destination once. If
 * neither the event source nor the file can be set up, the level drops to None and every later
 * call returns at once. A shared instance, built on first use, serves callers that have no logger
 * of their own.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace com.cydalix.filter
{
   // ReSharper disable UnusedMember.Global
   public class Logger
   {
      /// <summary>
      /// Declaration order matters. A message is kept when its level is at or below the configured
      /// one, so None keeps nothing and Debug keeps everything.
      /// </summary>
      public enum LogLevel
      {
         None = 0,
         Error,
         Info,
         Debug
      }

      private const string LOG_EVENT_SOURCE = "PINsafeHttpFilter";
      /// <summary>
      /// True once the event source is usable; when false, writes go to logFile instead.
      /// </summary>
      private readonly bool logExists;
      private readonly LogLevel logLevel;
      private readonly string logFile;

      // Request threads share the log file, so one write at a time.
      private static readonly object fileLock = new object();

      private static Logger defaultLogger;
      public static Logger DefaultLogger
      {
         // Built from a fresh settings object on first access and reused afterwards.
         get { return defaultLogger ?? (defaultLogger = new Logger(new PINsafeSettings())); }
      }

      public Logger(PINsafeSettings settings)
         : this(settings.LogLevel, settings.LogToFile, settings.LogFile)
      {
      }

      public Logger(LogLevel level, bool logToFile, string logPath)
      {
         logLevel = level;
         if (logLevel == LogLevel.None)
         {
            logExists = false;
            logFile = "";
            return;
         }

         // Check for an existing event log
         logExists = false;
         // The event log is tried only when file logging is not requested. With logToFile set,
         // logExists stays false and the file path is used.
         if (!logToFile)
            try
            {
               if (!EventLog.SourceExists(LOG_EVENT_SOURCE))
                  EventLog.CreateEventSource(LOG_EVENT_SOURCE, "Application");
               logExists = true;
            }
            catch
            {
               // Lack of security permissions may prevent this.
               try
               {
                  // Try make it, just in case
                  EventLog.CreateEventSource(LOG_EVENT_SOURCE, "Application");
                  logExists = true;
               }
               catch
               {
                  // Don't log here as it may cause repetitive recursion.
                  logExists = false;
               }
            }

         // Reached for file logging or when event source setup failed. Any step here that fails
         // clears logFile.
         if (!logExists)
         {
            // Try to use the specified log file
            logFile = logPath;
            if (!string.IsNullOrEmpty(logFile))
            {
               if (!File.Exists(logFile))
               {
                  // Check the directory exists - where is it?
                  DirectoryInfo logDir = new FileInfo(logFile).Directory;
                  // A null directory empties the path, which turns logging off below.
                  if (logDir == null)
                     logFile = "";
                  else if (!logDir.Exists)
                     try
                     {
                        logDir.Create();
                     }
                     catch
                     {
                        logFile = "";
                     }
               }

               if (!string.IsNullOrEmpty(logFile))
               {
                  // Try to create the log file
                  try
                  {
                     // Opening in append mode creates the file if it is absent and shows that it
                     // can be written; the writer is closed straight away.
                     using (new StreamWriter(logFile, true))
                     {
                     }
                  }
                  catch
                  {
                     logFile = "";
                  }
               }
            }

            if (string.IsNullOrEmpty(logFile))
            {
               // Don't log here as it may cause repetitive recursion.
               logLevel = LogLevel.None;
            }
         }
      }

      public void LogError(string message, params object[] args)
      {
         LogEvent(LogLevel.Error, message, args);
      }

      public void LogInfo(string message, params object[] args)
      {
         LogEvent(LogLevel.Info, message, args);
      }

      public void LogDebug(string message, params object[] args)
      {
         LogEvent(LogLevel.Debug, message, args);
      }

      private void LogEvent(LogLevel level, string message, params object[] args)
      {
         // Example: with the level configured as Info, a Debug call (3 > 2) returns here, while
         // Error (1) and Info (2) are written.
         if (level > logLevel)
            return;

         if (logExists)
         {
            EventLog.WriteEntry(LOG_EVENT_SOURCE, string.Format(message, args),
               level == LogLevel.Error ? EventLogEntryType.Error : EventLogEntryType.Information);
         }
         else
            lock (fileLock)
               using (StreamWriter streamWriter = new StreamWriter(logFile, true))
               {
                  // The s format puts a sortable local timestamp ahead of the formatted message.
                  // The file is reopened and closed on each call while fileLock is held.
                  streamWriter.WriteLine("{0:s} - {1}", DateTime.Now, string.Format(message, args));
               }
      }
   }
   // ReSharper restore UnusedMember.Global
}
