/*
 * Receives a stream of raw 51×38 RGB frames from a single TCP client on port 15001 on a background
 * thread and copies each frame into a shared bitmap. A timer-driven repaint draws that bitmap
 * scaled to 1024×768. Both sides lock the bitmap, so a frame is never drawn half copied.
 */
using System;
using System.Drawing;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;

namespace Server
{
	public partial class ViewerForm : Form
	{
		private Thread receiveThread;
		private bool stopSignal = false;
		private Bitmap image;

		public ViewerForm()
		{
			InitializeComponent();
			image = new Bitmap(51, 38);
			receiveThread = new Thread(ReceiveThread);
			// A thread still waiting on the socket does not keep the process alive once the form has
			// closed.
			receiveThread.IsBackground = true;
			receiveThread.Start();
			FormClosed += (s, e) => stopSignal = true;
		}

		private void ReceiveThread()
		{
			Socket serverSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.IP);
			serverSocket.Bind(new IPEndPoint(IPAddress.Any, 15001));
			serverSocket.Listen(0);

			Socket clientSocket = serverSocket.Accept();

			// One frame is 51 × 38 × 3 = 5814 bytes, three bytes per pixel.
			var buffer = new byte[image.Width*image.Height*3];

			while (!stopSignal)
			{
				int cPosition = 0;
				int remainingBytes = buffer.Length;
				int nPacketLength;
				// Receive may return fewer bytes than requested, so the loop keeps filling the
				// rest of the buffer until a whole frame has arrived.
				do
				{
					nPacketLength = clientSocket.Receive(buffer, cPosition, remainingBytes, SocketFlags.None);
					cPosition += nPacketLength;
					remainingBytes -= nPacketLength;
				} while (cPosition < buffer.Length && nPacketLength > 0);
				// Receive returns 0 once the client has closed the connection.
				if (nPacketLength == 0)
					break;

				lock (image)
				{
					int offs = 0;
					for (int y = 0; y < image.Height; y++)
					{
						for (int x = 0; x < image.Width; x++)
						{
							// C# evaluates arguments left to right, so the three increments read
							// red, green and blue from consecutive bytes in that order.
							image.SetPixel(x, y, Color.FromArgb(buffer[offs++], buffer[offs++], buffer[offs++]));
						}
					}
				}
			}
			serverSocket.Close();
			clientSocket.Close();
		}

		private void pictureBox1_Paint(object sender, PaintEventArgs e)
		{
			lock (image)
			{
				e.Graphics.DrawImage(image, 0, 0, 1024, 768);
			}
		}

		private void timer1_Tick(object sender, EventArgs e)
		{
			pictureBox1.Invalidate();
			pictureBox1.Update();
		}
	}
}
