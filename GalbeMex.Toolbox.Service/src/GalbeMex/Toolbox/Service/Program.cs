/*
 * Service entry point plus the setting writer used by the remoting interface. Main prepares
 * process environment variables, wires log output to a file writer and a web-service writer, then
 * runs the service either under the service control manager or, with "-d", in the console until
 * its main thread ends. SetSetting converts a value to the setting's current type, stores it and
 * saves.
 */
using System;
using System.ServiceProcess;
using GalbeMex.Diag;

namespace GalbeMex.Toolbox.Service {
	internal static class Program {
		private static GalbeMex.Diag.Log.FileWriter logFileWriter;
		private static GalbeMex.Diag.Log.WebServiceWriter logWebServiceWriter;

		public static void SetSetting(string argKey, object argValue) {
			// Taken outside the try, so an unknown key or null current value throws to the caller.
			Type settingType = Properties.Settings.Default[argKey].GetType();
			try {
				// String settings take argValue unchanged; int and bool settings go through
				// Convert, so "1" or 1 both become 1 for an int setting.
				if (settingType == typeof(string)) {
					Properties.Settings.Default[argKey] = argValue;
				} else if (settingType == typeof(Int32)) {
					Properties.Settings.Default[argKey] = Convert.ToInt32(argValue);
				} else if (settingType == typeof(Boolean)) {
					Properties.Settings.Default[argKey] = Convert.ToBoolean(argValue);
				} else {
					Properties.Settings.Default[argKey] = argValue;
				}
			} catch (Exception ex) {
				Log.WriteWarning(0, "Hiba a beállítás tárolása közben: " + ex.ToString());
			}
			// Mono writes a value still at its default as empty text: set again, each is written as it is.
			foreach (System.Configuration.SettingsPropertyValue value in Properties.Settings.Default.PropertyValues)
				value.PropertyValue = value.PropertyValue;
			Properties.Settings.Default.Save();
		}

		[STAThread]
		static void Main(string[] args) {
			// On Windows versions below major version 6 LOCALAPPDATA is pointed at APPDATA, so
			// later %LOCALAPPDATA% expansions in this process resolve.
			if (Environment.OSVersion.Version.Major < 6)
				Environment.SetEnvironmentVariable("LOCALAPPDATA", Environment.GetEnvironmentVariable("APPDATA"));
			// Process-level only, so only this process and anything it starts see CS_DESKTOP.
			Environment.SetEnvironmentVariable("CS_DESKTOP", Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory));

			logFileWriter = new GalbeMex.Diag.Log.FileWriter(
				Properties.Settings.Default.LogFileNameExpanded,
				Properties.Settings.Default.LogFileMaskExpanded,
				"toolbox@mail.example", "developer@mail.example"
			);
			logWebServiceWriter = new GalbeMex.Diag.Log.WebServiceWriter();

			// Subscribed after both writers exist, since Log_WriteEvent writes to both without
			// checks.
			Log.WriteEvent += new Log.WriteEventHandler(Log_WriteEvent);

			Log.WriteAssemblyInfo();
			Log.WriteSystemInfo(Properties.Settings.Default, 't');
			Service service = new Service();

			// "-d" runs in the console: Start spawns threads, Run blocks until the main thread
			// ends, StopThreads follows.
			if (args.Length == 1 && args[0] == "-d") {
				service.Start(args);
				service.Run();
				service.StopThreads();
			} else {
				ServiceBase.Run(service);
			}

			logWebServiceWriter?.Dispose();
			logFileWriter?.Dispose();
		}

		private static void Log_WriteEvent(Log.Row argRow) {
			logFileWriter.Write(argRow);
			logWebServiceWriter.Write(argRow);
		}
	}
}
