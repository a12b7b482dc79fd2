/*
 * Covers the Diag log writers, the DBF reader, BlockingQueue, Version and Utils. The two log tests
 * hook a writer's Write onto the static Log.WriteEvent, write one entry and unhook it. They then
 * poll for the output rather than reading it at once; the web service test reads what arrived
 * through LogServiceStandIn. The DBF test reads a sample table from the repository. It then builds
 * a one-row dBASE file byte by byte to reach field types and a culture that the sample does not
 * cover.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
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
            // A fresh GUID name keeps the file unique to this run.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".log");
            using (var writer = new Log.FileWriter(file, "*.log", "", ""))
            {
                Log.WriteEventHandler handler = writer.Write;
                Log.WriteEvent += handler;
                // Another program holds the file for a second: the row is written after it.
                using (new FileStream(file, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
                {
                    Log.WriteInfo("first\trow", false);
                    Thread.Sleep(1000);
                }
                Log.WriteEvent -= handler;
                // The writer is still open inside the using block here; up to 100 checks at 100
                // ms, about 10 seconds, wait for the delayed row to reach the file.
                for (int i = 0; i < 100 && new FileInfo(file).Length == 0; i++) Thread.Sleep(100);
            }
            // Rows are tab-separated. Column 4 holds the level and column 3 the calling method.
            // Column 6 holds the message, with its tab written as the two characters \t so it
            // cannot split the row.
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
            // Calling Read touches LogServiceStandIn, whose static initializer sets
            // LogWebServiceURL and starts the services, so they are up before the WebServiceWriter
            // is created.
            LogServiceStandIn.Read("");
            using (var writer = new Log.WebServiceWriter())
            {
                Log.WriteEventHandler handler = writer.Write;
                Log.WriteEvent += handler;
                Log.WriteWarning(3, message, false);
                Log.WriteEvent -= handler;
                // Polls log.txt up to 100 times at 100 ms for the unique message.
                for (int i = 0; i < 100 && !LogServiceStandIn.Read("log.txt").Contains(message); i++) Thread.Sleep(100);
            }
            string computer = Utils.GetComputerGuidString();
            // computers.txt must hold the computer GUID followed by the FQDN, tab-separated, which
            // shows the writer registered the computer.
            Assert.Contains("\t" + computer + "\t" + Utils.GetFQDN(), LogServiceStandIn.Read("computers.txt"));
            string row = LogServiceStandIn.Read("log.txt").Split('\n').Single(l => l.Contains(message));
            // Columns 1, 4 and 5 of the received row are compared: the computer GUID, "1", and the
            // 3 passed to WriteWarning.
            Assert.Equal(new[] { computer, "1", "3" }, row.Split('\t').Where((f, i) => i == 1 || i == 4 || i == 5));
        }

        [Fact]
        public void DbfReadsEachFieldTypeBack()
        {
            string directory = GalbeMex.Tests.Service.ServiceFixture.RepositoryFile("examples/data");
            // Asking for four named columns gives both rows of the sample; character fields come
            // back padded, hence the Trim before comparing.
            var table = GalbeMex.Data.DBF.ReadTable(directory, "people.dbf", "ACTIVE", "NAME", "AMOUNT", "BORN");
            Assert.Equal(2, table.Rows.Count);
            Assert.Equal(new object[] { true, "Kovács Anna", 1234.50m, new DateTime(1980, 5, 12) }, table.Rows[0].ItemArray.Select(v => v is string ? ((string)v).Trim() : v));
            Assert.Equal(false, table.Rows[1]["ACTIVE"]);
            // A requested column the file lacks makes ReadTable return null, while a missing file
            // gives ReadDBF an empty table.
            Assert.Null(GalbeMex.Data.DBF.ReadTable(directory, "people.dbf", "NAME", "MISSING"));
            Assert.Empty(GalbeMex.Data.DBF.ReadDBF(Path.Combine(directory, "missing.dbf"), new[] { "NAME" }).Rows);

            // One row of an empty datetime, a 'T' logical, a memo, a number and a float, read where
            // the decimal separator is a comma.
            var fields = new[] { Tuple.Create("T", 'T', new byte[8]), Tuple.Create("L", 'L', new[] { (byte)'T' }), Tuple.Create("M", 'M', Encoding.ASCII.GetBytes("         1")),
                Tuple.Create("C", 'C', Encoding.ASCII.GetBytes("after")), Tuple.Create("N", 'N', Encoding.ASCII.GetBytes(" 12.50")), Tuple.Create("F", 'F', Encoding.ASCII.GetBytes("1.5")) };
            var header = new MemoryStream();
            var w = new BinaryWriter(header);
            // Header: version byte 3 and three date bytes, then the record count 1 as a 4-byte
            // int.
            w.Write(new byte[] { 3, 124, 1, 1 });
            w.Write(1);
            // Header length is the 32-byte header, 32 bytes per field descriptor and a 1-byte
            // terminator: 33 + 32 * 6 = 225.
            w.Write((short)(33 + 32 * fields.Length));
            // Record length adds the 1-byte deletion flag to the field widths: 1 + 8 + 1 + 10 + 5
            // + 6 + 3 = 34.
            w.Write((short)(1 + fields.Sum(f => f.Item3.Length)));
            // 20 reserved bytes bring the header to 32 bytes.
            w.Write(new byte[20]);
            foreach (var f in fields)
            {
                // Each descriptor is 32 bytes: name from offset 0, type letter at 11, width at 16.
                var descriptor = new byte[32];
                Encoding.ASCII.GetBytes(f.Item1).CopyTo(descriptor, 0);
                descriptor[11] = (byte)f.Item2;
                descriptor[16] = (byte)f.Item3.Length;
                w.Write(descriptor);
            }
            // 13 ends the descriptors; the space is the record's deletion flag, marking it not
            // deleted.
            w.Write(new byte[] { 13, 32 });
            foreach (var f in fields) w.Write(f.Item3);
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".dbf");
            File.WriteAllBytes(file, header.ToArray());
            var culture = Thread.CurrentThread.CurrentCulture;
            // hu-HU uses a comma as decimal separator, so reading " 12.50" as 12.50m shows numbers
            // are parsed regardless of the thread's culture; the old culture is restored in
            // finally.
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("hu-HU");
            try
            {
                var row = GalbeMex.Data.DBF.ReadDBF(file, fields.Select(f => f.Item1).ToArray()).Rows[0];
                // The eight zero bytes of T and the memo field read as DBNull, 'T' as true, N as a
                // decimal and F as a double.
                Assert.Equal(new object[] { DBNull.Value, true, DBNull.Value, "after", 12.50m, 1.5 }, row.ItemArray);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
                File.Delete(file);
            }
        }

        [Fact]
        public void BlockingQueueHandsItemsToAnotherThread()
        {
            var queue = new BlockingQueue<int>();
            // Wait on an empty queue returns false once its 10 ms run out.
            Assert.False(queue.Wait(10));
            var received = new System.Collections.Generic.List<int>();
            var consumer = new Thread(() =>
            {
                // The consumer stops after three items or when Wait gets nothing for 2 seconds; it
                // peeks and then dequeues, so each item is read before it is removed.
                while (received.Count < 3 && queue.Wait(2000))
                {
                    received.Add(queue.PeekWithoutWait());
                    queue.Dequeue();
                }
            });
            consumer.Start();
            for (int i = 1; i <= 3; i++) queue.Enqueue(i);
            // Join waits at most 5 seconds; received is read only after it and must hold the items
            // in the order they were queued.
            consumer.Join(5000);
            Assert.Equal(new[] { 1, 2, 3 }, received);
        }

        [Fact]
        public void VersionParsesAndCompares()
        {
            var v = GalbeMex.Version.Parse("1.12.3.4");
            Assert.Equal("1.12.3.4", v.ToString());
            // Parts compare as numbers: 2 is below 10, though "1.2" sorts after "1.10" as text.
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
                // The old id is put back in finally, since the setter changes the value later
                // calls read.
                Utils.SetCustomerId("12345676241");
                Assert.Equal("12345676241", Utils.GetCustomerId());
                // Two calls must return the same computer GUID.
                Assert.Equal(Utils.GetComputerGuid(), Utils.GetComputerGuid());
            }
            finally
            {
                Utils.SetCustomerId(old);
            }
        }
    }
}
