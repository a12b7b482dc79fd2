/*
 * Drives the viewer form end to end: a raw RGB frame sent to local TCP port 15001 must appear in
 * the form's private bitmap. After the client disconnects and the form closes, the receive thread
 * must end and the stop flag must be set. Private fields are read by reflection. The form is
 * created, shown and closed through Desktop.Ui.
 */
using System.Drawing;
using System.Net.Sockets;
using System.Reflection;
using Xunit;

namespace GalbeMex.Tests.Viewer
{
    public class ViewerTests
    {
        [Fact]
        public void AFrameSentToPort15001IsTheFrameTheFormHolds()
        {
            TcpClient client;
            var form = Desktop.Ui.Do(() => new Server.ViewerForm());
            // The frame is 51 by 38 pixels at 3 bytes each. Pixel n gets bytes n % 51 * 5, 200 and
            // n / 51, so pixel (x, y) reads back as (5x, 200, y); for example, (3, 2) gives (15,
            // 200, 2).
            var frame = new byte[51 * 38 * 3];
            for (int i = 0; i < frame.Length; i += 3)
            {
                frame[i] = (byte)(i / 3 % 51 * 5);
                frame[i + 1] = 200;
                frame[i + 2] = (byte)(i / 3 / 51);
            }
            client = new TcpClient();
            {
                for (int i = 0; i < 50 && !client.Connected; i++)
                    try { client.Connect("127.0.0.1", 15001); } catch (SocketException) { System.Threading.Thread.Sleep(100); }
                client.GetStream().Write(frame, 0, frame.Length);
                var image = (Bitmap)typeof(Server.ViewerForm).GetField("image", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                Color last = Color.Empty;
                // The last pixel's blue becomes 37 only when the whole frame has arrived.
                for (int i = 0; i < 50 && last.B != 37; i++, System.Threading.Thread.Sleep(100))
                    lock (image) last = image.GetPixel(50, 37);
                lock (image)
                {
                    Assert.Equal(Color.FromArgb(250, 200, 37), last);
                    Assert.Equal(Color.FromArgb(0, 200, 0), image.GetPixel(0, 0));
                    Assert.Equal(Color.FromArgb(15, 200, 2), image.GetPixel(3, 2));
                }
            }

            // The client goes: the receive thread ends. The form closes: no thread of it holds the
            // process.
            var thread = (System.Threading.Thread)typeof(Server.ViewerForm).GetField("receiveThread", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
            Assert.True(thread.IsBackground);
            client.Close();
            Assert.True(thread.Join(3000));
            Desktop.Ui.Do(() => { form.Show(); form.Close(); });
            Assert.True(Desktop.Ui.Get<bool>(form, "stopSignal"));
        }
    }
}
