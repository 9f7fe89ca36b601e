/*
 * Keeps log4net output in step with the logging setting through one shared instance: Init starts
 * logging at launch, Term stops it at exit, and EnableLogging turns it on or off while the program
 * runs. Startup configures the repository from XML embedded in the resources, and Shutdown either
 * resets that configuration or shuts the repository down. The IsLoggingStarted flag stops either
 * step from running twice. The helpers below find the log file, check whether it can be written or
 * holds anything, and choose a program to open it. Failures in file access or configuration are
 * swallowed and leave logging off.
 */
using log4net;
using log4net.Config;
using Lorvolin.RapidConfiguration.Properties;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Xml;

namespace Lorvolin.RapidConfiguration.Common
{
	internal class LoggingManager
	{
		private const string LogFolder = "Logs";
		private const string LogFile = "parc.log";
		private const string LogExt = ".log";
		private const string TxtExt = ".txt";
		private const string NotepadApp = "notepad.exe";

		internal static LoggingManager Me => myInstance;
		private static readonly ILog LOG = LogManager.GetLogger(typeof(LoggingManager).Name);
		private static readonly LoggingManager myInstance = new LoggingManager();
		/// <summary>
		/// True only after Startup has configured log4net; Term and EnableLogging check it before
		/// calling Startup or Shutdown.
		/// </summary>
		private bool IsLoggingStarted { get; set; }
		/// <summary>
		/// Makes the settings dump run once per process, even when logging is turned off and on
		/// again.
		/// </summary>
		private bool IsLoggedSettings { get; set; }

		private LoggingManager()
		{
			IsLoggingStarted = false;
		}

		internal void Init()
		{
			// Logging starts only when the setting is on and the log file can be written;
			// otherwise it stays off without any error.
			if (!IsLoggingStarted && SettingManager.Me.IsLoggingEnabled && CanWriteLogFile())
			{
				Startup(false);
			}
		}

		internal void Term()
		{
			if (IsLoggingStarted)
			{
				Shutdown(false);
			}
		}

		internal void EnableLogging(bool enable)
		{
			// The setting is stored before the state check, so the choice is kept even when
			// logging is already in that state or the file can't be written.
			SettingManager.Me.IsLoggingEnabled = enable;
			if (IsLoggingStarted == enable)
			{
				return;
			}

			if (enable)
			{
				if (CanWriteLogFile())
				{
					Startup(true);
				}
			}
			else
			{
				if (IsLoggingStarted)
				{
					Shutdown(true);
				}
			}
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		internal static bool CanWriteLogFile()
		{
			// Any failure while building the path, creating the folder or checking write access
			// comes back as false.
			try
			{
				string logFile = GetLogFile();
				string logFileDir = Path.GetDirectoryName(logFile);
				if (!Directory.Exists(logFileDir))
				{
					Directory.CreateDirectory(logFileDir);
				}

				return FileManager.CanWriteFile(logFile);
			}
			catch (Exception)
			{
			}

			return false;
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		private static void Startup(bool fromSetting)
		{
			try
			{
				var doc = new XmlDocument();
				doc.LoadXml(Resources.LogConfiguration);
				XmlConfigurator.Configure(LOG.Logger.Repository, doc.DocumentElement);

				if (fromSetting)
				{
					LOG.Info("The log output is enabled");
				}
				else
				{
					LOG.Info("The PARC application started");
				}

				// Set only after configuration and the first message succeed; if either throws,
				// this stays false and a later Init can try again.
				Me.IsLoggingStarted = true;

				if (!Me.IsLoggedSettings)
				{
					SettingManager.Me.Logging();
					Me.IsLoggedSettings = true;
				}
			}
			catch (Exception)
			{
			}
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		private static void Shutdown(bool fromSetting)
		{
			try
			{
				if (fromSetting)
				{
					LOG.Info("The log output is disabled");
					// Resetting the configuration leaves the repository usable, so a later
					// EnableLogging(true) can configure it again.
					LOG.Logger.Repository.ResetConfiguration();
				}
				else
				{
					LOG.Info("The PARC application exits");
					// At exit the repository is shut down and its appenders closed rather than
					// reset.
					LOG.Logger.Repository.Shutdown();
				}

				Me.IsLoggingStarted = false;
			}
			catch (Exception)
			{
			}
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		internal static bool HasLog()
		{
			try
			{
				string logFile = GetLogFile();
				if (!File.Exists(logFile))
				{
					return false;
				}

				var fileInfo = new FileInfo(logFile);
				// A log file that exists but is empty counts as having no log.
				return fileInfo.Length > 0;
			}
			catch (Exception)
			{
			}

			return false;
		}

		internal static string GetLogFile()
		{
			return Path.Combine(FileManager.InitSubDir(LogFolder), LogFile);
		}

		internal static string GetDefaultLogViewer()
		{
			// Falls back from the .log association to the .txt association, then to the bare
			// notepad.exe name; an associated path is used only if that file exists.
			string app = NativeMethods.FindAssociatedExecutable(LogExt);
			if (CryptoUtils.IsEmpty(app) || !File.Exists(app))
			{
				app = NativeMethods.FindAssociatedExecutable(TxtExt);
			}

			if (CryptoUtils.IsEmpty(app) || !File.Exists(app))
			{
				app = NotepadApp;
			}

			return app;
		}
	}
}
