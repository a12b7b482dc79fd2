/*
 * Creates a shortcut as one installation step: OnDo fills a shell link from this command's
 * properties, saves it, then marks its report row finished at 100 percent and publishes the row.
 */
namespace GalbeMex.Toolbox.Installer.Commands
{
    public class CreateIcon : Command
    {
        public string FileName { get; set; }
        public string Target { get; set; }
        public string Arguments { get; set; }
        public string WorkingDirectory { get; set; }
        public string IconDescription { get; set; }
        public string IconPath { get; set; }
        public int IconIndex { get; set; }

        public override void OnDo()
        {
            // Only the path values go through ExpandEnvironmentVariables; Arguments and
            // IconDescription are passed on exactly as set.
            Utils.ShellLink myShellLink = new Utils.ShellLink
            {
                ShortCutFile = ExpandEnvironmentVariables(FileName),
                Target = ExpandEnvironmentVariables(Target),
                Arguments = Arguments,
                WorkingDirectory = ExpandEnvironmentVariables(WorkingDirectory),
                Description = IconDescription,
                IconPath = ExpandEnvironmentVariables(IconPath),
                IconIndex = IconIndex
            };
            // If Save throws, the row is never marked finished or published.
            myShellLink.Save();
            reportRow.Percent = 100;
            reportRow.Status = Report.Row.StatusEnum.Finished;
            Publish();
        }
    }
}
