/*
 * Wraps a Win32 event object, created or opened through WinApi, as a WaitHandle. It adds Set,
 * Reset and Pulse, and waits that call WaitForSingleObject and WaitForMultipleObjects directly.
 * When Handle is zero, Set, Reset, Pulse and WaitOne return false without calling the API.
 * Timeouts are converted to milliseconds, and any value at or above Int32.MaxValue becomes
 * Timeout.Infinite.
 */
using System;
using System.IO;
using System.Threading;

using Nini.Config;

using Ralranor.Native;

namespace Ralranor.Threading
{
	/// <summary>
	/// Invoking unmanaged events.
	/// </summary>
	public class NativeEvent : WaitHandle
	{
		/// <summary>
		/// Matches the Win32 WAIT_TIMEOUT code, which is returned when a wait elapses without a
		/// signal.
		/// </summary>
		public const int WaitTimeout = 258;

		/// <summary>
		/// Matches WAIT_FAILED as a signed int.
		/// </summary>
		public const int WaitFailed = -1;

		public NativeEvent(bool manualReset, bool initialState)
			: this(manualReset, initialState, null)
		{
		}

		public NativeEvent(bool manualReset, bool initialState, string name)
		{
			Handle = WinApi.CreateEvent(manualReset, initialState, name);
		}

		/// <summary>
		/// see WinApi.OpenEvent
		/// </summary>
        public NativeEvent(string name, WinApi.DesiredAccess accessMode)
		{
            Handle = WinApi.OpenEvent((int)accessMode, false, name);
			// CheckHandle treats both zero and -1 as failure.
			if (!CheckHandle(Handle))
			{
				throw new IOException(String.Format("Das Handle <{0}> konnte nicht geöffnet werden.", name ?? "null"));
			}
		}
		
		protected NativeEvent()
		{
		}

		public virtual bool Set()
		{
			return ((Handle != IntPtr.Zero) && WinApi.SetEvent(Handle));
		}

		public virtual bool Reset()
		{
			return ((Handle != IntPtr.Zero) && WinApi.ResetEvent(Handle));
		}

		public virtual bool Pulse()
		{
			return ((Handle != IntPtr.Zero) && WinApi.PulseEvent(Handle));
		}

		#region Overrides of WaitHandle

        public override bool WaitOne()
        {
            return WaitOne(TimeSpan.MaxValue);
        }

		public bool WaitOne(TimeSpan timeout)
		{
			// Only a result of 0 (signaled) gives true; a timeout or a failure gives false.
			return ((Handle != IntPtr.Zero) && (WinApi.WaitForSingleObject(Handle, TimeSpanToMilliseconds(timeout)) == 0));
		}
		
		public static int WaitAny(NativeEvent[] events)
		{
			return NativeEvent.WaitAny(events, TimeSpan.MaxValue);
		}

		public static int WaitAny(NativeEvent[] events, TimeSpan timeout)
		{
			IntPtr[] handles = new IntPtr[events.Length];
			for (int i = 0; i < events.Length; i++)
			{
				handles[i] = events[i].Handle;
			}
			// Returns the raw API result: the array index of the signaled event, WaitTimeout or
			// WaitFailed.
			return WinApi.WaitForMultipleObjects(handles, false, TimeSpanToMilliseconds(timeout));
		}

		#endregion

		#region Private Methods

		private static Int32 TimeSpanToMilliseconds(TimeSpan timeSpan)
		{
			// Example: TimeSpan.MaxValue is above Int32.MaxValue ms and becomes Timeout.Infinite
			// (-1); 1.5 seconds becomes 1500.
			return ((timeSpan.TotalMilliseconds >= Int32.MaxValue) ? Timeout.Infinite : (Int32)timeSpan.TotalMilliseconds);
		}

		private static bool CheckHandle(IntPtr handle)
		{
			return ((handle != IntPtr.Zero) && (handle != new IntPtr(-1)));
		}
		#endregion
	}
}
