/*
 * Starts a Windows service by name and watches it until it runs, stops or a minute passes. OnDo
 * sends the start request unless the service already runs, then polls the shared controller every
 * 10 ms. Each status change is written to the report through WriteServiceStatus, with prevStatus
 * holding the last status reported. Running ends the row as Finished, while Stopped or the time
 * limit ends it as Error.
 */
using System;
using System.ServiceProcess;

namespace GalbeMex.Toolbox.Installer.Commands
{
    public class StartService : Command
    {

        /// <summary>
        /// The controller is created without a service name, and OnDo assigns ServiceName before
        /// any status is read.
        /// </summary>
        private ServiceController controller = new ServiceController();
        private ServiceControllerStatus prevStatus;

        public String ServiceName { get; set; }

        /// <summary>
        /// Adds one message with a Hungarian description of the controller's cached status. States
        /// other than the four handled ones are reported with their enum name.
        /// </summary>
        private void WriteServiceStatus()
        {
            String status;
            switch (controller.Status)
            {
                case ServiceControllerStatus.Running:
                    status = "fut";
                    break;

                case ServiceControllerStatus.StartPending:
                    status = "indulás folyamatban";
                    break;

                case ServiceControllerStatus.Stopped:
                    status = "leállt";
                    break;

                case ServiceControllerStatus.StopPending:
                    status = "leállás folyamatban";
                    break;

                default:
                    status = "ismeretlen (" + controller.Status.ToString() + ")";
                    break;
            }

            this.reportRow.AddMessage("A szolgáltatás ('" + this.ServiceName + "') állapota: " + status);
        }

        public override void OnDo()
        {
            controller.ServiceName = this.ServiceName;
            // Start() only sends the request, so the status is polled below rather than taken as
            // the result. A service that already runs is not started again.
            if (controller.Status != ServiceControllerStatus.Running)
                controller.Start();

            prevStatus = controller.Status;
            WriteServiceStatus();

            // Holds the polling start time. The one-minute limit below is measured from here and
            // is never reset.
            DateTime timeout = DateTime.Now;
            Boolean cycle = true;
            do
            {
                System.Threading.Thread.Sleep(10);
                // ServiceController caches Status, so without Refresh the loop would keep seeing
                // the same value.
                controller.Refresh();

                if (prevStatus != controller.Status)
                {
                    prevStatus = controller.Status;
                    WriteServiceStatus();
                }

                // Paused and other states match no case and keep the loop going until the time
                // limit.
                switch (controller.Status)
                {
                    case ServiceControllerStatus.Running:
                        cycle = false;
                        break;

                    case ServiceControllerStatus.StartPending:
                        this.reportRow.Percent = 50;
                        this.reportRow.Status = Report.Row.StatusEnum.InProgress;
                        break;

                    case ServiceControllerStatus.Stopped:
                        this.reportRow.AddMessage("Hiba: a szolgáltatás ('" + this.ServiceName + "') elindult, majd leállt.");
                        this.reportRow.Percent = 100;
                        this.reportRow.Status = Report.Row.StatusEnum.Error;
                        return;
                }


                if ((DateTime.Now - timeout).TotalMinutes >= 1)
                {
                    this.reportRow.AddMessage("Időtúllépés a szolgáltatás ('" + this.ServiceName + "') indítása közben.");
                    this.reportRow.Percent = 100;
                    this.reportRow.Status = Report.Row.StatusEnum.Error;
                    return;
                }
            } while (cycle);

            this.reportRow.Percent = 100;
            this.reportRow.Status = Report.Row.StatusEnum.Finished;
        }
    }
}
