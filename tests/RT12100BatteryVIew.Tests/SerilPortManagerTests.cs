/*
 * Drives the shared SerilPortManager against a PtyDevice fixture. The manager opens the fixture's
 * Slave_Path port, and the fixture's Answer callback replies to each line written to it. Send and
 * WaitReceived let a test push raw data and collect what the manager wrote. xUnit builds a new
 * test object per test, but the manager instance is the same one each time, so the constructor
 * resets its mode, prompt list and device state before every test. The tests cover text commands
 * ended by a prompt, replies that arrive in pieces, reply logging, hex byte sends, disconnecting,
 * and the firmware update exchange.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using RT12100BatteryVIew.Model;
using RT12100BatteryVIew.Model.AssistClass;
using Xunit;

namespace RT12100BatteryVIew.Tests
{
    /// <summary>
    /// The serial jobs share the one SerilPortManager, so they stay in this one class.
    /// </summary>
    public class SerilPortManagerTests : IClassFixture<PtyDevice>
    {
        /// <summary>
        /// One fixture instance is shared by every test in this class.
        /// </summary>
        private readonly PtyDevice device;
        /// <summary>
        /// Every test object receives the same manager, so anything a test changes carries over
        /// unless the constructor resets it.
        /// </summary>
        private readonly SerilPortManager manager = SerilPortManager.GetSerilPortManager();

        public SerilPortManagerTests(PtyDevice device)
        {
            this.device = device;
            // By default the device does not answer.
            device.Answer = line => null;
            // Drops bytes left over from an earlier test.
            device.Clear();
            // 0 selects text mode, where replies are gathered as strings; the firmware test
            // switches to 1 for byte mode.
            manager.Serial_Port_Status = 0;
            // "$$" is the prompt that marks the end of a text reply.
            manager.Verify_Strs = new List<string> { "$$" };
            // Is_Open is nullable and becomes null after Dispose_Serial_Port, so the port is
            // reopened after the disconnect test.
            if (manager.Is_Open != true)
            {
                Assert.True(manager.Open_Serial_Port(device.Slave_Path, 115200, out string str_error), str_error);
            }
        }

        [Fact]
        public void Connect_CommandIsAnsweredUpToPromptOrTimesOut()
        {
            // Opening again while the port is already open must still succeed.
            Assert.True(manager.Open_Serial_Port(device.Slave_Path, 115200, out string str_error), str_error);
            device.Answer = line => line == "info" ? ConfigFilesTests.Reply("info.txt") : null;

            Assert.True(manager.Write_Massage("info", 2000, out string result));
            // The result is exactly the device reply, up to and including the prompt.
            Assert.Equal(ConfigFilesTests.Reply("info.txt"), result);

            // With no answer within 500 ms, the call returns false and sets the result to
            // "get_return_timeout".
            Assert.False(manager.Write_Massage("unknown", 500, out result));
            Assert.Equal("get_return_timeout", result);
        }

        [Fact]
        public void Connect_ReplyInPiecesIsGatheredUntilPrompt()
        {
            device.Answer = line =>
            {
                // The background task sends the reply in two pieces one second apart while
                // Write_Massage waits. The 3000 ms timeout covers that gap.
                Task.Run(() =>
                {
                    device.Send("Product   : BATPACK\r\n");
                    Thread.Sleep(1000);
                    device.Send("Sn        : P2312A0001\r\n$$");
                });
                return null;
            };

            Assert.True(manager.Write_Massage("info", 3000, out string result));
            Assert.Contains("BATPACK", result);
            // Reading continues past the first piece until "$$" arrives.
            Assert.EndsWith("$$", result);
        }

        [Fact]
        public void Connect_RepliesAreLoggedOnlyWhenRecordReturnIsSet()
        {
            // The log file is test.txt in the current directory.
            string log_path = Path.GetFullPath("test.txt");
            File.Delete(log_path);
            device.Answer = line => "Sn : P1,P2\r\n$$";
            try
            {
                // Record_Return is static: "0" turns logging off and "1" turns it on.
                SerilPortManager.Record_Return = "0";
                Assert.True(manager.Write_Massage("info", 2000, out _));
                Assert.False(File.Exists(log_path));

                SerilPortManager.Record_Return = "1";
                Assert.True(manager.Write_Massage("info", 2000, out _));
                // Commas in the logged reply become underscores, so "P1,P2" is written as "P1_P2".
                Assert.Contains("Sn : P1_P2", File.ReadAllText(log_path));
            }
            finally
            {
                // Resetting the static in finally keeps the logging setting from leaking into
                // other tests.
                SerilPortManager.Record_Return = null;
                File.Delete(log_path);
            }
        }

        [Fact]
        public void SwitchMode_HexSettingReachesDeviceAsBytes()
        {
            // Tokens are read as hex with or without a "0x" prefix and in either case; for
            // example, "4c" becomes 0x4C.
            byte[] be_first = StaticClass.String_To_Byte_List("0x7E 01 0x43 4c 0D", ' ');

            Assert.True(manager.Write_Massage(be_first));
            // WaitReceived(5) collects the five bytes that were sent.
            Assert.Equal(new byte[] { 0x7E, 0x01, 0x43, 0x4C, 0x0D }, device.WaitReceived(5));

            // A trailing separator or two in a row leave no empty byte.
            Assert.Equal(new byte[] { 0x7E, 0x01 }, StaticClass.String_To_Byte_List("7E  01 ", ' '));

            // An empty setting gives no bytes, and sending them fails instead of throwing.
            Assert.Null(StaticClass.String_To_Byte_List(" ", ' '));
            // A null array makes the call return false.
            Assert.False(manager.Write_Massage((byte[])null));
        }

        [Fact]
        public void Disconnect_SendsQuitAndReleasesPort()
        {
            // This overload appends a newline, so the device receives "cmdquit\n", which is eight
            // bytes.
            Assert.True(manager.Write_Massage("cmdquit", out string result));
            Assert.Equal("cmdquit\n", Encoding.ASCII.GetString(device.WaitReceived(8)));

            // After disposing, Serial_Port and Is_Open are both null, and closing still reports
            // success.
            manager.Dispose_Serial_Port();
            Assert.Null(manager.Serial_Port);
            Assert.Null(manager.Is_Open);
            Assert.True(manager.Close_Serial_Port(out _));
        }

        [Fact]
        public void FirmwareUpdate_StartsSendsFramesAndHearsTheResult()
        {
            string bin_path = Path.GetTempFileName();
            // 300 bytes give three 128-byte frames: 128, then 128, then 44 bytes followed by
            // padding.
            File.WriteAllBytes(bin_path, Enumerable.Range(0, 300).Select(i => (byte)i).ToArray());
            List<XmodemFrame> frames = StaticClass.FileToDataList(bin_path);
            File.Delete(bin_path);
            Assert.Equal(3, frames.Count);

            device.Answer = line => line == "updata" ? "Program start!\r\n" : null;
            // The start reply has no "$$", so the verify list is replaced by the text that ends
            // it.
            manager.Verify_Strs = new List<string> { "Program start!" };
            Assert.True(manager.Write_Massage("updata", 5000, out string str_res));
            Assert.Contains("Program start!", str_res);

            // Byte mode: the device's NAK goes to UpdateHander, which answers with a frame.
            var handed = new List<byte>();
            // In byte mode, incoming bytes go to UpdateHander instead of being gathered as text.
            // Here the handler answers a NAK (0x15) by writing the first 132-byte frame.
            manager.UpdateHander = bytes =>
            {
                // The lock guards the list shared between the handler and the assertion below.
                lock (handed) { handed.AddRange(bytes); }
                manager.Write_Massage(frames[0].Frame);
            };
            manager.Serial_Port_Status = 1;
            device.Clear();
            device.Send(new byte[] { 0x15 });
            Assert.Equal(frames[0].Frame, device.WaitReceived(132));
            lock (handed) { Assert.Equal(new byte[] { 0x15 }, handed); }

            // A frame written with the byte-returning overload gets the device's answer back.
            device.Answer = line => line.EndsWith("EOT") ? "\u0006" : null;
            manager.Time_Out = 3000;
            // The wait for this overload is governed by Time_Out. The device's ACK byte (0x06) is
            // returned, and the message string is empty.
            Assert.Equal(new byte[] { 0x06 }, manager.Write_Massage(Encoding.ASCII.GetBytes("EOT\n"), 0, out string str_ack));
            Assert.Equal(string.Empty, str_ack);

            // Text mode again: the listener returns once the result text arrives.
            manager.Serial_Port_Status = 0;
            manager.Verify_Strs = new List<string> { "Updata is OK!", "Updata error!" };
            // ListenSerialPort waits without sending anything. The 300 ms sleep lets it start
            // waiting before the result text is sent.
            Task<string> listen = Task.Run(() => manager.ListenSerialPort(5000));
            Thread.Sleep(300);
            device.Send("Updata is OK!\r\n");
            Assert.Contains("Updata is OK!", listen.Result);

            // When nothing arrives, ListenSerialPort returns "get_return_timeout" instead of a
            // status.
            Assert.Equal("get_return_timeout", manager.ListenSerialPort(300));
        }
    }
}
