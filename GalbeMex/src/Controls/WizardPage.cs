/*
 * A wizard step panel that stores its header text and the visibility, enabled state and caption of
 * the previous, next and cancel buttons. Each property setter returns early when the value is
 * unchanged; otherwise it stores the value and asks the hosting Wizard or Wizard2 form to refresh
 * its controls. Virtual hooks let subclasses react to showing, cancelling and the button clicks,
 * and the base cancel hook closes the hosting form.
 */
using System;
using System.Windows.Forms;

namespace GalbeMex.Controls
{
	public class WizardPage : Panel
	{
		#region Member vars

		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Starts as null until a header is assigned.
		/// </summary>
		private string formHeaderText;
		private bool prevButtonVisible = true;
		private bool prevButtonEnabled = true;
		/// <summary>
		/// In Windows Forms button text, the ampersand marks the following letter as the access
		/// key.
		/// </summary>
		private string prevButtonText = "< &Előző";
		private bool nextButtonVisible = true;
		private bool nextButtonEnabled = true;
		private string nextButtonText = "&Következő >";
		private bool cancelButtonVisible = true;
		private bool cancelButtonEnabled = true;
		private string cancelButtonText = "&Mégsem";

		#endregion

		public WizardPage()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			// Owned components are released only on explicit disposal, not when called from a
			// finalizer.
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = AutoScaleMode.Font;
		}

		#region Properties

		public string FormHeaderText
		{
			get { return this.formHeaderText; }
			set
			{
				// Skipping equal values avoids a needless refresh of the parent; string equality
				// here compares content.
				if (this.formHeaderText == value) return;
				this.formHeaderText = value;
				this.ParentUpdate();
			}
		}

		public bool PrevButtonVisible
		{
			get { return this.prevButtonVisible; }
			set
			{
				if (this.prevButtonVisible == value) return;
				this.prevButtonVisible = value;
				this.ParentUpdate();
			}
		}

		public bool PrevButtonEnabled
		{
			get { return this.prevButtonEnabled; }
			set
			{
				if (this.prevButtonEnabled == value) return;
				this.prevButtonEnabled = value;
				this.ParentUpdate();
			}
		}

		public string PrevButtonText
		{
			get { return this.prevButtonText; }
			set
			{
				if (this.prevButtonText == value) return;
				this.prevButtonText = value;
				this.ParentUpdate();
			}
		}

		public bool NextButtonVisible
		{
			get { return this.nextButtonVisible; }
			set
			{
				if (this.nextButtonVisible == value) return;
				this.nextButtonVisible = value;
				this.ParentUpdate();
			}
		}

		public bool NextButtonEnabled
		{
			get { return this.nextButtonEnabled; }
			set
			{
				if (this.nextButtonEnabled == value) return;
				this.nextButtonEnabled = value;
				this.ParentUpdate();
			}
		}

		public string NextButtonText
		{
			get { return this.nextButtonText; }
			set
			{
				if (this.nextButtonText == value) return;
				this.nextButtonText = value;
				this.ParentUpdate();
			}
		}

		public bool CancelButtonVisible
		{
			get { return this.cancelButtonVisible; }
			set
			{
				if (this.cancelButtonVisible == value) return;
				this.cancelButtonVisible = value;
				this.ParentUpdate();
			}
		}

		public bool CancelButtonEnabled
		{
			get { return this.cancelButtonEnabled; }
			set
			{
				if (this.cancelButtonEnabled == value) return;
				this.cancelButtonEnabled = value;
				this.ParentUpdate();
			}
		}

		public string CancelButtonText
		{
			get { return this.cancelButtonText; }
			set
			{
				if (this.cancelButtonText == value) return;
				this.cancelButtonText = value;
				this.ParentUpdate();
			}
		}

		#endregion

		#region Private methods

		private void ParentUpdate()
		{
			// ParentForm is null while the page is not hosted, so a setter then only stores the
			// value and refreshes nothing.
			var parent = this.ParentForm as Forms.Wizard;
			if (parent != null)
			{
				// Invoke blocks until UpdateControls has run on the form's thread, so setters
				// called from worker threads still update the UI safely.
				if (parent.InvokeRequired) parent.Invoke(new Action(() => parent.UpdateControls()));
				else parent.UpdateControls();
			}
			else
			{
				// Wizard2 is tried only when the host is not a Wizard.
				var parent2 = this.ParentForm as Forms.Wizard2;
				if (parent2 != null)
				{
					if (parent2.InvokeRequired) parent2.Invoke(new Action(() => parent2.UpdateControls()));
					else parent2.UpdateControls();
				}
			}
		}

		#endregion

		/// <summary>
		/// Empty hook for subclasses to override.
		/// </summary>
		public virtual void OnShow()
		{

		}

		public virtual void OnCancel()
		{
			// Overrides that skip this base call leave the wizard open.
			var parent1 = this.ParentForm as Forms.Wizard;

			if (parent1 != null)
			{
				parent1.Close();
			}
			else
			{
				var parent2 = this.ParentForm as Forms.Wizard2;
				if(parent2 != null)
				{
					parent2.Close();
				}
			}
		}

		/// <summary>
		/// Empty hook for subclasses to override.
		/// </summary>
		public virtual void OnPrevButtonClick()
		{
			
		}

		/// <summary>
		/// Empty hook for subclasses to override.
		/// </summary>
		public virtual void OnNextButtonClick()
		{

		}
	}
}
