/*
 * Event arguments carrying one Report object, exposed as a public field.
 */
using System;
using GalbeMex.Toolbox.Installer;

namespace GalbeMex.Toolbox.Service.Installer
{
	public class ReportChangeEventArgs : EventArgs
	{
		public Report Report;
	}
}
