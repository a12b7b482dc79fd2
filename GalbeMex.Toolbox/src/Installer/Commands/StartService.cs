/*
 * Starts a Windows service and polls its status every 10 ms until it is running, has stopped, or
 * one minute has passed. The controller caches its status, so each pass calls Refresh before
 * comparing the status with prevStatus. Only changes are written to the report, through
 * WriteServiceStatus. Reaching Running finishes the row. Falling back to Stopped, or hitting the
 * timeout, ends it with Error.
 */
using System;

using System.ServiceProcess;
using System.Threading;

namespace GalbeMex.Toolbox.Installer.Commands
{
    using Thread = System.Threading.Thread;

    public class StartService : Command
    {
        /// <summary>
        /// One controller per command instance; OnDo sets its ServiceName before calling Start or
        /// reading Status, since both need the name.
        /// </summary>
        private ServiceController controller = new ServiceController();

        public string ServiceName { get; set; }

        /// <summary>
        /// The status last written to the report; comparing against it keeps one message per change
        /// instead of one per 10 ms poll.
        /// </summary>
        private ServiceControllerStatus prevStatus;

        /// <summary>
        /// Reads the controller's cached status, so callers must Refresh first; states such as
        /// Paused or ContinuePending fall through to the default and show the enum name.
        /// </summary>
        private void WriteServiceStatus()
        {
            string statusMessage;

            switch (controller.Status)
            {
                case ServiceControllerStatus.Running:
                    statusMessage = "fut";
                    break;
                case ServiceControllerStatus.StartPending:
                    statusMessage = "indulás folyamatban";
                    break;
                case ServiceControllerStatus.Stopped:
                    statusMessage = "leállt";
                    break;
                case ServiceControllerStatus.StopPending:
                    statusMessage = "leállás folyamatban";
                    break;
                default:
                    statusMessage = "ismeretlen (" + controller.Status.ToString() + ")";
                    break;
            }

            reportRow.AddMessage("A szolgáltatás ('" + ServiceName + "') állapota: " + statusMessage);
            Publish();
        }

        public override void OnDo()
        {
            controller.ServiceName = ServiceName;

            // ServiceController.Start throws InvalidOperationException when the service cannot be
            // started, and OnDo does not catch it. A service that already runs is not started again.
            if (controller.Status != ServiceControllerStatus.Running)
                controller.Start();

            prevStatus = controller.Status;
            WriteServiceStatus();

            DateTime startTime = DateTime.Now;

            bool loop = true;
            do
            {
                Thread.Sleep(10);
                // Without Refresh, Status would keep returning the value cached after Start, and
                // the loop could only end through the timeout.
                controller.Refresh();

                if (prevStatus != controller.Status)
                {
                    prevStatus = controller.Status;
                    WriteServiceStatus();
                }

                switch (controller.Status)
                {
                    case ServiceControllerStatus.Running:
                        loop = false;
                        break;

                    case ServiceControllerStatus.StartPending:
                        // Progress stays at 50 for as long as the service reports StartPending.
                        reportRow.Percent = 50;
                        reportRow.Status = Report.Row.StatusEnum.InProgress;
                        break;

                    case ServiceControllerStatus.Stopped:
                        reportRow.AddMessage("Hiba: a szolgáltatás ('" + ServiceName + "') elindult, majd leállt.");
                        reportRow.Percent = 100f;
                        reportRow.Status = Report.Row.StatusEnum.Error;
                        Publish();
                        return;

                    default:
                        break;
                }

                // Measured with wall-clock time from just after Start; the check runs on every
                // pass, after the status switch.
                if ((DateTime.Now - startTime).TotalMinutes >= 1)
                {
                    reportRow.AddMessage("Időtúllépés a szolgáltatás ('" + ServiceName + "') indítása közben.");
                    reportRow.Percent = 100f;
                    reportRow.Status = Report.Row.StatusEnum.Error;
                    Publish();

                    return;
                }
            }
            while (loop);

            reportRow.Percent = 100f;
            reportRow.Status = Report.Row.StatusEnum.Finished;
            Publish();
        }
    }
}
