/*
 * A script parameter carries a name, a caption and a description; StringParameter adds nothing to
 * these.
 */
using GalbeMex.Diag;

namespace GalbeMex.Toolbox.Installer
{
    public class StringParameter : Parameter
    {
    }

    public class Parameter
    {
        public string Name { get; set; }
        public string Caption { get; set; }
        public string Description { get; set; }
    }
}
