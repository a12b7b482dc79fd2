using System.Collections.Generic;

namespace GalbeMex.Toolbox.Installer
{
    /// <summary>
    /// Holds the commands in the order they were added.
    /// </summary>
    public class Script
    {
        private List<Command> commands = new List<Command>();
        public List<Command> Commands { get { return this.commands; } }
    }
}
