using System;
using System.IO;
using System.Threading;
using GalbeMex.Collections;
using GalbeMex.Diag;
using Xunit;

namespace GalbeMex.Tests.Library
{
    using Thread = System.Threading.Thread;

    public class LibraryTests
    {
        [Fact]
        public void FileWriterWritesARowToTheFile()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".log");
            using (var writer = new Log.FileWriter(file, "*.log", "", ""))
            {
                Log.WriteEventHandler handler = writer.Write;
                Log.WriteEvent += handler;
                Log.WriteInfo("first\trow", false);
                Log.WriteEvent -= handler;
                for (int i = 0; i < 50 && !File.Exists(file); i++) Thread.Sleep(100);
            }
            string[] fields = File.ReadAllLines(file)[0].Split('\t');
            Assert.Equal("Info", fields[4]);
            Assert.Equal("first\\trow", fields[6]);
            Assert.Contains("FileWriterWritesARowToTheFile", fields[3]);
        }

        [Fact]
        public void BlockingQueueHandsItemsToAnotherThread()
        {
            var queue = new BlockingQueue<int>();
            Assert.False(queue.Wait(10));
            var received = new System.Collections.Generic.List<int>();
            var consumer = new Thread(() =>
            {
                while (received.Count < 3 && queue.Wait(2000))
                {
                    received.Add(queue.PeekWithoutWait());
                    queue.Dequeue();
                }
            });
            consumer.Start();
            for (int i = 1; i <= 3; i++) queue.Enqueue(i);
            consumer.Join(5000);
            Assert.Equal(new[] { 1, 2, 3 }, received);
        }

        [Fact]
        public void VersionParsesAndCompares()
        {
            var v = GalbeMex.Version.Parse("1.12.3.4");
            Assert.Equal("1.12.3.4", v.ToString());
            Assert.True(GalbeMex.Version.Parse("1.2.0.0") < GalbeMex.Version.Parse("1.10.0.0"));
            Assert.True(GalbeMex.Version.Parse("2.0.0.1") > GalbeMex.Version.Parse("2.0.0.0"));
            Assert.Equal("0.0.0.0", GalbeMex.Version.Parse("1.x").ToString());
        }

        [Fact]
        public void UtilsKeepsTheCustomerIdAndTheComputerGuid()
        {
            string old = Utils.GetCustomerId();
            try
            {
                Utils.SetCustomerId("12345678-1-42");
                Assert.Equal("12345678-1-42", Utils.GetCustomerId());
                Assert.Equal(Utils.GetComputerGuid(), Utils.GetComputerGuid());
            }
            finally
            {
                Utils.SetCustomerId(old);
            }
        }
    }
}
