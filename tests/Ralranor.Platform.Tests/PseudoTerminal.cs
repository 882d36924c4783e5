/*
 * Wraps a libc pseudo-terminal so a test can act as the far end of a terminal connection. Bytes
 * written to the master reach whoever opened SlavePath, and Read collects what that side sends.
 * The constructor opens, grants and unlocks the master before asking for the slave name, and
 * Dispose closes the master.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace Ralranor.Platform.Tests
{
    /// <summary>
    /// A pseudo-terminal pair from libc: the test holds the master side, the connection under
    /// test opens the slave device (SlavePath).
    /// </summary>
    internal sealed class PseudoTerminal : IDisposable
    {
        /// <summary>
        /// O_NOCTTY keeps the master from becoming the controlling terminal of the test process;
        /// the values are those used on Linux.
        /// </summary>
        private const int O_RDWR = 2;
        private const int O_NOCTTY = 0x100;
        private const short POLLIN = 1;

        /// <summary>
        /// Sequential layout matching C's struct pollfd: an int descriptor followed by two shorts.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct PollFd
        {
            public int fd;
            public short events;
            public short revents;
        }

        [DllImport("libc", SetLastError = true)] private static extern int posix_openpt(int flags);
        [DllImport("libc", SetLastError = true)] private static extern int grantpt(int fd);
        [DllImport("libc", SetLastError = true)] private static extern int unlockpt(int fd);
        [DllImport("libc")] private static extern IntPtr ptsname(int fd);
        /// <summary>
        /// read and write return ssize_t, so they are mapped to IntPtr to match the platform's
        /// pointer size.
        /// </summary>
        [DllImport("libc", SetLastError = true)] private static extern IntPtr read(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc", SetLastError = true)] private static extern IntPtr write(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc", SetLastError = true)] private static extern int poll(ref PollFd fds, uint count, int timeout);
        [DllImport("libc")] private static extern int close(int fd);

        private readonly int m_Master;

        public PseudoTerminal()
        {
            m_Master = posix_openpt(O_RDWR | O_NOCTTY);
            // Short-circuit evaluation means grantpt and unlockpt run only on a valid descriptor,
            // and the slave side can be opened only after unlockpt has succeeded.
            if (m_Master < 0 || grantpt(m_Master) != 0 || unlockpt(m_Master) != 0)
                throw new InvalidOperationException("no pseudo-terminal: errno " + Marshal.GetLastWin32Error());
            // ptsname returns a pointer into a libc buffer, so it is copied into a managed string
            // at once.
            SlavePath = Marshal.PtrToStringAnsi(ptsname(m_Master));
        }

        public string SlavePath { get; private set; }

        public void Write(byte[] data)
        {
            // A partial write counts as a failure; there is no retry.
            Assert(write(m_Master, data, new IntPtr(data.Length)).ToInt64() == data.Length, "write");
        }

        /// <summary>Reads until count bytes came from the slave side, or 5 s have passed.</summary>
        public byte[] Read(int count)
        {
            var result = new byte[count];
            int got = 0;
            var end = DateTime.UtcNow.AddSeconds(5);
            while (got < count && DateTime.UtcNow < end)
            {
                var pfd = new PollFd { fd = m_Master, events = POLLIN };
                // Each poll waits up to 100 ms, and a timeout or error just loops again until the
                // 5 s deadline.
                if (poll(ref pfd, 1, 100) <= 0) continue;
                // Only the bytes still missing are requested, so the total never exceeds count.
                var buffer = new byte[count - got];
                long n = read(m_Master, buffer, new IntPtr(buffer.Length)).ToInt64();
                // A read of zero or less is retried after a short sleep instead of ending the
                // loop.
                if (n <= 0) { Thread.Sleep(10); continue; }
                Array.Copy(buffer, 0, result, got, (int)n);
                got += (int)n;
            }
            // On timeout the array is cut to the bytes actually received: asking for 8 and getting
            // 5 returns a 5-byte array, so callers detect a short read by its length.
            Array.Resize(ref result, got);
            return result;
        }

        public void Dispose()
        {
            close(m_Master);
        }

        private static void Assert(bool condition, string what)
        {
            // Because the imports set SetLastError, GetLastWin32Error gives the errno of the last
            // failing libc call.
            if (!condition) throw new InvalidOperationException(what + " failed: errno " + Marshal.GetLastWin32Error());
        }
    }
}
