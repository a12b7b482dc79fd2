/*
 * Creates log records that carry the host FQDN, the process name, the calling method, a timestamp,
 * a type, a level, a code and a message, and hands each one to whoever subscribes to WriteEvent;
 * some calls also show a message box. Three writer classes each own a background thread and a
 * queue: Write only enqueues, and the thread sends the head row to a SOAP log service, a
 * tab-separated file or a stored procedure, removing it only after success. Repeated failures stop
 * a writer's thread, and from then on Write drops rows. Dispose stops the thread with a short join
 * and then an abort. Reader holds filter values that flag every change, plus a list of rows.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Configuration;
using System.Text;
using System.Windows.Forms;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using GalbeMex.Collections;
using GalbeMex.LogWebService;

namespace GalbeMex.Diag {
	using Thread = System.Threading.Thread;
	
	public class Log {

		/// <summary>
		/// Both values are read once, when the class is first used, and are then copied into every
		/// row CreateRow builds.
		/// </summary>
		private static Process currentProcess = Process.GetCurrentProcess();
		private static string fqdn = Utils.GetFQDN();

		public delegate void WriteEventHandler(Row argRow);

		public static event WriteEventHandler WriteEvent;

		/// <summary>
		/// Uses the Row constructor that stamps DateTime.Now and leaves ID at 0.
		/// </summary>
		private static Row CreateRow(string argSource, Type argType, int argLevel, string argCode, string argMessage) {
			return new Row(fqdn, currentProcess.ProcessName, argSource, argType, argLevel, argCode, argMessage);
		}

		/// <summary>
		/// The "+ 1" skips GetSource's own frame, and argSkip counts the logging frames above it.
		/// For example, WriteError calls GetSource(1), which skips GetSource and WriteError, so
		/// frame 0 is WriteError's caller. Returns "" when there is no frame or method, only the
		/// name when the method has no reflected type, and otherwise "Namespace.Type.Method()".
		/// </summary>
		public static string GetSource(int argSkip) {
			var fr = new StackTrace(argSkip + 1, true).GetFrame(0);
			if(fr == null) return "";
			var mb = fr.GetMethod();
			if(mb == null) return "";
			if(mb.ReflectedType == null) return mb.Name;
			return mb.ReflectedType.FullName + '.' + mb.Name + "()";
		}

		/// <summary>
		/// Adds one to the skip count for its own frame and supplies the four-space code that the
		/// other write methods also use.
		/// </summary>
		private static void WriteInfo(int argSkip, string argMessage, bool argShowMessageBox) {
			WriteInfo(argSkip + 1, "    ", argMessage, argShowMessageBox);
		}

		/// <summary>
		/// The event is raised before any message box, so subscribers get the row even if the box
		/// blocks or fails. Exceptions from MessageBox.Show are swallowed, and Info and Error boxes
		/// use the same Hand icon.
		/// </summary>
		private static void WriteInfo(int argSkip, string argCode, string argMessage, bool argShowMessageBox) {
			if(WriteEvent != null) WriteEvent(CreateRow(GetSource(argSkip), Type.Info, 0, argCode, argMessage));
			try {
				if(argShowMessageBox) MessageBox.Show(argMessage, "Üzenet", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			} catch {
			}
		}

		/// <summary>
		/// Passing 2 makes the source resolve to this method's caller. Trace: GetSource(3) skips
		/// GetSource, both private overloads and this method.
		/// </summary>
		public static void WriteInfo(string argMessage, bool argShowMessageBox) {
			WriteInfo(2, argMessage, argShowMessageBox);
		}

		/// <summary>
		/// Passing 2 skips GetSource, the private overload and this method.
		/// </summary>
		public static void WriteInfo(string argCode, string argMessage, bool argShowMessageBox) {
			WriteInfo(2, argCode, argMessage, argShowMessageBox);
		}

		/// <summary>
		/// argLevel goes straight into Row.Level, while info and error rows always carry level 0.
		/// </summary>
		public static void WriteWarning(int argLevel, string argMessage, bool argShowMessageBox) {
			if(WriteEvent != null) WriteEvent(CreateRow(GetSource(1), Type.Warning, argLevel, "    ", argMessage));
			try {
				if(argShowMessageBox) MessageBox.Show(argMessage, "Figyelem!", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			} catch {
			}
		}

		public static void WriteError(string argMessage, bool argShowMessageBox) {
			if(WriteEvent != null) WriteEvent(CreateRow(GetSource(1), Type.Error, 0, "    ", argMessage));
			try {
				if(argShowMessageBox) MessageBox.Show(argMessage, "Hiba!", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			} catch {
			}
		}

		public static void WriteInfo(string argMessage) {
			WriteInfo(2, argMessage, false);
		}

		public static void WriteWarning(int argLevel, string argMessage) {
			if(WriteEvent != null) WriteEvent(CreateRow(GetSource(1), Type.Warning, argLevel, "    ", argMessage));
		}

		public static void WriteError(string argMessage) {
			if(WriteEvent != null) WriteEvent(CreateRow(GetSource(1), Type.Error, 0, "    ", argMessage));
		}

		/// <summary>
		/// Logged under code "0003", one loaded assembly per line.
		/// </summary>
		public static void WriteAssemblyInfo() {
			var sb = new StringBuilder();
			sb.AppendLine("Assemblies:");
			foreach(var a in AppDomain.CurrentDomain.GetAssemblies())
				sb.AppendLine("  " + a.FullName);
			WriteInfo(2, "0003", sb.ToString(), false);
		}

		/// <summary>
		/// Writes up to six info rows with fixed codes "0000", "0001" and "0002", then two codes
		/// built from argProgramCode. For example, 'A' gives "A000" and "A001", because char +
		/// string concatenates as text.
		/// </summary>
		public static void WriteSystemInfo(ApplicationSettingsBase argSettings, char argProgramCode) {
			var sb = new StringBuilder();
			sb.Append("CommandLine='");
			sb.Append(Environment.CommandLine);
			sb.Append("'\n");
			sb.Append("CurrentDirectory='");
			sb.Append(Environment.CurrentDirectory);
			sb.Append("'\n");
			sb.Append("ComputerName='");
			sb.Append(Environment.MachineName);
			sb.Append("'\n");
			sb.Append("OSVersion='");
			sb.Append(Environment.OSVersion);
			sb.Append("'\n");
			sb.Append("CLRVersion='");
			sb.Append(Environment.Version);
			sb.Append("'\n");
			WriteInfo(2, "0000", sb.ToString(), false);
			sb = new StringBuilder();
			sb.Append("Drives:\n");
			DriveInfo[] diArr = DriveInfo.GetDrives();
			foreach(var di in diArr) {
				// Removable drives are left out completely.
				if(di.DriveType == DriveType.Removable) {
					continue;
				}
				sb.AppendFormat("Drive {0}\n", di.Name);
				sb.AppendFormat("  Type: {0}\n", di.DriveType);
				// CD-ROM and not-ready drives get only their name and type, because DriveInfo
				// throws when label or space is read from a drive that is not ready.
				if((di.DriveType == DriveType.CDRom) || (!di.IsReady)) {
					continue;
				}
				sb.AppendFormat("  Volume label: {0}\n", di.VolumeLabel);
				sb.AppendFormat("  File system: {0}\n", di.DriveFormat);
				sb.AppendFormat("  Available space to current user:{0} bytes\n", di.AvailableFreeSpace);
				sb.AppendFormat("  Total available space:          {0} bytes\n", di.TotalFreeSpace);
				sb.AppendFormat("  Total size of drive:            {0} bytes\n", di.TotalSize);
			}
			WriteInfo(2, "0001", sb.ToString(), false);
			sb = new StringBuilder();
			sb.Append("Environment variables:\n");
			foreach(System.Collections.DictionaryEntry de in Environment.GetEnvironmentVariables()) {
				sb.Append("  ");
				sb.Append(de.Key);
				sb.Append("='");
				sb.Append(de.Value);
				sb.Append("'\n");
			}
			WriteInfo(2, "0002", sb.ToString(), false);
			sb = new StringBuilder();
			sb.AppendLine("Settings:");
			// Each call reads the configuration path for one user level, so the row shows where
			// machine, roaming and local settings would be stored.
			sb.AppendLine("File (None): " + ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).FilePath);
			sb.AppendLine("File (PerUserRoaming): " + ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoaming).FilePath);
			sb.AppendLine("File (PerUserRoamingAndLocal): " + ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal).FilePath);
			foreach(SettingsProperty sp in argSettings.Properties) {
				sb.Append("  ");
				sb.Append(sp.Name);
				sb.Append("='");
				sb.Append(argSettings[sp.Name].ToString());
				sb.Append("'\n");
			}
			WriteInfo(2, argProgramCode + "000", sb.ToString(), false);
			sb = new StringBuilder();
			sb.AppendLine("Loaded assemblies:");
			WriteInfo(2, argProgramCode + "001", sb.ToString(), false);
		}

		/// <summary>
		/// A new client is built on each call, with the binding set in code and not read from
		/// app.config. The endpoint comes from the LogWebServiceURL environment variable when it is
		/// set, and otherwise from the fixed default.
		/// </summary>
		public static LogSoapClient GetWebServiceClient() {
			var b = new System.ServiceModel.BasicHttpBinding();
			b.SendTimeout = TimeSpan.FromMinutes(1);
			b.OpenTimeout = TimeSpan.FromMinutes(1);
			b.CloseTimeout = TimeSpan.FromMinutes(1);
			b.ReceiveTimeout = TimeSpan.FromMinutes(10);
			b.AllowCookies = false;
			b.BypassProxyOnLocal = false;
			b.HostNameComparisonMode = HostNameComparisonMode.StrongWildcard;
			b.MessageEncoding = WSMessageEncoding.Text;
			b.TextEncoding = System.Text.Encoding.UTF8;
			b.TransferMode = TransferMode.Buffered;
			b.UseDefaultWebProxy = true;
			b.MaxReceivedMessageSize = 1048576; // 1MB == (1024^2 = 1048576 B)
			return new LogSoapClient(b, new EndpointAddress(Environment.GetEnvironmentVariable("LogWebServiceURL") ?? "http://www.logservice.example/toolbox/log.asmx"));
		}

		///////////////////////////////////////////////////////

		public class WebServiceWriter : IDisposable {

			private bool disposed;

			private Thread thread;
			private bool stopSignal;
			/// <summary>
			/// Shared between callers of Write, which add rows, and the writer thread, which sends
			/// and removes them.
			/// </summary>
			private BlockingQueue<Row> queue = new BlockingQueue<Row>();

			/// <summary>
			/// The thread starts in the constructor, so Write accepts rows as soon as the object
			/// exists.
			/// </summary>
			public WebServiceWriter() {
				thread = new Thread(WriterThread);
				thread.Name = "LogWebServiceWriterThread";
				thread.Start();
			}

			~WebServiceWriter() {
				Dispose(false);
			}

			public void Dispose() {
				Dispose(true);
				GC.SuppressFinalize(this);
			}

			/// <summary>
			/// Only the disposing path stops the thread; called from the finalizer it does nothing
			/// and leaves disposed false. The 1200 ms join gives the thread time to leave a 1000 ms
			/// Wait or Sleep and see stopSignal before Abort is used.
			/// </summary>
			public void Dispose(bool argDisposing) {
				if(disposed) return;
				if(argDisposing && (thread != null)) {
					stopSignal = true;
					if(thread.IsAlive) thread.Join(1200);
					if(thread.IsAlive) thread.Abort();
					thread = null;
					disposed = true;
				}
			}

			/// <summary>
			/// The outer loop obtains a client and retries every 3 seconds if building it fails.
			/// The inner loop keeps using that client until a send fails, and the break then
			/// returns to the outer loop for a fresh client.
			/// </summary>
			private void WriterThread() {
				DateTime iWriterRestartDateTime = DateTime.Now;
				// The starting date lies far in the past, so the computer is registered on the
				// first pass and then again after at least 15 minutes have gone by.
				DateTime iRegisterComputerDateTime = new DateTime(1900, 1, 1);
				int iErrorCount = 0;
				while(!stopSignal) {
					LogSoapClient wsc;
					try {
						wsc = GetWebServiceClient();
					} catch(Exception e) {
						Log.WriteInfo("Hiba a log web service-hez való kapcsolódás közben: " + e.ToString(), false);
						Thread.Sleep(3000);
						continue;
					}
					while(!stopSignal) {
						try {
							if((DateTime.Now - iRegisterComputerDateTime).TotalMinutes > 15) {
								try {
									wsc.RegisterComputer(Utils.GetCustomerId(), Utils.GetComputerGuidString(), Utils.GetFQDN(), "");
								} catch(Exception e) {
									// The timestamp below is advanced even after a failure, so
									// registration is retried 15 minutes later, not on every row.
									// If a WriteEvent subscriber forwards rows to this writer,
									// this warning is itself queued here.
									Log.WriteWarning(1, "Hiba a számítógép regisztrálása közben: " + e.ToString(), false);
								}
								iRegisterComputerDateTime = DateTime.Now;
							}
							if(queue.Wait(1000)) {
								// The row is read before the send and removed only after WriteLog2
								// returns, so a failed send leaves it at the head for the retry.
								var row = queue.PeekWithoutWait();
								wsc.WriteLog2(Utils.GetComputerGuidString(), row.DateTime, row.Program, row.Source, (int) row.Type, row.Level, row.Code, row.Message);
								queue.Dequeue();
								// The pause limits sending to about one row per second: 60 queued
								// rows take at least a minute to drain.
								if(!stopSignal) Thread.Sleep(1000);
								// The error count is cleared only after a successful send that
								// comes more than ten minutes after the last reset, so failures
								// between resets add up.
								if((DateTime.Now - iWriterRestartDateTime).TotalMinutes > 10) {
									iErrorCount = 0;
									iWriterRestartDateTime = DateTime.Now;
								}
							}
						} catch(ThreadAbortException) {
							stopSignal = true;
						} catch(Exception) {
							// Errors are counted, and more than five within the ten-minute window
							// set stopSignal, which ends both loops; after that Write silently
							// drops rows because the thread is no longer alive. Otherwise the row
							// is sent again after 3 seconds through a new client.
							iErrorCount++;
							if(iErrorCount > 5) stopSignal = true;
							else {
								Thread.Sleep(3000);
								break;
							}
						}
					}
				}
			}

			/// <summary>
			/// Rows are dropped after Dispose, where thread is null, or after the thread has
			/// stopped itself.
			/// </summary>
			public void Write(Row argRow) {
				if(thread == null || !thread.IsAlive) return;
				queue.Enqueue(argRow);
			}

		}

		///////////////////////////////////////////////////////

		public class Row {

			/// <summary>
			/// Set only by the nine-argument constructor; rows built by the other constructors have
			/// ID 0.
			/// </summary>
			public readonly int ID;
			public readonly DateTime DateTime;
			public readonly string Computer;
			public readonly string Program;
			public readonly string Source;
			public readonly Type Type;
			public readonly int Level;
			public readonly string Code;
			public readonly string Message;

			public Row() {
			}

			public Row(int argId, DateTime argDateTime, string argComputer, string argProgram, string argSource, Type argType, int argLevel, string argCode, string argMessage) {
				ID = argId;
				DateTime = argDateTime;
				Computer = argComputer;
				Program = argProgram;
				Source = argSource;
				Type = argType;
				Level = argLevel;
				Code = argCode;
				Message = argMessage;
			}

			/// <summary>
			/// Stamps the row with local time when it is created, not when a writer later sends it.
			/// </summary>
			public Row(string argComputer, string argProgram, string argSource, Type argType, int argLevel, string argCode, string argMessage) {
				DateTime = DateTime.Now;
				Computer = argComputer;
				Program = argProgram;
				Source = argSource;
				Type = argType;
				Level = argLevel;
				Code = argCode;
				Message = argMessage;
			}

		}

		///////////////////////////////////////////////////////

		public class FileWriter : IDisposable {

			private bool disposed;

			private Thread thread;
			private bool stopSignal;

			private string fileName;
			private string fileMask;
			private string senderEmail;
			private string recipientEmail;
			private BlockingQueue<Row> queue = new BlockingQueue<Row>();

			public FileWriter(string argFileName, string argFileMask, string argSenderEmail, string argRecipientEmail) {
				fileName = argFileName;
				fileMask = argFileMask;
				senderEmail = argSenderEmail;
				recipientEmail = argRecipientEmail;
				thread = new Thread(WriterThread);
				thread.Name = "LogFileWriterThread";
				thread.Start();
			}

			~FileWriter() {
				Dispose(false);
			}

			public void Dispose() {
				Dispose(true);
				GC.SuppressFinalize(this);
			}

			public void Dispose(bool argDisposing) {
				if(disposed) return;
				if(argDisposing && (thread != null)) {
					stopSignal = true;
					if(thread.IsAlive) thread.Join(1200);
					if(thread.IsAlive) thread.Abort();
					thread = null;
					disposed = true;
				}
			}

			/// <summary>
			/// Each row becomes one line of tab-separated fields: timestamp, computer, program,
			/// source, type name, level and message, followed by a trailing tab. Code is not
			/// written. Tabs, line feeds and carriage returns in the message become the
			/// two-character sequences \t, \n and \r, so "a\tb" is stored as a, backslash, t, b.
			/// This keeps each row on a single line.
			/// </summary>
			private void WriterThread() {
				DateTime iWriterRestartDateTime = DateTime.Now;
				int iErrorCount = 0;
				while(!stopSignal) {
					try {
						if(queue.Wait(1000)) {
							var row = queue.PeekWithoutWait();
							var iSb = new StringBuilder();
							iSb.Append(row.DateTime.Year);
							iSb.Append('-');
							// Month, day, hour, minute and second are zero-padded to two digits
							// and milliseconds to three; the year is not padded.
							iSb.Append(row.DateTime.Month.ToString("00"));
							iSb.Append('-');
							iSb.Append(row.DateTime.Day.ToString("00"));
							iSb.Append(' ');
							iSb.Append(row.DateTime.Hour.ToString("00"));
							iSb.Append(':');
							iSb.Append(row.DateTime.Minute.ToString("00"));
							iSb.Append(':');
							iSb.Append(row.DateTime.Second.ToString("00"));
							iSb.Append('.');
							iSb.Append(row.DateTime.Millisecond.ToString("000"));
							iSb.Append('\t');
							iSb.Append(row.Computer);
							iSb.Append('\t');
							iSb.Append(row.Program);
							iSb.Append('\t');
							iSb.Append(row.Source);
							iSb.Append('\t');
							iSb.Append(row.Type.ToString());
							iSb.Append('\t');
							iSb.Append(row.Level);
							iSb.Append('\t');
							foreach(char c in row.Message) {
								switch(c) {
								case '\t':
									iSb.Append("\\t");
									continue;
								case '\n':
									iSb.Append("\\n");
									continue;
								case '\r':
									iSb.Append("\\r");
									continue;
								}
								iSb.Append(c);
							}
							iSb.Append('\t');
							iSb.AppendLine();
							// The file is opened, appended to and closed for every row, and is
							// created if it does not exist.
							File.AppendAllText(fileName, iSb.ToString(), Encoding.UTF8);
							queue.Dequeue();
							if(!stopSignal) Thread.Sleep(1000);
							// Same reset rule as in WebServiceWriter: the count clears only on a
							// success more than ten minutes after the last reset.
							if((DateTime.Now - iWriterRestartDateTime).TotalMinutes > 10) {
								iErrorCount = 0;
								iWriterRestartDateTime = DateTime.Now;
							}
						}
					} catch(ThreadAbortException) {
						stopSignal = true;
					} catch(Exception) {
						// The row stays queued and is written again after 3 seconds.
						iErrorCount++;
						if(iErrorCount > 5) stopSignal = true;
						else Thread.Sleep(3000);
					}
				}
			}

			public void Write(Row argRow) {
				if(thread == null || !thread.IsAlive) return;
				queue.Enqueue(argRow);
			}

		}

		///////////////////////////////////////////////////////

		public class SQLWriter : IDisposable {

			private bool disposed;
			private bool stopSignal;
			private string connectionString;
			private Thread thread;
			private BlockingQueue<Row> queue = new BlockingQueue<Row>();

			/// <summary>
			/// Unlike the other writers, this thread is started without a name.
			/// </summary>
			public SQLWriter(string argConnectionString) {
				connectionString = argConnectionString;
				thread = new Thread(WriterThread);
				thread.Start();
			}

			~SQLWriter() {
				Dispose(false);
			}

			public void Dispose() {
				Dispose(true);
				GC.SuppressFinalize(this);
			}

			public void Dispose(bool argDisposing) {
				if(disposed) return;
				if(argDisposing && (thread != null)) {
					stopSignal = true;
					if(thread.IsAlive) thread.Join(1200);
					if(thread.IsAlive) thread.Abort();
					thread = null;
					disposed = true;
				}
			}

			private void WriterThread() {
				DateTime iWriterRestartDateTime = DateTime.Now;
				int iErrorCount = 0;
				while(!stopSignal) {
					try {
						if(queue.Wait(1000)) {
							var row = queue.PeekWithoutWait();
							// A new connection is opened for each row and closed by the using
							// block, even when ExecuteNonQuery throws.
							using(var iCon = new System.Data.SqlClient.SqlConnection(connectionString)) {
								iCon.Open();
								var iCmd = new System.Data.SqlClient.SqlCommand();
								iCmd.Connection = iCon;
								iCmd.CommandText = "log_insert";
								iCmd.CommandType = System.Data.CommandType.StoredProcedure;
								iCmd.Parameters.AddWithValue("@datetime", row.DateTime);
								iCmd.Parameters.AddWithValue("@computer", row.Computer);
								iCmd.Parameters.AddWithValue("@program", row.Program);
								iCmd.Parameters.AddWithValue("@source", row.Source);
								// Type is passed as the enum value, and Code is not sent to
								// log_insert.
								iCmd.Parameters.AddWithValue("@type", row.Type);
								iCmd.Parameters.AddWithValue("@level", row.Level);
								iCmd.Parameters.AddWithValue("@message", row.Message);
								iCmd.ExecuteNonQuery();
							}
							queue.Dequeue();
							if(!stopSignal) Thread.Sleep(1000);
							if((DateTime.Now - iWriterRestartDateTime).TotalMinutes > 10) {
								iErrorCount = 0;
								iWriterRestartDateTime = DateTime.Now;
							}
						}
					} catch(ThreadAbortException) {
						stopSignal = true;
					} catch(Exception) {
						// The row stays queued and is written again after 3 seconds.
						iErrorCount++;
						if(iErrorCount > 5) stopSignal = true;
						else Thread.Sleep(3000);
					}
				}
			}

			public void Write(Row argRow) {
				if(thread == null || !thread.IsAlive) return;
				queue.Enqueue(argRow);
			}

		}

		///////////////////////////////////////////////////////

		public enum Type { Info = 0, Warning = 1, Error = 2 };

		///////////////////////////////////////////////////////

		public abstract class Reader {
			
			/// <summary>
			/// Set by any of the three filter setters when a value actually changes; assigning the
			/// current value leaves it untouched. Derived readers can check it to know that Rows
			/// must be reloaded.
			/// </summary>
			protected bool filterChanged;

			/// <summary>
			/// -1 is the starting value, outside the Log.Type values 0 to 2.
			/// </summary>
			protected int type = -1;
			public int Type {
				get { return type; }
				set {
					if(type == value) return;
					type = value;
					filterChanged = true;
				}
			}

			protected string fromDateTime = "";
			public string FromDateTime {
				get { return fromDateTime; }
				set {
					if(fromDateTime == value) return;
					fromDateTime = value;
					filterChanged = true;
				}
			}

			protected string toDateTime = "";
			public string ToDateTime {
				get { return toDateTime; }
				set {
					if(toDateTime == value) return;
					toDateTime = value;
					filterChanged = true;
				}
			}

			protected string computer = "";
			protected string program = "";

			/// <summary>
			/// The field is readonly but the list itself is not, so derived readers fill and clear
			/// it in place.
			/// </summary>
			public readonly List<Row> Rows = new List<Row>();

		}

	}

}
