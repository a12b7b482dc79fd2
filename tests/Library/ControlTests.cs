/*
 * Exercises the library's Windows Forms controls and forms by building them inside Ui.Do calls.
 * Where a behaviour lives in a protected or private handler, the test invokes that handler
 * directly through Call instead of raising real input, validation or paint events. Each test then
 * checks what the handler leaves behind: child controls and their disposal, validation results, a
 * settings value, pixels in a bitmap, or view fields fetched with Ui.Get and the field's name. The
 * ListViewItemComparer test builds no controls.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using GalbeMex.Controls;
using GalbeMex.Tests.Desktop;
using Xunit;

namespace GalbeMex.Tests.Library
{
    /// <summary>
    /// The 003 library's controls and forms, on the tests' Windows Forms thread.
    /// </summary>
    public class ControlTests
    {
        /// <summary>
        /// Invokes a non-public instance method by name on argObject. The lookup starts at the
        /// object's runtime type and steps to each base type in turn. DeclaredOnly limits every
        /// lookup to one level, so a private handler declared on a base class is still found, and
        /// the most derived level that declares the name is the one invoked. The method's return
        /// value, or null for a void method, is passed back.
        /// </summary>
        private static object Call(object argObject, string argMethod, params object[] argArguments)
        {
            for (Type type = argObject.GetType(); ; type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(argMethod, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (method != null) return method.Invoke(argObject, argArguments);
            }
        }

        [Fact]
        public void WaitAndMessageOverlaysAreReplacedAndFreed()
        {
            Ui.Do(() =>
            {
                // ShowMessage is set twice before being cleared, so the overlay from the first set
                // must not survive: once it is off, the panel has no children and that first
                // overlay is disposed.
                var panel = new GalbeMex.Controls.Panel();
                panel.ShowMessage = true;
                var first = panel.Controls[0];
                panel.ShowMessage = true;
                panel.ShowMessage = false;
                Assert.Empty(panel.Controls);
                Assert.True(first.IsDisposed);
                // The wait overlay is freed the same way when ShowWait goes back to false.
                panel.ShowWait = true;
                var wait = panel.Controls[0];
                panel.ShowWait = false;
                Assert.True(wait.IsDisposed);

                var form = new GalbeMex.Forms.Form();
                // Setting ShowWait twice and then WaitText must still leave a waitLabel that shows
                // the new text; once ShowWait is false, no Windows Forms Panel child is left on
                // the form.
                form.ShowWait = true;
                form.ShowWait = true;
                form.WaitText = "Mentés...";
                Assert.Equal("Mentés...", Ui.Get<Label>(form, "waitLabel").Text);
                form.ShowWait = false;
                Assert.Empty(form.Controls.OfType<System.Windows.Forms.Panel>());
                form.Dispose();
            });
        }

        [Fact]
        public void RowsThatTieAreComparedOnTheColumnsBothHave()
        {
            // Column 0 holds "Hello" in all three rows, so later columns decide. The one-column
            // and three-column rows compare equal in both directions, as only columns both rows
            // have are compared. Against { "Hello", "a" }, column 1 decides, and "b" after "a"
            // gives a positive result.
            var comparer = new GalbeMex.Core.ListViewItemComparer(0);
            var longer = new ListViewItem(new[] { "Hello", "b", "c" });
            var shorter = new ListViewItem("Hello");
            Assert.Equal(0, comparer.Compare(longer, shorter));
            Assert.Equal(0, comparer.Compare(shorter, longer));
            Assert.True(comparer.Compare(longer, new ListViewItem(new[] { "Hello", "a" })) > 0);
        }

        [Fact]
        public void RequiredAndModeChecksLookAtTheTypedTextNotTheHint()
        {
            Ui.Do(() =>
            {
                // Hint is set but Text is empty: the required check must see the empty text, so
                // validation fails with the required-field message.
                var required = new GalbeMex.Controls.TextBox { Hint = "Név", Required = true };
                // OnValidating is called directly with a fresh CancelEventArgs, since no focus
                // change happens in the test.
                Call(required, "OnValidating", new CancelEventArgs());
                Assert.False(required.Valid);
                Assert.Equal("A mezőt kötelező kitölteni!", required.ErrorText);

                // Not required, so an empty TaxNumber box with only a hint passes with no error
                // text, while the value typed at 85 fails the mode check.
                var optional = new GalbeMex.Controls.TextBox { Hint = "adószám", Mode = GalbeMex.Controls.TextBox.Modes.TaxNumber };
                Call(optional, "OnValidating", new CancelEventArgs());
                Assert.True(optional.Valid);
                Assert.Equal("", optional.ErrorText);
                optional.Text = "12345678-1-42";
                Call(optional, "OnValidating", new CancelEventArgs());
                Assert.False(optional.Valid);
            });
        }

        /// <summary>
        /// A single user-scoped int setting with default 5, so the grid has one row to edit; 42
        /// differs from the default, which shows the write took effect.
        /// </summary>
        private class TestSettings : ApplicationSettingsBase
        {
            [UserScopedSetting, DefaultSettingValue("5")]
            public int Count { get { return (int)this["Count"]; } set { this["Count"] = value; } }
        }

        [Fact]
        public void TheSettingsGridWritesAnEditedNumberIntoTheSetting()
        {
            var settings = new TestSettings();
            var config = Ui.Do(() => new GalbeMex.Forms.Config(settings));
            var grid = Ui.Get<DataGridView>(config, "settingsDGV");
            // The cell at column 1, row 0 gets the string "42"; the end-edit handler has to turn
            // it into the int the setting holds.
            Ui.Do(() => grid[1, 0].Value = "42");
            // Waited for from here: a value that can't be written shows a message box.
            Assert.True(System.Threading.Tasks.Task.Run(() => Ui.Do(() => Call(config, "settingsDGV_CellEndEdit", grid, new DataGridViewCellEventArgs(1, 0)))).Wait(10000));
            // Count reads back 42 as an int, so the cell's string was converted before being
            // stored.
            Assert.Equal(42, settings.Count);
            Ui.Do(() => config.Dispose());
        }

        [Fact]
        public void AnImageComboBoxWithoutImagesDrawsItsEntriesAsText()
        {
            using (var bitmap = new Bitmap(100, 20))
            {
                Ui.Do(() =>
                {
                    // Items are added with no images, so OnDrawItem has to fall back to drawing
                    // each item's text.
                    var combo = new ImageComboBox();
                    combo.Items.Add(new ComboBoxItem("Első", 0));
                    using (Graphics graphics = Graphics.FromImage(bitmap))
                    {
                        graphics.Clear(Color.White);
                        // Item 0 is drawn over the whole 100 by 20 bitmap with a black fore colour
                        // on white.
                        Call(combo, "OnDrawItem", new DrawItemEventArgs(graphics, combo.Font, new Rectangle(0, 0, 100, 20), 0, DrawItemState.None, Color.Black, Color.White));
                    }
                });
                // All 2000 pixels are scanned; any pixel with red below 128 on the white
                // background means dark text was drawn.
                Assert.Contains(Enumerable.Range(0, 100).SelectMany(x => Enumerable.Range(0, 20).Select(y => bitmap.GetPixel(x, y))), c => c.R < 128);
            }
        }

        [Fact]
        public void TheDocumentViewKeepsTypedZoomTheFirstPagesOrientationAndThePrintRange()
        {
            var view = Ui.Do(() => new ESCDocumentView());
            Ui.Do(() =>
            {
                // Attaching and then detaching a ToolStripPanel must take the view's strips back
                // out of it.
                var strips = new ToolStripPanel();
                view.ToolStripPanel = strips;
                view.ToolStripPanel = null;
                Assert.Empty(strips.Controls);

                var zoom = Ui.Get<ToolStripComboBox>(view, "zoomToolStripComboBox");
                // A typed zoom of "15" stays as typed and is read as a percentage: the preview's
                // Zoom becomes 0.15, compared to 3 decimals.
                zoom.Text = "15";
                Assert.Equal("15", zoom.Text);
                Assert.Equal(0.15, Ui.Get<PrintPreviewControl>(view, "printPreviewControl").Zoom, 3);

                // ESC & L: landscape; the parse ends with errors, as c:\a.pdf can't be written here.
                view.Source = new MemoryStream(Encoding.ASCII.GetBytes("\u001b&LA\fB\fC"));
            });
            var document = Ui.Get<GalbeMex.Printing.ESCDocument>(view, "escDocument");
            // Parsing runs in the background; this polls up to 100 times at 50 ms, about 5
            // seconds, for the parse to reach FinishedWithErrors.
            for (int i = 0; i < 100 && document.ParseStatus.code != GalbeMex.Printing.ESCDocument.StatusCode.FinishedWithErrors; i++) System.Threading.Thread.Sleep(50);
            Ui.Do(() =>
            {
                // The update timer's tick runs directly, so the view takes in the finished parse
                // now rather than when the timer fires; prevLandscape then reflects the first
                // page's ESC & L.
                Call(view, "updateTimer_Tick", null, EventArgs.Empty);
                var print = Ui.Get<PrintDocument>(view, "printDocument");
                Assert.True(Ui.Get<bool>(view, "prevLandscape"));

                // The stream has three pages split by form feeds; asking for page 2 alone must
                // print exactly one page.
                print.PrinterSettings.PrintRange = PrintRange.SomePages;
                print.PrinterSettings.FromPage = print.PrinterSettings.ToPage = 2;
                Call(view, "printDocument_BeginPrint", print, new PrintEventArgs());
                int pages = 0;
                using (var bitmap = new Bitmap(10, 10))
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    var page = new PrintPageEventArgs(graphics, Rectangle.Empty, Rectangle.Empty, new PageSettings());
                    // One PrintPageEventArgs is reused, and the handler is called again only while
                    // it sets HasMorePages, as a print loop would.
                    do { Call(view, "printDocument_PrintPage", print, page); pages++; } while (page.HasMorePages);
                }
                Assert.Equal(1, pages);
                // After printing, the view's pageIndex is expected to be 2.
                Assert.Equal(2, Ui.Get<int>(view, "pageIndex"));
                view.Dispose();
            });
        }
    }
}
