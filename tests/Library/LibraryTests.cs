using System;
using System.IO;
using System.Linq;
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
            File.Delete(file);
        }

        [Fact]
        public void WebServiceWriterRegistersTheComputerAndSendsRows()
        {
            string message = "row " + Guid.NewGuid();
            LogServiceStandIn.Read("");
            using (var writer = new Log.WebServiceWriter())
            {
                Log.WriteEventHandler handler = writer.Write;
                Log.WriteEvent += handler;
                Log.WriteWarning(3, message, false);
                Log.WriteEvent -= handler;
                for (int i = 0; i < 100 && !LogServiceStandIn.Read("log.txt").Contains(message); i++) Thread.Sleep(100);
            }
            string computer = Utils.GetComputerGuidString();
            Assert.Contains("\t" + computer + "\t" + Utils.GetFQDN(), LogServiceStandIn.Read("computers.txt"));
            string row = LogServiceStandIn.Read("log.txt").Split('\n').Single(l => l.Contains(message));
            Assert.Equal(new[] { computer, "1", "3" }, row.Split('\t').Where((f, i) => i == 1 || i == 4 || i == 5));
        }

        [Fact]
        public void DbfReadsEachFieldTypeBack()
        {
            string directory = GalbeMex.Tests.Service.ServiceFixture.RepositoryFile("examples/data");
            var table = GalbeMex.Data.DBF.ReadTable(directory, "people.dbf", "ACTIVE", "NAME", "AMOUNT", "BORN");
            Assert.Equal(2, table.Rows.Count);
            Assert.Equal(new object[] { true, "Kovács Anna", 1234.50m, new DateTime(1980, 5, 12) }, table.Rows[0].ItemArray.Select(v => v is string ? ((string)v).Trim() : v));
            Assert.Equal(false, table.Rows[1]["ACTIVE"]);
            Assert.Null(GalbeMex.Data.DBF.ReadTable(directory, "people.dbf", "NAME", "MISSING"));
            Assert.Empty(GalbeMex.Data.DBF.ReadDBF(Path.Combine(directory, "missing.dbf"), new[] { "NAME" }).Rows);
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
                Utils.SetCustomerId("12345676241");
                Assert.Equal("12345676241", Utils.GetCustomerId());
                Assert.Equal(Utils.GetComputerGuid(), Utils.GetComputerGuid());
            }
            finally
            {
                Utils.SetCustomerId(old);
            }
        }
    }
}
