using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace RT12100BatteryVIew.Tests
{
    /// <summary>
    /// Plays the battery pack on a pseudo-terminal pair: SerilPortManager opens Slave_Path, and
    /// this side reads what it sends and answers each command line through Answer.
    /// </summary>
    public sealed class PtyDevice
    {
        [DllImport("libc", SetLastError = true)]
        private static extern int openpty(out int amaster, out int aslave, IntPtr name, IntPtr termp, IntPtr winp);

        [DllImport("libc")]
        private static extern IntPtr ptsname(int fd);

        [DllImport("libc", SetLastError = true)]
        private static extern nint read(int fd, byte[] buf, nint count);

        [DllImport("libc", SetLastError = true)]
        private static extern nint write(int fd, byte[] buf, nint count);

        private readonly int master;
        private readonly List<byte> received = new List<byte>();
        private int line_start;

        public string Slave_Path { get; }

        /// <summary>
        /// Reply to a command line (without its line end); null keeps the device silent.
        /// </summary>
        public Func<string, string> Answer { get; set; } = line => null;

        public PtyDevice()
        {
            if (openpty(out master, out int slave, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero) != 0)
            {
                throw new InvalidOperationException("openpty failed: " + Marshal.GetLastWin32Error());
            }
            Slave_Path = Marshal.PtrToStringAnsi(ptsname(master));
            new Thread(ReadLoop) { IsBackground = true }.Start();
        }

        private void ReadLoop()
        {
            byte[] buf = new byte[4096];
            while (true)
            {
                nint n = read(master, buf, buf.Length);
                if (n <= 0)
                {
                    // No slave open yet (EIO): wait for the port to open.
                    Thread.Sleep(20);
                    continue;
                }
                lock (received)
                {
                    for (int i = 0; i < n; i++)
                    {
                        received.Add(buf[i]);
                        if (buf[i] == (byte)'\n')
                        {
                            string line = Encoding.ASCII.GetString(received.GetRange(line_start, received.Count - line_start).ToArray()).TrimEnd('\r', '\n');
                            line_start = received.Count;
                            string reply = Answer(line);
                            if (reply != null)
                            {
                                Send(reply);
                            }
                        }
                    }
                    Monitor.PulseAll(received);
                }
            }
        }

        public void Send(string text) => Send(Encoding.ASCII.GetBytes(text));

        public void Send(byte[] bytes) => write(master, bytes, bytes.Length);

        /// <summary>
        /// Forgets what was received so far.
        /// </summary>
        public void Clear()
        {
            lock (received)
            {
                received.Clear();
                line_start = 0;
            }
        }

        /// <summary>
        /// Waits until at least count bytes have been received and returns them.
        /// </summary>
        public byte[] WaitReceived(int count, int timeout_ms = 3000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(timeout_ms);
            lock (received)
            {
                while (received.Count < count && DateTime.Now < end)
                {
                    Monitor.Wait(received, 50);
                }
                return received.ToArray();
            }
        }
    }
}
