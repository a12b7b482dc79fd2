/*
 * Defines an install step and the report it fills in. Do expects a Report that already holds one
 * Row per command, matched by the command's Id; it binds that row, the package directory, the
 * variables and the publish callback, marks the row started, runs the subclass's OnDo and stamps
 * the end time. Subclasses expand their paths through ExpandEnvironmentVariables and call Publish
 * after changing their row so clients see the progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;
using GalbeMex.Diag;

namespace GalbeMex.Toolbox.Installer
{
	[Serializable]
	[XmlInclude(typeof(Commands.DeleteDirectories))]
	[XmlInclude(typeof(Commands.InstallDotNetDlls))]
	[XmlInclude(typeof(Commands.CopyFiles))]
	[XmlInclude(typeof(Commands.InstallService))]
	[XmlInclude(typeof(Commands.StartProcess))]
	[XmlInclude(typeof(Commands.StartService))]
	[XmlInclude(typeof(Commands.StopProcess))]
	[XmlInclude(typeof(Commands.StopService))]
	[XmlInclude(typeof(Commands.WriteFile))]
	[XmlInclude(typeof(Commands.DeleteFiles))]
	[XmlInclude(typeof(Commands.CreateDirectories))]
	[XmlInclude(typeof(Commands.CreateIcon))]
	[XmlInclude(typeof(Commands.InstallComDlls))]
	public class Command
	{
		/// <summary>
		/// Id is left out of the XML, so a command read back from XML takes a fresh number from the
		/// counter instead of a stored one, and rows must be matched against the Id of the instance
		/// that actually runs.
		/// </summary>
		[XmlIgnore]
		public int Id
		{
			get
			{
				return this.id;
			}
		}
		/// <summary>
		/// Each instance takes the next counter value when it is constructed: the first command in
		/// the process gets 1, the second 2, and so on.
		/// </summary>
		private int id = nextId++;
		private static int nextId = 1;
		[XmlAttribute]
		public string Description { get; set; }

		/// <summary>
		/// Do sets these before OnDo runs, so subclasses can rely on them only inside OnDo.
		/// </summary>
		protected string packageDirectory;
		protected Report.Row reportRow;
		protected Dictionary<string, string> environmentVariables;
		//Commands may call this function to publish pogress to clients.
		private Action publishAction;

		/// <summary>
		/// Subclasses put the step's work here and must set Finished and Percent on the row
		/// themselves, since Do only sets InProgress and Error.
		/// </summary>
		public virtual void OnDo()
		{
		}

		public Report.Row Do(string argPackageDirectory, Report argReport, Dictionary<string, string> argEnvironmentVariables, Action argPublishAction)
		{
			this.packageDirectory = argPackageDirectory;
			// First throws when no row has this Id, and because this runs before the try, the
			// exception reaches the caller of Do with no timestamps written.
			this.reportRow = argReport.Rows.First(r => r.CommandId == this.Id);
			this.environmentVariables = argEnvironmentVariables;
			this.publishAction = argPublishAction;

			this.reportRow.Started = DateTime.Now;
			this.reportRow.Status = Report.Row.StatusEnum.InProgress;

			// Any exception from OnDo is caught here and turned into an Error status plus a
			// message, so Do itself does not throw for failures inside OnDo.
			try
			{
				Log.WriteInfo("Frissítési parancs: " + this.GetType().Name, false);
				this.OnDo();
			}
			catch (Exception ex)
			{
				this.reportRow.Status = Report.Row.StatusEnum.Error;
				this.reportRow.AddMessage("Hiba a frissítési parancs ('" + this.Description + "') végrehajtása közben: " + ex.ToString());
			}
			// Ended is stamped on success and failure alike; a row whose OnDo returned without
			// setting a status stays InProgress.
			this.reportRow.Ended = DateTime.Now;

			return this.reportRow;
		}

		/// <summary>
		/// Replaces environment variables and package variables in the string argSource.
		/// </summary>
		protected string ExpandEnvironmentVariables(string argSource)
		{
			// System variables are expanded first, and names the process does not define are left
			// as %name% text, which lets the package variables below still find them.
			string result = Environment.ExpandEnvironmentVariables(argSource);
			string resultLower = result.ToLower();

			foreach (string variableName in this.environmentVariables.Keys)
			{
				// Matching ignores case: the lower-cased placeholder is searched in a lower-cased
				// copy and the index is applied to the original. Example: "%PKG%\bin" with
				// variable pkg = "C:\x" finds "%pkg%" at 0, removes 5 characters and inserts the
				// value, giving "C:\x\bin".
				string placeHolder = '%' + variableName.ToLower() + '%';
				int position = resultLower.IndexOf(placeHolder);

				// Every occurrence is replaced; the search goes on after the inserted value.
				while (position >= 0)
				{
					result = result.Remove(position, placeHolder.Length);
					result = result.Insert(position, this.environmentVariables[variableName]);
					// The lower-cased copy is rebuilt after each replacement changes the length,
					// so later indexes still line up with result.
					resultLower = result.ToLower();
					position = resultLower.IndexOf(placeHolder, position + this.environmentVariables[variableName].Length);
				}
			}

			return result;
		}

		protected void Publish()
		{
			this.publishAction();
		}
	}

	//Ebben tároljuk minden komponens telepítésének a jelenlegi állapotát.
	[DataContract]
	public class Report
	{
		[XmlType("ReportStatusEnum")]
		public enum StatusEnum
		{
			None,
			InProgress,
			Finished,
			Error,
		}

		[DataMember]
		public Guid Guid { get; set; }
		[DataMember]
		public string Name { get; set; }
		[DataMember]
		public List<Row> Rows { get; set; }
		[DataMember]
		public StatusEnum Status { get; set; }

		/// <summary>
		/// A new report starts with its own Guid, status None and an empty row list.
		/// </summary>
		public Report()
		{
			this.Guid = Guid.NewGuid();
			this.Status = StatusEnum.None;
			this.Rows = new List<Row>();
		}

		[DataContract]
		public class Row
		{
			[XmlType("RowStatusEnum")]
			public enum StatusEnum
			{
				None,
				InProgress,
				Finished,
				Error,
			}

			private Guid guid = Guid.NewGuid();
			[DataMember]
			public Guid Guid
			{
				get
				{
					return this.guid;
				}
				set
				{
					this.guid = value;
				}
			}

			/// <summary>
			/// CommandId is not a data member, so data contract serialization does not carry it;
			/// only the constructor taking a command id sets it.
			/// </summary>
			private readonly int commandId;
			public int CommandId
			{
				get
				{
					return this.commandId;
				}
			}

			private string description;
			[DataMember]
			public string Description
			{
				get
				{
					return this.description;
				}
				set
				{
					this.description = value;
				}
			}

			[DataMember]
			public List<Message> Messages
			{
				get;
				set;
			}

			private DateTime started;
			[DataMember]
			public DateTime Started
			{
				get
				{
					return this.started;
				}
				set
				{
					this.started = value;
				}
			}

			private DateTime ended;
			[DataMember]
			public DateTime Ended
			{
				get
				{
					return this.ended;
				}
				set
				{
					this.ended = value;
				}
			}

			private StatusEnum status;
			[DataMember]
			public StatusEnum Status
			{
				get
				{
					return this.status;
				}
				set
				{
					this.status = value;
				}
			}

			/// <summary>
			/// Display text for the status; None gives an empty string.
			/// </summary>
			public string StatusString
			{
				get
				{
					switch (this.Status)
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

			/// <summary>
			/// Commands treat this as 0 to 100 and set it to 100 when they finish.
			/// </summary>
			private float percent;
			[DataMember]
			public float Percent
			{
				get
				{
					return this.percent;
				}
				set
				{
					this.percent = value;
				}
			}

			public Row()
			{
				this.Messages = new List<Message>();
			}

			public Row(int argCommandId, string argDescription)
			{
				this.commandId = argCommandId;
				this.description = argDescription;
				this.Messages = new List<Message>();
			}

			public void AddMessage(string argText)
			{
				this.Messages.Add(new Message(argText));
			}

			public class Message
			{
				private Guid guid;
				private DateTime dateTime;
				private string text;

				[DataMember]
				[XmlAttribute]
				public Guid Guid
				{
					get { return this.guid; }
					set { this.guid = value; }
				}

				[DataMember]
				[XmlAttribute]
				public DateTime DateTime
				{
					get { return this.dateTime; }
					set { this.dateTime = value; }
				}

				[DataMember]
				[XmlAttribute]
				public string Text
				{
					get { return this.text; }
					set { this.text = value; }
				}

				public Message()
				{
				}

				/// <summary>
				/// Each message gets its own Guid and the local time it was created.
				/// </summary>
				public Message(string argText)
				{
					this.dateTime = DateTime.Now;
					this.text = argText;
					this.guid = Guid.NewGuid();
				}
			}
		}
	}
}
