/*
 * Runs installer commands and records their progress in a report. Each Command takes an Id from a
 * static counter when it is constructed. Do finds the report row with that Id, stamps its start
 * and end times, and calls the subclass's OnDo, turning any exception into an Error status with a
 * message. Commands expand %NAME% tokens in their settings, first through the system environment
 * and then through the package's own variables. Report, its Rows and their Messages raise the
 * report's revision counter when they change, and rows also keep their own counter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using GalbeMex.Diag;

namespace GalbeMex.Toolbox.Installer
{
	[Serializable]
	[XmlInclude(typeof(Commands.CreateIcon))]
	[XmlInclude(typeof(Commands.InstallDotNetDlls))]
	[XmlInclude(typeof(Commands.InstallService))]
	[XmlInclude(typeof(Commands.StartProcess))]
	[XmlInclude(typeof(Commands.CopyFiles))]
	[XmlInclude(typeof(Commands.StartService))]
	[XmlInclude(typeof(Commands.StopProcess))]
	[XmlInclude(typeof(Commands.StopService))]
	[XmlInclude(typeof(Commands.WriteFile))]
	[XmlInclude(typeof(Commands.DeleteDirectories))]
	[XmlInclude(typeof(Commands.CreateDirectories))]
	[XmlInclude(typeof(Commands.DeleteFiles))]
	[XmlInclude(typeof(Commands.InstallComDlls))]
	public class Command
	{
		#region IdStuff

		/// <summary>
		/// The Id is assigned at construction, including when the XML serializer creates the
		/// object, because Id is not serialized. A report's rows must therefore be built from the
		/// same in-memory command instances.
		/// </summary>
		private int id = nextId++;
		[XmlIgnore]
		public int Id
		{
			get { return id; }
		}
		static int nextId = 1;

		#endregion

		[XmlAttribute]
		public string Description { get; set; }

		virtual public void OnDo()
		{
		}

		protected string packageDirectory;
		protected Report.Row reportRow;
		protected Dictionary<string, string> environmentVariables;

		/// <summary>
		/// The packageDirectory, reportRow and environmentVariables fields are only set here, so
		/// OnDo and ExpandEnvironmentVariables rely on being called from within Do.
		/// </summary>
		public Report.Row Do(string argPackageDirectory, Report argReport, Dictionary<string, string> argEnvironmentVariables)
		{
			packageDirectory = argPackageDirectory;
			// First throws if the report has no row with this command's Id. This lookup sits
			// outside the try, so that exception reaches the caller and the row is left untouched.
			reportRow = (from r in argReport.Rows where r.CommandId == Id select r).First();
			environmentVariables = argEnvironmentVariables;

			reportRow.Started = DateTime.Now;
			reportRow.Status = Report.Row.StatusEnum.InProgress;

			try
			{
				Log.WriteInfo("Frissítési parancs: " + GetType().Name, false);

				// Subclasses set the Finished status themselves; if OnDo returns without doing so,
				// the row stays InProgress.
				OnDo();
			}
			catch (Exception error)
			{
				reportRow.Status = Report.Row.StatusEnum.Error;
				reportRow.AddMessage(String.Format("Hiba a frissítési parancs ('{0}') végrehajtása közben: {1}", Description, error.ToString()));
			}

			reportRow.Ended = DateTime.Now;

			return reportRow;
		}

		/// <summary>
		/// The system expansion runs first; the package variables are then matched
		/// case-insensitively. Every occurrence of each key is replaced, so "%A%\%A%" gives the
		/// value twice.
		/// </summary>
		protected string ExpandEnvironmentVariables(string argSource)
		{
			string ret = Environment.ExpandEnvironmentVariables(argSource);
			string lowerNormal = ret.ToLower();
			string lower;
			int index;

			foreach (string key in environmentVariables.Keys)
			{
				lower = String.Format("%{0}%", key.ToLower());

				// Searching a lowercased copy while editing the original keeps the match
				// case-insensitive and keeps the inserted value's own case intact.
				index = lowerNormal.IndexOf(lower);

				while (index >= 0)
				{
					ret = ret.Remove(index, lower.Length);
					ret = ret.Insert(index, environmentVariables[key]);
					lowerNormal = ret.ToLower();
					// The search resumes just after the inserted value. So a value that contains
					// its own token, such as key A with value %A%, is not expanded again, and the
					// loop ends.
					index = lowerNormal.IndexOf(lower, index + environmentVariables[key].Length);
				}
			}

			return ret;
		}
	}

	[Serializable]
	public class Report
	{
		public Report()
		{
		}

		public Report(string argName)
		{
			name = argName;
			Status = StatusEnum.None;
		}

		Guid guid = Guid.NewGuid();
		public Guid Guid
		{
			get { return guid; }
			set { guid = value; }
		}

		int revision;
		public int Revision
		{
			get { return revision; }
		}

		string name;
		public string Name
		{
			get { return name; }
		}

		List<Row> rows = new List<Row>();
		public List<Row> Rows
		{
			get { return rows; }
		}

		[XmlType("ReportStatusEnum")]
		public enum StatusEnum
		{
			None,
			InProgress,
			Finished,
			Error
		}

		StatusEnum status;
		public StatusEnum Status
		{
			get { return status; }
			set
			{
				status = value;
				// Every status assignment counts as a change, even one that sets the same value
				// again.
				revision++;
			}
		}

		[Serializable]
		public class Row
		{
			public Row()
			{
			}

			/// <summary>
			/// Rows and messages write to the parent's private revision field, which they can do
			/// because they are nested in Report; a null report just skips that increment.
			/// </summary>
			public Row(Report argReport)
			{
				++revision;
				this.report = argReport;

				if (this.report != null) this.report.revision++;
			}

			public Row(Report argReport, int argCommandId, string argDescription)
			{
				++revision;
				this.commandId = argCommandId;
				this.report = argReport;

				if (this.report != null) this.report.revision++;

				this.description = argDescription;
			}

			int revision;
			public int Revision
			{
				get { return revision; }
			}

			Guid guid = Guid.NewGuid();
			public Guid Guid
			{
				get { return guid; }
				set { guid = value; }
			}

			readonly int commandId;
			public int CommandId
			{
				get { return commandId; }
			}

			Report report;
			string description;
			public string Description
			{
				get { return description; }
				set
				{
					description = value;
					if (this.report != null) this.report.revision++;
				}
			}

			DateTime started;
			DateTime ended;

			List<Message> messages = new List<Message>();

			[Serializable]
			public class Message
			{
				Guid guid;
				Report report;
				DateTime dateTime;
				string text;

				public Message()
				{
				}

				public Message(Report argReport, string argText)
				{
					this.report = argReport;

					if (this.report != null) this.report.revision++;

					this.dateTime = DateTime.Now;
					this.text = argText;

					guid = Guid.NewGuid();
				}

				[XmlAttribute]
				public Guid Guid
				{
					get { return guid; }
					set { guid = value; }
				}

				[XmlAttribute]
				public DateTime DateTime
				{
					get { return dateTime; }
					set
					{
						dateTime = value;
						if (report != null) this.report.revision++;
					}
				}

				[XmlAttribute]
				public string Text
				{
					get { return text; }
					set
					{
						text = value;
						if (report != null) this.report.revision++;
					}
				}
			}

			public List<Message> Messages
			{
				get { return messages; }
			}

			/// <summary>
			/// The new message is given the row's report, so adding it raises both the row's and
			/// the report's revisions.
			/// </summary>
			public void AddMessage(string argText)
			{
				++revision;
				messages.Add(new Message(report, argText));
			}

			public DateTime Started
			{
				get { return started; }
				set
				{
					started = value;
					if (this.report != null) this.report.revision++;
					++revision;
				}
			}

			public DateTime Ended
			{
				get { return ended; }
				set
				{
					ended = value;
					if (this.report != null) this.report.revision++;
					++revision;
				}
			}

			[XmlType("RowStatusEnum")]
			public enum StatusEnum
			{
				None,
				InProgress,
				Finished,
				Error
			}

			StatusEnum status;
			public StatusEnum Status
			{
				get { return status; }
				set
				{
					status = value;
					if (this.report != null) this.report.revision++;
					++revision;
				}
			}

			/// <summary>
			/// None, and any value not listed, give an empty string.
			/// </summary>
			public string StatusString
			{
				get
				{
					switch (Status)
					{
						case StatusEnum.InProgress:
							return "Folyamatban";
						case StatusEnum.Finished:
							return "Kész";
						case StatusEnum.Error:
							return "Hiba";
						default:
							return "";
					}
				}
			}

			float percent;
			public float Percent
			{
				get { return percent; }
				set
				{
					percent = value;
					if (this.report != null) this.report.revision++;
					++revision;
				}
			}
		}
	}
}
