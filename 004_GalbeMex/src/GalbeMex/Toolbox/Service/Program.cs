using System;
using System.ServiceProcess;
using GalbeMex.Diag;

namespace GalbeMex.Toolbox.Service {
	internal static class Program {
		private static GalbeMex.Diag.Log.FileWriter logFileWriter;
		private static GalbeMex.Diag.Log.WebServiceWriter logWebServiceWriter;

		public static void SetSetting(string argKey, object argValue) {
			Type setting_type = Properties.Settings.Default[argKey].GetType();
			try {
				if (setting_type == typeof(string)) {
					Properties.Settings.Default[argKey] = argValue;
				} else if (setting_type == typeof(Int32)) {
					Properties.Settings.Default[argKey] = Convert.ToInt32(argValue);
				} else if (setting_type == typeof(Boolean)) {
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
			if (Environment.OSVersion.Version.Major < 6)
				Environment.SetEnvironmentVariable("LOCALAPPDATA", Environment.GetEnvironmentVariable("APPDATA"));
			Environment.SetEnvironmentVariable("CS_DESKTOP", Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory));

			logFileWriter = new GalbeMex.Diag.Log.FileWriter(
				Properties.Settings.Default.LogFileNameExpanded,
				Properties.Settings.Default.LogFileMaskExpanded,
				"toolbox@mail.example", "developer@mail.example"
			);
			logWebServiceWriter = new GalbeMex.Diag.Log.WebServiceWriter();

			Log.WriteEvent += new Log.WriteEventHandler(Log_WriteEvent);

			Log.WriteAssemblyInfo();
			Log.WriteSystemInfo(Properties.Settings.Default, 't');
			Service _service = new Service();

			if (args.Length == 1 && args[0] == "-d") {
				_service.Start(args);
				_service.Run();
				_service.Stop2();
			} else {
				ServiceBase.Run(_service);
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
