/*
 * Tests the StaticClass file helpers: the CSV log writers for scan data and device logs, and the
 * splitting of a firmware file into XMODEM frames. Each test object gets its own temporary
 * directory, which Dispose deletes after the test.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using RT12100BatteryVIew.Model.AssistClass;
using RT12100BatteryVIew.Model.ConfigFIles.InterfaceClass;
using Xunit;

namespace RT12100BatteryVIew.Tests
{
    public class StaticClassTests : IDisposable
    {
        /// <summary>
        /// The directory has a unique name per test object and is not created here. WriteLog
        /// creates missing folders itself, while the frame test creates the directory explicitly.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(dir))
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void DataScan_WritesHeaderAndRows()
        {
            string path = Path.Combine(dir, "ScanLog", "20261214_123045.csv");
            var title_list = new ObservableCollection<ItemClass>
            {
                new ItemClass { Str_Key = "No" }, new ItemClass { Str_Key = "Volt,mV" }
            };
            // The header row joins the Str_Key values, with commas inside a key changed to
            // underscores: "Volt,mV" becomes "Volt_mV".
            StaticClass.WriteLog(path, title_list);
            // Rows are appended. Every value after the first is preceded by a tab, and commas
            // inside values become underscores, so "3,318" is written as "\t3_318".
            StaticClass.WriteLog(path, new ObservableCollection<ObservableCollection<string>>
            {
                new ObservableCollection<string> { "1", "3321" },
                new ObservableCollection<string> { "2", "3,318" },
            });

            Assert.Equal(new[] { "No,Volt_mV", "1,\t3321", "2,\t3_318" }, File.ReadAllLines(path));
        }

        [Fact]
        public void LogFile_WritesInfoHeaderThenRecords()
        {
            var record_mation = new DeviceRecordClass { Product_Str = "BATPACK", Product_SN_Str = "P1", Record_Type = "EVENT", File_Time = "20261214_123045" };
            // The file name is Product_SN_Type_Time.csv.
            Assert.Equal("BATPACK_P1_EVENT_20261214_123045.csv", record_mation.GetLogFileName());
            string path = Path.Combine(dir, record_mation.Directory_Str, record_mation.GetLogFileName());

            var data_record = new DataTable();
            data_record.Columns.Add("No");
            data_record.Columns.Add("Volt,mV");
            // Newlines are removed from the heading text. A column name that contains a comma is
            // written in quotes here, not with an underscore.
            StaticClass.WriteLog(path, "info\nProduct : BATPACK\n$$", data_record);
            // The text is appended as given, and its "\r\n" ends the line.
            StaticClass.WriteLog(path, "1,\t53200\r\n");

            Assert.Equal(new[] { "infoProduct : BATPACK$$", "No,\"Volt,mV\"", "1,\t53200" }, File.ReadAllLines(path));

            // With no columns the heading is still written, and the error reaches the caller.
            string empty_path = Path.Combine(dir, "empty.csv");
            // A table with no columns throws an ArgumentException-derived error only after the
            // heading has been written, so the file still holds "info".
            Assert.ThrowsAny<ArgumentException>(() => StaticClass.WriteLog(empty_path, "info", new DataTable()));
            Assert.Equal(new[] { "info" }, File.ReadAllLines(empty_path));

            // Records that cannot be written are not lost without notice.
            Assert.Throws<UnauthorizedAccessException>(() => StaticClass.WriteLog(dir, "1,\t53200\r\n"));
        }

        [Fact]
        public void FileToDataList_NumbersPadsAndSumsFrames()
        {
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, "fw.bin");
            // 256 × 128 + 1 = 32769 bytes, which gives 256 full frames plus one frame holding the
            // last byte. Using i × 7 makes the bytes differ between frames.
            byte[] data = Enumerable.Range(0, 256 * 128 + 1).Select(i => (byte)(i * 7)).ToArray();
            File.WriteAllBytes(path, data);

            List<XmodemFrame> frames = StaticClass.FileToDataList(path);

            Assert.Equal(257, frames.Count);
            // Packet numbers start at 1, with a complement of 255 minus the number. Frame 254
            // carries number 255, frame 255 wraps to 0, and frame 256 is 1 again.
            Assert.Equal(new byte[] { 1, 254 }, new[] { frames[0]._pktNum, frames[0]._pktNumCp });
            Assert.Equal(new byte[] { 255, 0 }, new[] { frames[254]._pktNum, frames[254]._pktNumCp });
            Assert.Equal(new byte[] { 0, 255 }, new[] { frames[255]._pktNum, frames[255]._pktNumCp });
            Assert.Equal(1, frames[256]._pktNum);

            XmodemFrame last = frames[256];
            Assert.Equal(data.Last(), last._pktData[0]);
            // After its single data byte, the last frame is padded with 0x1A.
            Assert.All(last._pktData.Skip(1), b => Assert.Equal(0x1A, b));
            // The checksum is the sum of the 128 data bytes modulo 256, padding included.
            Assert.Equal((byte)(last._pktData.Sum(b => b) & 0xFF), last.chksum);

            byte[] frame = frames[1].Frame;
            // The frame is laid out as header 0x01, number, complement, 128 data bytes and
            // checksum, 132 bytes in all.
            Assert.Equal(132, frame.Length);
            Assert.Equal(new byte[] { 0x01, 2, 253 }, frame.Take(3));
            Assert.Equal(data.Skip(128).Take(128), frame.Skip(3).Take(128));
            Assert.Equal((byte)(data.Skip(128).Take(128).Sum(b => b) & 0xFF), frame[131]);

            // A file of whole frames gets no padding frame.
            File.WriteAllBytes(path, data.Take(256).ToArray());
            Assert.Equal(2, StaticClass.FileToDataList(path).Count);
        }
    }
}
