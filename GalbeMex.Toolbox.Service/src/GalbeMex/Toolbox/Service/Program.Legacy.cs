/*
 * Entry point of the Toolbox service and store for its user settings. Main creates a file log
 * writer and a web-service log writer, and Log_WriteEvent forwards every log row to both. It then
 * either runs the service under the service control manager or, with "-d", runs it in the current
 * process until the main thread ends.
 */
using System;
using System.ServiceProcess;
using GalbeMex.Toolbox.Service.Properties;

namespace GalbeMex.Toolbox.Service
{
	/// <summary>
	/// Service belépési pontja.
	/// </summary>
	static class Program
	{
        /// <summary>
        /// Az aktuális log fájlba író.
        /// </summary>
        private static Diag.Log.FileWriter logFileWriter = null;

        /// <summary>
        /// Az aktuális szerverre író.
        /// </summary>
        private static Diag.Log.WebServiceWriter logWebServiceWriter = null;

		/// <summary>
		/// Beállítjuk a beállításjegyzék megfelelő elemét.
		/// </summary>
		/// <param name="argKey">Beállításjegyzék kulcs</param>
		/// <param name="argValue">Beállítás értéke</param>
		public static void SetSetting(string argKey, string argValue)
		{
			// Read outside the try, so an unknown key fails the caller rather than being logged.
			Type t = GalbeMex.Toolbox.Service.Properties.Settings.Default[argKey].GetType();
			try
			{
				// The conversion follows the setting's current value type: for an int setting "30"
				// is stored as 30, while "abc" throws FormatException, which is logged as a
				// warning.
				if (t == typeof(string))
				{
					GalbeMex.Toolbox.Service.Properties.Settings.Default[argKey] = argValue;
				}
				else if (t == typeof(int))
				{
					GalbeMex.Toolbox.Service.Properties.Settings.Default[argKey] = Convert.ToInt32(argValue);
				}
				else if (t == typeof(bool))
				{
					GalbeMex.Toolbox.Service.Properties.Settings.Default[argKey] = Convert.ToBoolean(argValue);
				}
				else
				{
					GalbeMex.Toolbox.Service.Properties.Settings.Default[argKey] = (string)argValue;
				}
			}
			catch (Exception ex)
			{
				Diag.Log.WriteWarning(0, "Hiba a beállítás tárolása közben: " + ex.ToString(), false);
			}
			// Save runs even when the assignment failed, writing the settings as they stand.
			GalbeMex.Toolbox.Service.Properties.Settings.Default.Save();
		}

        /// <summary>
        /// A program belépési pontja, ha az nem Service-ként indul.
        /// </summary>
		/// <param name="args">
        /// Paraméterek tömbje (std).
        /// </param>
		[STAThread]
		static void Main(string[] args)
		{
            logFileWriter = new GalbeMex.Diag.Log.FileWriter(Settings.Default.LogFileNameExpanded, Settings.Default.LogFileMaskExpanded, "service@vendor.example", "developer@vendor.example");
            logWebServiceWriter = new GalbeMex.Diag.Log.WebServiceWriter();
            // The writers exist before the handler is subscribed, because Log_WriteEvent uses both
            // without null checks.
            global::GalbeMex.Diag.Log.WriteEvent += new global::GalbeMex.Diag.Log.WriteEventHandler(Log_WriteEvent);

			Diag.Log.WriteInfo("Verzió : " + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(), false);
			Diag.Log.WriteSystemInfo(Settings.Default, 't');

			Service service = new Service();

			// The "-d" switch runs the service in the console: Start spawns the threads, Run
			// blocks until the main thread ends, then StopThreads cleans up.
			if (args.Length == 1 && args[0] == "-d")
			{
				service.Start(args);
				service.Run();
				service.StopThreads();
			}
			else
			{
				// Blocks until the service control manager stops the service.
				ServiceBase.Run(service);
			}

            // Disposed after either run mode returns.
            if (logWebServiceWriter != null) logWebServiceWriter.Dispose();
            if (logFileWriter != null) logFileWriter.Dispose();
		}

        private static void Log_WriteEvent(Diag.Log.Row argRow)
        {
            logFileWriter.Write(argRow);
            logWebServiceWriter.Write(argRow);
        }
	}
}
