using System.Drawing;
using System.Windows.Forms;
using static GalbeMex.Toolbox.Database;

namespace GalbeMex.Toolbox.Desktop.Forms
{
    /// <summary>
    /// The developer tools window: a tree whose nodes carry the panels, and the panel that shows
    /// the selected node's one. Its parts are static, so the panels reach the open window.
    /// </summary>
    public class Main : GalbeMex.Forms.Form
    {
        public static TreeView TreeView;
        public static System.Windows.Forms.Panel Panel;
        public static TreeNode PackagesNode;

        public Main()
        {
            Text = "GalbeMex Eszköztár - Eszközök";
            ClientSize = new Size(1000, 650);
            Panel = new System.Windows.Forms.Panel { Dock = DockStyle.Fill };
            TreeView = new TreeView { Dock = DockStyle.Left, Width = 220, HideSelection = false };
            Controls.Add(Panel);
            Controls.Add(TreeView);

            var packages = new Controls.Packages();
            PackagesNode = TreeView.Nodes.Add("Packages", "Csomagok");
            PackagesNode.Tag = packages;
            TreeView.Nodes.Add("InstalledPackages", "Telepített csomagok").Tag = new Controls.InstalledPackages();
            foreach (TreeNode node in TreeView.Nodes)
            {
                var control = (Control)node.Tag;
                control.Dock = DockStyle.Fill;
                control.Visible = false;
                Panel.Controls.Add(control);
            }
            TreeView.AfterSelect += (s, e) =>
            {
                foreach (Control control in Panel.Controls)
                    control.Visible = control == e.Node.Tag;
            };
            TreeView.SelectedNode = PackagesNode;
        }

        /// <summary>
        /// The panel that the tree shows for an item (an editor package), null when it has none.
        /// </summary>
        public static Control GetPanelControl(object argItem)
        {
            var package = argItem as EditorPackage;
            TreeNode node = package == null ? null : PackagesNode.Nodes[package.Id.ToString()];
            return node == null ? null : node.Tag as Control;
        }
    }
}
