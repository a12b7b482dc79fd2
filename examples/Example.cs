/*
 * One short example of the libraries' own calls:
 *   mono Example.exe <table.dbf> <column,column,...> <file.prn> [page1.png] [--window]
 * prints the rows of the dBASE table (DBF.ReadTable, DBF.ReadFirstRow), renders page 1 of the ESC
 * print file to a PNG (ESCDocument.Parse, DrawPage), packs a video Packet and reads it back, and
 * with --window opens a window with an ESCDocumentView of the file, an ImageComboBox and the
 * settings grid (Forms.Config) of a small settings class.
 */
using System;
using System.Configuration;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GalbeMex.Controls;
using GalbeMex.Data;
using GalbeMex.Printing;
using GalbeMex.Toolbox;

namespace GalbeMex.Example
{
    /// <summary>
    /// Main reads its arguments by position and runs each step in turn on the console; it starts a
    /// message loop only when --window is among the arguments. Fewer than three arguments make it
    /// throw before anything is printed. ExampleSettings only gives Forms.Config something to show:
    /// two user-scoped values whose defaults come from the DefaultSettingValue attributes.
    /// </summary>
    internal class ExampleSettings : ApplicationSettingsBase
    {
        /// <summary>
        /// The indexer key must match the property name, because ApplicationSettingsBase finds the
        /// setting's attributes by that name.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("Példa")]
        public string Title { get { return (string)this["Title"]; } set { this["Title"] = value; } }

        /// <summary>
        /// The default text "3" is converted to int by the settings system, so the cast from the
        /// indexer holds.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("3")]
        public int Copies { get { return (int)this["Copies"]; } set { this["Copies"] = value; } }
    }

    internal static class Example
    {
        [STAThread]
        private static void Main(string[] args)
        {
            // A full path is needed because the DBF calls take the folder and the file name
            // separately, and a bare file name would give an empty folder.
            string table = Path.GetFullPath(args[0]);
            string[] columns = args[1].Split(',');
            string esc = args[2];
            // The fourth argument counts as the PNG path only when it is not a flag: "t.dbf A,B
            // f.prn --window" writes page1.png and still opens the window.
            string png = args.Length > 3 && !args[3].StartsWith("--") ? args[3] : "page1.png";

            DataTable rows = DBF.ReadTable(Path.GetDirectoryName(table), Path.GetFileName(table), columns);
            Console.WriteLine(string.Join("\t", columns));
            foreach (DataRow row in rows.Rows)
                Console.WriteLine(string.Join("\t", row.ItemArray.Select(v => v is DateTime ? ((DateTime)v).ToString("yyyy-MM-dd") : v.ToString().Trim())));
            Console.WriteLine("First row: " + string.Join(", ", DBF.ReadFirstRow(Path.GetDirectoryName(table), Path.GetFileName(table), columns, 0).Select(v => v.Trim())));

            var document = new ESCDocument();
            using (FileStream stream = File.OpenRead(esc))
                Console.WriteLine("Pages: " + document.Parse(stream, null));
            // 794 x 1123 pixels is A4 (210 x 297 mm) at 96 dpi, rounded up.
            using (var bitmap = new Bitmap(794, 1123))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    // A new Bitmap starts transparent; clearing to white gives the PNG an opaque
                    // page background.
                    graphics.Clear(Color.White);
                    // The page index starts at 0, so 0 draws page 1.
                    document.DrawPage(0, graphics);
                }
                bitmap.Save(png, ImageFormat.Png);
            }
            Console.WriteLine("Page 1: " + png);

            var packet = new Packet { Code = Packet.Codes.Video, Video_Codec = Packet.VideoCodecs.Raw, Video_X = 2, Video_Y = 1, SourceGuid = Guid.NewGuid(), TargetGuid = Guid.NewGuid() };
            byte[] bytes = packet.Serialize();
            // The length is passed separately from the array; here the whole array holds the
            // packet, so bytes.Length is used.
            Packet back = Packet.Deserialize(bytes, bytes.Length);
            Console.WriteLine("Packet: " + back.Code + " " + back.Video_X + "x" + back.Video_Y + " from " + back.SourceGuid);

            if (args.Contains("--window"))
                Application.Run(CreateWindow(esc));
        }

        private static Form CreateWindow(string argEsc)
        {
            var form = new Form { Text = "GalbeMex example", ClientSize = new Size(1000, 700) };
            // The stream is handed to the view and not closed here.
            var view = new ESCDocumentView { Dock = DockStyle.Fill, Source = File.OpenRead(argEsc) };
            var images = new ImageList();
            // One blank 16 x 16 image; both items below use image index 0.
            images.Images.Add(new Bitmap(16, 16));
            var combo = new ImageComboBox { Dock = DockStyle.Top, ImageList = images };
            combo.Items.Add(new ComboBoxItem("Első oldal", 0));
            combo.Items.Add(new ComboBoxItem("Második oldal", 0));
            combo.SelectedIndex = 0;
            form.Controls.Add(view);
            // The Fill view is added before the Top combo, so the combo keeps its strip at the top
            // and the view takes the rest of the form.
            form.Controls.Add(combo);
            // Opening the settings window on Shown puts it up after the main window exists, owned
            // by the form and without blocking it.
            form.Shown += (s, e) => new GalbeMex.Forms.Config(new ExampleSettings()).Show(form);
            return form;
        }
    }
}
