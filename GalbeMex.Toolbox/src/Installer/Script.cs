/*
 * A script holds its parameter definitions and an ordered list of commands; both lists are filled
 * in place through getter-only properties.
 */
using System.Collections.Generic;

using GalbeMex.Diag;

namespace GalbeMex.Toolbox.Installer
{
    public class Script
    {
        private List<Parameter> parameters = new List<Parameter>();
        public List<Parameter> Parameters { get { return parameters; } }

        private List<Command> commands = new List<Command>();
        public List<Command> Commands { get { return commands; } }
    }
}
