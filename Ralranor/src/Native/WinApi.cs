/*
 * Wraps Windows and Windows CE system calls for managed code with platform-invoke declarations for
 * kernel32, user32 and coredll, plus the constants, flag enums and small managed helpers they
 * need. Most imports are exposed directly. Where the native side wants BOOL integers, sentinel
 * values or flat byte buffers, a private extern is paired with a public wrapper that turns bool
 * into 1 or 0, maps results to bool or DateTime, or decodes a byte array at fixed offsets. File
 * searches and attribute queries share one pattern: the caller passes FlatStruct of Win32FindData
 * or Win32FileAttributeData to the native call, then reads typed properties that decode those same
 * bytes. Conversions between System.IO enums and the native enums run in both directions, and the
 * window search helpers combine GetWindow walks with class-name and title checks. All members are
 * static, and the only state is one static flag set when the type loads.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;
using System.Security;

namespace Ralranor.Native
{
	/// <summary>
	/// Every member is static or a nested type, so the class is used by name and never needs an
	/// instance.
	/// </summary>
	public class WinApi
	{
		#region Structs

		/// <summary>
		/// One-byte enum so it fills exactly the single native byte for the AC line state; 0xff
		/// marks a state the system could not determine.
		/// </summary>
		public enum ACLineStatus : byte 
		{
			Offline		= 0x00,
			Online		= 0x01,
			BackupPower	= 0x02,
			Unknown		= 0xff,
		}

		/// <summary>
		/// Bit flags in one byte. Unknown is 0xFF and so has every bit set, which makes a test such
		/// as (flags &amp; Charging) != 0 true for Unknown as well; compare for equality with
		/// Unknown before testing single bits.
		/// </summary>
		[Flags]
		public enum BatteryFlags : byte 
		{
			High		= 0x01,
			Low			= 0x02,
			Critical	= 0x04,
			Charging	= 0x08,
			NoBattery	= 0x80,
			Unknown		= 0xFF,
		}

		/// <summary>
		/// Value that BatteryLifePercent and BackupBatteryLifePercent hold when no percentage is
		/// available; compare against it before treating the byte as 0 to 100.
		/// </summary>
		public const byte BatteryPercentageUnknown  = 0xFF;
		/// <summary>
		/// Sentinel carried by the native DWORD lifetime fields when the time is not known; the
		/// SystemPowerStatus properties map it to 0.
		/// </summary>
		internal const uint BatteryLifeUnknown       = 0xFFFFFFFF;

		/// <summary>
		/// Sequential layout keeps the native field order. The four one-byte fields before
		/// BatteryLifeTime fill one four-byte slot, and so do the four before
		/// dwBackupBatteryLifeTime, so the struct is 24 bytes with no padding; removing or
		/// reordering a Reserved byte would shift every later field.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct SystemPowerStatus
		{
			public ACLineStatus ACLineStatus;
			public BatteryFlags BatteryFlag;
			public byte BatteryLifePercent;
			internal byte Reserved1;
			/// <summary>
			/// Marshaled straight from the native DWORD into an int, so an unknown lifetime
			/// (0xFFFFFFFF) appears here as -1, not as 0 as with the properties below.
			/// </summary>
			public int BatteryLifeTime;
			private uint dwBatteryFullLifeTime;
			internal byte Reserved2;
			public BatteryFlags BackupBatteryFlag;
			public byte BackupBatteryLifePercent;
			internal byte Reserved3;
			private uint dwBackupBatteryLifeTime;
			private uint dwBackupBatteryFullLifeTime;

			/// <summary>
			/// Maps the unknown sentinel to 0. Any other stored value above int.MaxValue makes
			/// Convert.ToInt32 throw OverflowException.
			/// </summary>
			public int BatteryFullLifeTime
			{
				get
				{ 
					if (dwBatteryFullLifeTime == WinApi.BatteryLifeUnknown) 
					{
						return 0;
					} 
					else 
					{
						return Convert.ToInt32(dwBatteryFullLifeTime);
					}
				}
			}

			/// <summary>
			/// Same mapping as BatteryFullLifeTime: 0xFFFFFFFF becomes 0, values above int.MaxValue
			/// throw OverflowException.
			/// </summary>
			public int BackupBatteryLifeTime
			{
				get
				{ 
					if (dwBackupBatteryLifeTime == WinApi.BatteryLifeUnknown) 
					{
						return 0;
					} 
					else 
					{
						return Convert.ToInt32(dwBackupBatteryLifeTime);
					}
				}
			}

			/// <summary>
			/// Same mapping as BatteryFullLifeTime, applied to the backup battery's full lifetime.
			/// </summary>
			public int BackupBatteryFullLifeTime 
			{
				get
				{ 
					if (dwBackupBatteryFullLifeTime == WinApi.BatteryLifeUnknown) 
					{
						return 0;
					} 
					else 
					{
						return Convert.ToInt32(dwBackupBatteryFullLifeTime);
					}
				}
			}
		}

        /// <summary>
        /// 0xFFFFFFFF reinterpreted as int is -1; passing it as dwMilliseconds to the wait calls
        /// means wait without limit.
        /// </summary>
        public const int INFINITE                               = unchecked((int)0xFFFFFFFF);  // Infinite timeout
        /// <summary>
        /// WAIT_OBJECT_0 plus n means the handle at index n of the wait array was signalled, e.g. a
        /// result of 2 for the third handle.
        /// </summary>
        public const int WAIT_OBJECT_0                          = 0;
        public const int WAIT_TIMEOUT                           = 258;
        /// <summary>
        /// Same bit pattern as INFINITE, so a wait result of -1 means the call failed; a timeout is
        /// reported as WAIT_TIMEOUT (258) instead.
        /// </summary>
        public const int WAIT_FAILED                            = unchecked((int)0xFFFFFFFF);
        /// <summary>
        /// Access mask for OpenEvent that requests every event right.
        /// </summary>
        public const int EVENT_ALL_ACCESS = 0x1F0003;
        private const int EVENT_PULSE = 1;
        private const int EVENT_RESET = 2;
        private const int EVENT_SET = 3;
        /// <summary>
        /// Wake-mask bits for MsgWaitForMultipleObjects; they choose which kinds of queued input
        /// end the wait.
        /// </summary>
        public const int QS_KEY           = 0x0001;
        public const int QS_MOUSEMOVE     = 0x0002;
        public const int QS_MOUSEBUTTON   = 0x0004;
        public const int QS_POSTMESSAGE   = 0x0008;
        public const int QS_TIMER         = 0x0010;
        public const int QS_PAINT         = 0x0020;
        public const int QS_SENDMESSAGE   = 0x0040;
        /// <summary>
        /// Combined masks: QS_MOUSE = 0x06, QS_INPUT = 0x07, QS_ALLEVENTS = 0x3F, and QS_ALLINPUT =
        /// 0x7F, which also includes sent messages.
        /// </summary>
        public const int QS_MOUSE           = QS_MOUSEMOVE | QS_MOUSEBUTTON;
        public const int QS_INPUT           = QS_MOUSE | QS_KEY;
        public const int QS_ALLEVENTS       = QS_INPUT | QS_POSTMESSAGE | QS_TIMER | QS_PAINT;
        public const int QS_ALLINPUT        = QS_INPUT | QS_POSTMESSAGE | QS_TIMER | QS_PAINT | QS_SENDMESSAGE;

        /// <summary>
        /// Private import that takes the native BOOL as an int; callers use the bool wrapper below.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetSystemPowerStatusEx", SetLastError = true)]
		private static extern bool GetSystemPowerStatusExExtern(out SystemPowerStatus pStatus, int fUpdate);

        /// <summary>
        /// Fills powerStatus and returns the native success result; update becomes 1 or 0 for
        /// fUpdate, which asks for fresh values rather than cached ones.
        /// </summary>
        public static bool GetSystemPowerStatusEx(out SystemPowerStatus powerStatus, bool update)
		{
            return GetSystemPowerStatusExExtern(out powerStatus, update ? 1 : 0);
		}

        /// <summary>
        /// Window handle value that addresses every top-level window when passed to SendMessage or
        /// PostMessage.
        /// </summary>
        public const int HWND_BROADCAST                         = 0xffff;

		#region message IDs

		public const int WM_CLOSE = 0x0010;
		public const int WM_QUIT = 0x0012;
		public const int WM_HOTKEY = 0x0312;
		/// <summary>
		/// Base of the range for control- and application-defined messages; the toolbar IDs below
		/// are offsets from it, e.g. TB_ENABLEBUTTON = 0x401.
		/// </summary>
		public const int WM_USER	= 0x0400;
		public const uint WM_WININICHANGE = 0x001A;
		/// <summary>
		/// Values for the wRemoveMsg argument of PeekMessage: PM_NOREMOVE leaves the message
		/// queued, PM_REMOVE takes it out.
		/// </summary>
		public const uint PM_NOREMOVE           = 0;
		public const uint PM_REMOVE             = 1;

		// Messages for Command Bars
		public const uint TB_ENABLEBUTTON            = WM_USER + 1;
		public const uint TB_CHECKBUTTON             = WM_USER + 2;
		public const uint TB_PRESSBUTTON             = WM_USER + 3;
		public const uint TB_HIDEBUTTON              = WM_USER + 4;
		public const uint TB_INDETERMINATE           = WM_USER + 5;
		public const uint TB_GETBUTTON               = WM_USER + 23;
		public const uint TB_BUTTONCOUNT             = WM_USER + 24;
		public const uint TB_CUSTOMIZE               = WM_USER + 27;
		public const uint TB_GETBUTTONTEXTA          = WM_USER + 45;
		public const uint TB_GETBUTTONTEXTW          = WM_USER + 75;
		public const uint TB_SETBUTTONINFO           = WM_USER + 64;
		public const uint TB_GETBUTTONSIZE           = WM_USER + 58;
		public const uint TB_GETSTATE                = WM_USER + 18;
		public const uint TB_GETBUTTONINFO           = WM_USER + 63;
		public const uint TB_ISBUTTONPRESSED         = WM_USER + 11;
		/// <summary>
		/// Written as the literal 0x0400 + 33, which equals WM_USER + 33 = 0x421.
		/// </summary>
		public const uint TB_AUTOSIZE = 0x0400 + 33;

		#endregion

		#region Catalog

		/// <summary>
		/// Maximum path length in characters; Win32FindData uses the same 260 as the width of its
		/// file-name field.
		/// </summary>
		public const int MAX_PATH = 260;
		/// <summary>
		/// Inputs for CTL_CODE below.
		/// </summary>
		public const int FILE_DEVICE_HAL = 0x00000101;
		public const int METHOD_BUFFERED = 0;
		public const int FILE_ANY_ACCESS = 0;
		public const int FILE_READ_ACCESS = 1;

		/// <summary>
		/// A class rather than a struct, so it reaches CreateMsgQueue by reference without ref; the
		/// constructor sets dwSize to the marshaled size, 20 bytes for five ints.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public class MSGQUEUEOPTIONS
		{
			public int dwSize;
			public int dwFlags;
			public int dwMaxMessages;
			public int cbMaxMessage;
			public int bReadAccess;

			/// <summary>
			/// Defaults are no flags, at most 20 queued messages of at most 100 bytes each, and
			/// bReadAccess 0, i.e. false; a reader of the same queue name needs it set to 1.
			/// </summary>
			public MSGQUEUEOPTIONS()
			{
				this.dwSize = Marshal.SizeOf(typeof(MSGQUEUEOPTIONS));
				this.dwFlags = 0;
				this.dwMaxMessages = 20;
				this.cbMaxMessage = 100;
				this.bReadAccess = 0;
			}

		}

		/// <summary>
		/// A class for the same reason as MSGQUEUEOPTIONS; dwSize is preset to the marshaled size,
		/// 28 bytes for six uints and two ushorts, and GetMsgQueueInfo fills in the rest.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public class MSGQUEUEINFO
		{
			public uint dwSize;
			public uint dwFlags;
			public uint dwMaxMessages;
			public uint cbMaxMessage;
			public uint dwCurrentMessages;
			public uint dwMaxQueueMessages;
			public ushort wNumReaders;
			public ushort wNumWriters;

			public MSGQUEUEINFO()
			{
				this.dwSize = (uint) Marshal.SizeOf(typeof(MSGQUEUEINFO));
			}
		}

		/// <summary>
		/// Private import with the BOOL as an int; the public wrapper converts from bool.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint="CreateMutex", SetLastError=true)]
		private static extern IntPtr CreateMutexIntern(IntPtr lpMutexAttributes, int initialOwner, string mutexName);

		/// <summary>
		/// Returns the mutex handle, or IntPtr.Zero on failure. If the name already exists, the
		/// existing mutex is opened and Marshal.GetLastWin32Error reports ERROR_ALREADY_EXISTS,
		/// which IsInstanceRunning relies on.
		/// </summary>
		public static IntPtr CreateMutex(IntPtr lpMutexAttributes, bool initialOwner, string mutexName)
		{
			return CreateMutexIntern(lpMutexAttributes, initialOwner ? 1 : 0, mutexName);
		}

		[DllImport("kernel32.dll", EntryPoint="ReleaseMutex", SetLastError=true)]
		public static extern bool ReleaseMutex(IntPtr hMutex);

		/// <summary>
		/// Returns IntPtr.Zero on failure; lInitialCount must lie between 0 and lMaximumCount.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint="CreateSemaphore", SetLastError=true)]
		public static extern IntPtr CreateSemaphore(IntPtr lpSemaphoreAttributes, int lInitialCount, int lMaximumCount, string lpName);

		/// <summary>
		/// Adds lReleaseCount to the semaphore count and writes the count from before the release
		/// into lpPreviousCount; returns nonzero on success.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint="ReleaseSemaphore", SetLastError=true)]
		public static extern int ReleaseSemaphore(IntPtr hSemaphore, int lReleaseCount, ref int lpPreviousCount);

		/// <summary>
		/// Ticks per second of the counter that QueryPerformanceCounter reads. Elapsed seconds are
		/// (second reading - first reading) / frequency, e.g. 2,500,000 ticks at 1,000,000 per
		/// second is 2.5 s.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint="QueryPerformanceFrequency", SetLastError=true)]
		public static extern bool QueryPerformanceFrequency(out ulong frequency);

		[DllImport("kernel32.dll", EntryPoint="QueryPerformanceCounter", SetLastError=true)]
		public static extern bool QueryPerformanceCounter(out ulong counter);

		/// <summary>
		/// Returns a queue handle for the given name and options, or IntPtr.Zero on failure; each
		/// handle obtained here is released with CloseMsgQueue.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint="CreateMsgQueue", SetLastError=true)]
		public static extern IntPtr CreateMsgQueue(string name, MSGQUEUEOPTIONS options);

		[DllImport("kernel32.dll", EntryPoint="CloseMsgQueue", SetLastError=true)]
		public static extern int CloseMsgQueue(IntPtr hMsgQ);

		[DllImport("kernel32.dll", EntryPoint="GetMsgQueueInfo", SetLastError=true)]
		public static extern bool GetMsgQueueInfo(IntPtr hMsgQ, MSGQUEUEINFO lpInfo);

		/// <summary>
		/// Copies one message into lpBuffer. A buffer of cbMaxMessage bytes (100 with the defaults)
		/// holds any message the queue accepts; dwTimeout takes milliseconds or INFINITE.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint="ReadMsgQueue", SetLastError=true)]
		public static extern int ReadMsgQueue(IntPtr hMsgQ, byte[] lpBuffer, int cbBufferSize, out int lpNumberOfBytesRead, int dwTimeout, out int pdwFlags);

		/// <summary>
		/// Writes cbDataSize bytes from lpBuffer; the size may not exceed the queue's cbMaxMessage.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint="WriteMsgQueue", SetLastError=true)]
		public static extern int WriteMsgQueue(IntPtr hMsgQ, byte[] lpBuffer, int cbDataSize, int dwTimeout, int dwFlags);

		/// <summary>
		/// Explicit Unicode char set, so the name is passed as UTF-16; returns IntPtr.Zero if no
		/// event with that name exists or access is refused.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint="OpenEvent", CharSet=CharSet.Unicode, SetLastError=true)]
		public static extern IntPtr OpenEvent(int dwDesiredAccess, bool bInheritHandle, string lpName);

		/// <summary>
		/// Returns WAIT_OBJECT_0, WAIT_TIMEOUT or WAIT_FAILED; dwMilliseconds is a timeout or
		/// INFINITE.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint="WaitForSingleObject", SetLastError=true)]
		public static extern int WaitForSingleObject(IntPtr hHandle, int dwMilliseconds);

		/// <summary>
		/// Private import whose first argument is always sent as 0 in place of security attributes.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint="CreateEvent", SetLastError=true)]
		private static extern IntPtr CreateEventIntern(int dwReserved1, int bManualReset, int bInitialState, string name);

		/// <summary>
		/// Creates or opens a named event, or an unnamed one when name is null. With bManualReset
		/// true the event stays signalled until ResetEvent; with false, releasing one waiter resets
		/// it.
		/// </summary>
		public static IntPtr CreateEvent(bool bManualReset, bool bInitialState, string name)
		{
			return CreateEventIntern(0, bManualReset ? 1 : 0, bInitialState ? 1 : 0, name);
		}
	 
		/// <summary>
		/// Private imports that SetEvent, ResetEvent and PulseEvent below call.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint="SetEvent", SetLastError=true)]
		private static extern bool SetEventExternal(IntPtr hEvent);

		[DllImport("kernel32.dll", EntryPoint="ResetEvent", SetLastError=true)]
		private static extern bool ResetEventExternal(IntPtr hEvent);

		[DllImport("kernel32.dll", EntryPoint="PulseEvent", SetLastError=true)]
		private static extern bool PulseEventExternal(IntPtr hEvent);

		/// <summary>
		/// Private overload with an explicit count; the public overload takes the count from the
		/// array.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint="WaitForMultipleObjects", SetLastError=true)]
		private static extern int WaitForMultipleObjects(int nCount, IntPtr[] lpHandles, int fWaitAll, int dwMilliseconds);

		/// <summary>
		/// Waits for any of the handles (fWaitAll false) or all of them (true); the result is
		/// WAIT_OBJECT_0 plus the index of the signalled handle, WAIT_TIMEOUT or WAIT_FAILED. Any
		/// exception raised on the managed side, including NullReferenceException from a null
		/// array, is rethrown as WinAPIException built from a fixed message, the method name and
		/// the caught exception.
		/// </summary>
		public static int WaitForMultipleObjects(IntPtr[] handles, bool fWaitAll, int dwMilliseconds)
		{
			try
			{
				return WaitForMultipleObjects(handles.Length, handles, fWaitAll ? 1 : 0, dwMilliseconds);
			}
			catch(Exception e)
			{
				throw new WinAPIException("Unerwartete Ausnahme", "WinApi.WaitForMultipleObjects", e);
			}
		}

		/// <summary>
		/// Imported from user32 with a trailing flags argument, which the wrapper always passes as
		/// 0.
		/// </summary>
		[DllImport("user32.dll", EntryPoint="MsgWaitForMultipleObjectsEx", SetLastError=true)]
		private static extern int MsgWaitForMultipleObjectsEx (int nCount, IntPtr[] lpHandles, int dwMilliseconds, int dwWakeMask, int dwFlags);
        
		/// <summary>
		/// Like WaitForMultipleObjects, but the wait also ends when input matching dwWakeMask (QS_
		/// values) arrives; the result is then WAIT_OBJECT_0 + handles.Length, e.g. 2 with two
		/// handles. Exceptions are wrapped the same way.
		/// </summary>
		public static int MsgWaitForMultipleObjects(IntPtr[] handles, int dwMilliseconds, int dwWakeMask)
		{
			try
			{
				return MsgWaitForMultipleObjectsEx(handles.Length, handles, dwMilliseconds, dwWakeMask, 0);
			}
			catch(Exception e)
			{
				throw new WinAPIException("Unerwartete Ausnahme", "WinApi.MsgWaitForMultipleObjects", e);
			}
		}
        
		/// <summary>
		/// Thin forwards to the private imports; each returns the native success flag.
		/// </summary>
		public static bool SetEvent(IntPtr hEvent)
		{
			return SetEventExternal(hEvent);
		}

		public static bool PulseEvent(IntPtr hEvent)
		{
			return PulseEventExternal(hEvent);
		}

		public static bool ResetEvent(IntPtr hEvent)
		{
			return ResetEventExternal(hEvent);
		}

		/// <summary>
		/// Two SendMessage overloads exist: this user32 one takes IntPtr parameters and the coredll
		/// one below takes uint. The compiler picks one by argument types, so how the arguments are
		/// typed decides which library is called.
		/// </summary>
		[DllImport("user32.dll", EntryPoint="SendMessage", SetLastError=true)]
		public static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);
        
		[DllImport("coredll.dll", EntryPoint="SendMessage")]
		public static extern IntPtr SendMessage(IntPtr hWnd, uint msg, uint wParam, uint lParam);

		/// <summary>
		/// Queues the message and returns without waiting for it to be handled, unlike SendMessage.
		/// </summary>
		[DllImport("user32.dll", EntryPoint="PostMessage", SetLastError=true)]
		public static extern bool PostMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

		/// <summary>
		/// Returns nonzero when a message was available; wRemoveMsg is PM_NOREMOVE or PM_REMOVE.
		/// </summary>
		[DllImport("user32.dll", EntryPoint="PeekMessage", SetLastError=true)]
		public static extern int PeekMessage(out MSG lpMsg, IntPtr hWnd, uint wMsgFilterMin, uint wMsgFilterMax, uint wRemoveMsg);

		/// <summary>
		/// Blocks until a message arrives and returns false for WM_QUIT, which ends a GetMessage,
		/// TranslateMessage, DispatchMessage loop.
		/// </summary>
		[DllImport("user32.dll", EntryPoint="GetMessageW", SetLastError=true)]
		public static extern bool GetMessage(out MSG lpMsg, IntPtr hWnd, uint wMsgFilterMin, uint wMsgFilterMax);

		[DllImport("user32.dll", EntryPoint="TranslateMessage", SetLastError=true)]
		public static extern bool TranslateMessage(out MSG lpMsg);

		[DllImport("user32.dll", EntryPoint="DispatchMessage", SetLastError=true)]
		public static extern bool DispatchMessage(ref MSG lpMsg);
        
		/// <summary>
		/// Posts WM_QUIT with nExitCode to the calling thread's queue.
		/// </summary>
		[DllImport("user32.dll", EntryPoint="PostQuitMessage", SetLastError=true)]
		public static extern void PostQuitMessage(int nExitCode);

		/// <summary>
		/// Managed form of the native message record, with the point split into pt_x and pt_y; the
		/// field order must stay as it is for the imports that fill it.
		/// </summary>
		public struct MSG
		{
			public IntPtr hwnd;
			public int message;
			public IntPtr wParam;
			public IntPtr lParam;
			public int time;
			public int pt_x;
			public int pt_y;
		}
 
		/// <summary>
		/// Returns a module handle or IntPtr.Zero; each successful load is paired with FreeLibrary,
		/// and GetProcAddress looks up exports in the module.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint="LoadLibrary", SetLastError=true)]
		public static extern IntPtr LoadLibrary(string lpLibFileName);


		[DllImport("kernel32.dll", EntryPoint="FreeLibrary", SetLastError=true)]
		private static extern int FreeLibraryIntern(IntPtr handle);

		/// <summary>
		/// Converts the native nonzero-on-success int to bool.
		/// </summary>
		public static bool FreeLibrary(IntPtr handle)
		{
			return (FreeLibraryIntern(handle) != 0);
		}

		[DllImport("kernel32.dll", EntryPoint="GetProcAddress", SetLastError=true)]
		public static extern IntPtr GetProcAddress(IntPtr handle, string lpProcName);

		//
		// Controls the direct access to hardware devices.
		// Defines the device type, access, function code, and method of I/O for a device input-output (I/O) control code.
		//

		public static int CTL_CODE(int deviceType, int function, int method, int access)
		{
			// Packs the parts into one 32-bit code: device type from bit 16 up, access in bits 14
			// and 15, function in bits 2 to 13 and method in bits 0 and 1. Example:
			// CTL_CODE(FILE_DEVICE_HAL, 1, METHOD_BUFFERED, FILE_ANY_ACCESS) = 0x101 << 16 | 1 <<
			// 2 = 0x01010004.
			return ((deviceType << 16) | (access << 14) | (function << 2) | method);
		}

		/// <summary>
		/// Returns nonzero on success, or 0 on failure with the reason in the last Win32 error.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint="CreateDirectory", SetLastError=true)]
		public static extern int CreateDirectory(string lpPathName, IntPtr lpSecurityAttributes);

		[DllImport("kernel32.dll", EntryPoint="RemoveDirectory", SetLastError=true)]
		public static extern int RemoveDirectory(string lpPathName);

		/// <summary>
		/// Sends dwIoControlCode (see CTL_CODE) to the device; lpBytesReturned receives how many
		/// bytes were written into lpOutBuffer.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint="DeviceIoControl", SetLastError=true)]
		public static extern int DeviceIoControl(IntPtr hDevice, int dwIoControlCode, byte[] lpInBuffer, int nInBufferSize, byte[] lpOutBuffer, int nOutBufferSize, ref int lpBytesReturned, IntPtr lpOverlapped);

		/// <summary>
		/// Writes the current directory into lpBuffer and returns the number of characters written,
		/// or the required size when nBufferLength is too small.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint="GetCurrentDirectoryW", SetLastError=true)]
		public static extern int GetCurrentDirectoryW(int nBufferLength, char[] lpBuffer);
		
		/// <summary>
		/// Info-level argument for FindFirstFileEx; FindExInfoStandard fills the layout that
		/// Win32FindData decodes.
		/// </summary>
		public enum FileInfoLevel : int
		{
    
			FindExInfoStandard          = 0,
			FindExMaxInfoLevel          = 1
		}; 
 
		/// <summary>
		/// Search-operation argument for FindFirstFileEx; the members after the first are numbered
		/// 1, 2 and 3 by position.
		/// </summary>
		public enum FileSearchOps : int
		{
			FindExSearchNameMatch       = 0,
			FindExSearchLimitToDirectories,
			FindExSearchLimitToDevices,
			FindExSearchMaxSearchOp
		};

		[DllImport("kernel32.dll", EntryPoint="SetCurrentDirectoryW", SetLastError=true)]
		public static extern int SetCurrentDirectoryW(string lpPathName); 

		/// <summary>
		/// Starts a search and fills lpFindFileData, which should be Win32FindData.FlatStruct.
		/// Returns a search handle, or INVALID_HANDLE_VALUE (-1) when nothing matches; continue
		/// with FindNextFile on the same buffer and end with FindClose.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint="FindFirstFileEx", SetLastError=true)]
		public static extern IntPtr FindFirstFileEx(string      lpFileName,
          FileInfoLevel fInfoLevelId,
          byte[]        lpFindFileData,
          FileSearchOps fSearchOp,
          byte[]        lpSearchFilter,       
          int           dwAdditionalFlags);

		/// <summary>
		/// Wraps the flat byte buffer that the file-search calls fill and decodes its fields on
		/// demand, so each property reflects whatever the last FindFirstFileEx or FindNextFile
		/// wrote.
		/// </summary>
		public class Win32FindData
		{
			/// <summary>
			/// Each offset follows from the previous field: attributes at 0, creation time at 4,
			/// last access at 12, last write at 20, size high at 28, size low at 32, reserved at
			/// 36, file name at 44 and short name at 304, for 318 bytes in all. Changing one length
			/// moves every later offset.
			/// </summary>
			private const int FileAttributesOffset = 0;
			private const int FileAttributesLength = 4;
			private const int CreationTimeOffset = FileAttributesOffset + FileAttributesLength;
			private const int CreationTimeLength = 8;
			private const int LastAccessTimeOffset = CreationTimeOffset + CreationTimeLength;
			private const int LastAccessTimeLength = 8;
			private const int LastWriteTimeOffset = LastAccessTimeOffset + LastAccessTimeLength;
			private const int LastWriteTimeLength = 8;
			private const int FileSizeHighOffset = LastWriteTimeOffset + LastWriteTimeLength;
			private const int FileSizeHighLength = 4;
			private const int FileSizeLowOffset = FileSizeHighOffset + FileSizeHighLength;
			private const int FileSizeLowLength = 4;
			private const int ReservedOffset = FileSizeLowOffset + FileSizeLowLength;
			private const int ReservedLength = 8;
			private const int FileNameOffset = ReservedOffset + ReservedLength;
			private const int FileNameLength = 260;
			private const int AFileNameOffset = FileNameOffset + FileNameLength;
			private const int AFileNameLength = 14;
			private const int FlatStructLength = FileNameOffset + FileNameLength + AFileNameLength;

			/// <summary>
			/// Allocated once per instance and reused across calls; a new array is already zero,
			/// and the constructor clears it again.
			/// </summary>
			private byte[] m_FlatStruct = new byte[FlatStructLength];
	        
			public Win32FindData()
			{
				Array.Clear(m_FlatStruct, 0, m_FlatStruct.Length);
			}

			/// <summary>
			/// Returns the live array, not a copy, so native calls write straight into the storage
			/// the properties read.
			/// </summary>
			public byte[] FlatStruct
			{
				get 
				{
					return m_FlatStruct;
				}
			}

			public string Name
			{
				get
				{
					// Decodes all 260 bytes of the name field as ASCII and cuts at the first NUL;
					// with no NUL, all 260 characters are returned. Bytes above 127 decode as '?'.
					string name = System.Text.Encoding.ASCII.GetString(m_FlatStruct, FileNameOffset, FileNameLength);
					int i = name.IndexOf('\0');
					return (i < 0) ? name : name.Substring(0, i);
				}
			}
 
			public ulong Size
			{
				get
				{
					// Joins the two 32-bit halves, low from offset 32 and high from 28; e.g. high
					// 1 and low 5 give 4,294,967,296 + 5 = 4,294,967,301.
					return BitConverter.ToUInt32(m_FlatStruct, FileSizeLowOffset) + (((ulong)BitConverter.ToUInt32(m_FlatStruct, FileSizeHighOffset))<<32);
				}
			}

			public System.IO.FileAttributes Attributes
			{
				get
				{
					// Maps each native bit checked below to the System.IO flag with the same
					// meaning; bits without a check, such as the offline bit, are dropped.
					// FILE_ATTRIBUTE_ENCRYPTED shares the value 0x40 with FILE_ATTRIBUTE_INROM, so
					// that bit is reported as Encrypted.
					System.IO.FileAttributes attrs = (System.IO.FileAttributes)0;
					uint nativeAttrs = BitConverter.ToUInt32(m_FlatStruct, FileAttributesOffset);

					if ((nativeAttrs & (uint)FileAttributes.FILE_ATTRIBUTE_ARCHIVE) != 0) 
					{
						attrs |= System.IO.FileAttributes.Archive;
					}
					if ((nativeAttrs & (uint)FileAttributes.FILE_ATTRIBUTE_COMPRESSED) != 0) 
					{
						attrs |= System.IO.FileAttributes.Compressed;
					}
					if ((nativeAttrs & (uint)FileAttributes.FILE_ATTRIBUTE_DIRECTORY) != 0) 
					{
						attrs |= System.IO.FileAttributes.Directory;
					}
					if ((nativeAttrs & (uint)FileAttributes.FILE_ATTRIBUTE_ENCRYPTED) != 0) 
					{
						attrs |= System.IO.FileAttributes.Encrypted;
					}
					if ((nativeAttrs & (uint)FileAttributes.FILE_ATTRIBUTE_HIDDEN) != 0) 
					{
						attrs |= System.IO.FileAttributes.Hidden;
					}
					if ((nativeAttrs & (uint)FileAttributes.FILE_ATTRIBUTE_NORMAL) != 0) 
					{
						attrs |= System.IO.FileAttributes.Normal;
					}
					if ((nativeAttrs & (uint)FileAttributes.FILE_ATTRIBUTE_NOT_CONTENT_INDEXED) != 0) 
					{
						attrs |= System.IO.FileAttributes.NotContentIndexed;
					}
					if ((nativeAttrs & (uint)FileAttributes.FILE_ATTRIBUTE_READONLY) != 0) 
					{
						attrs |= System.IO.FileAttributes.ReadOnly;
					}
					if ((nativeAttrs & (uint)FileAttributes.FILE_ATTRIBUTE_REPARSE_POINT) != 0) 
					{
						attrs |= System.IO.FileAttributes.ReparsePoint;
					}
					if ((nativeAttrs & (uint)FileAttributes.FILE_ATTRIBUTE_SPARSE_FILE) != 0) 
					{
						attrs |= System.IO.FileAttributes.SparseFile;
					}
					if ((nativeAttrs & (uint)FileAttributes.FILE_ATTRIBUTE_SYSTEM) != 0) 
					{
						attrs |= System.IO.FileAttributes.System;
					}
					if ((nativeAttrs & (uint)FileAttributes.FILE_ATTRIBUTE_TEMPORARY) != 0) 
					{
						attrs |= System.IO.FileAttributes.Temporary;
					}

					return attrs;
				}
			}

			/// <summary>
			/// The three times are 8-byte FILETIME values at offsets 4, 12 and 20, decoded by
			/// FromFileTime into local time.
			/// </summary>
			public DateTime CreationTime
			{
				get
				{
					return FromFileTime(m_FlatStruct, CreationTimeOffset);
				}
			}

			public DateTime LastAccessTime
			{
				get
				{
					return FromFileTime(m_FlatStruct, LastAccessTimeOffset);
				}
			}

			public DateTime LastWriteTime
			{
				get
				{
					return FromFileTime(m_FlatStruct, LastWriteTimeOffset);
				}
			}
		}

		/// <summary>
		/// Advances the search and overwrites the same buffer; returns 0 when no entries are left,
		/// with ERROR_NO_MORE_FILES as the last error.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint="FindNextFile", SetLastError=true)]
		public static extern int FindNextFile(IntPtr hFindFile, byte[] lpFindFileData);

		/// <summary>
		/// Closes a handle from FindFirstFileEx; search handles are closed with this call, not with
		/// CloseHandle.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint="FindClose", SetLastError=true)]
		public static extern int FindClose(IntPtr hFindFile);

		/// <summary>
		/// Access rights for CreateFile; FromFileAccess produces the GENERIC_READ and GENERIC_WRITE
		/// combinations.
		/// </summary>
		[Flags]
		public enum DesiredAccess : uint
		{
			NONE				= 0,
			GENERIC_READ		= 0x80000000,
			GENERIC_WRITE		= 0x40000000,
			All					= 0x10000000,
			EVENT_ALL_ACCESS	= 0x1F0003,
		}

		/// <summary>
		/// Sharing mask for CreateFile, as produced by FromFileShare.
		/// </summary>
		[Flags]
		public enum ShareModes : uint
		{
			NONE				= 0,
			FILE_SHARE_READ		= 0x00000001,
			FILE_SHARE_WRITE	= 0x00000002,
		}

		/// <summary>
		/// Creation disposition values 1 to 5 for CreateFile; FromFileMode never returns NONE (0).
		/// </summary>
		public enum CreationDisposition : uint
		{
			NONE				= 0,
			CREATE_NEW			= 1,
			CREATE_ALWAYS		= 2,
			OPEN_EXISTING		= 3,
			OPEN_ALWAYS			= 4,
			TRUNCATE_EXISTING	= 5,
		}

		/// <summary>
		/// Native attribute and flag bits. Several members share a value: INROM and ENCRYPTED are
		/// both 0x40, ROMSTATICREF equals OFFLINE, and ROMMODULE equals NOT_CONTENT_INDEXED, so
		/// ToString may show either name. The FILE_FLAG members are CreateFile flags carried in the
		/// same mask.
		/// </summary>
		[Flags]
		public enum FileAttributes : uint
		{
			FILE_ATTRIBUTE_READONLY             = 0x00000001,
			FILE_ATTRIBUTE_HIDDEN               = 0x00000002,
			FILE_ATTRIBUTE_SYSTEM               = 0x00000004,
			FILE_ATTRIBUTE_DIRECTORY            = 0x00000010,
			FILE_ATTRIBUTE_ARCHIVE              = 0x00000020,
			FILE_ATTRIBUTE_INROM                = 0x00000040,
			FILE_ATTRIBUTE_ENCRYPTED            = 0x00000040,
			FILE_ATTRIBUTE_NORMAL               = 0x00000080,
			FILE_ATTRIBUTE_TEMPORARY            = 0x00000100,
			FILE_ATTRIBUTE_SPARSE_FILE          = 0x00000200,
			FILE_ATTRIBUTE_REPARSE_POINT        = 0x00000400,
			FILE_ATTRIBUTE_COMPRESSED           = 0x00000800,
			FILE_ATTRIBUTE_OFFLINE              = 0x00001000,
			FILE_ATTRIBUTE_ROMSTATICREF         = FILE_ATTRIBUTE_OFFLINE,
			FILE_ATTRIBUTE_NOT_CONTENT_INDEXED  = 0x00002000,
			FILE_ATTRIBUTE_ROMMODULE            = FILE_ATTRIBUTE_NOT_CONTENT_INDEXED,
			FILE_FLAG_WRITE_THROUGH				= 0x80000000,
			FILE_FLAG_OVERLAPPED				= 0x40000000,
			FILE_FLAG_BACKUP_SEMANTICS			= 0x02000000,
		}

		/// <summary>
		/// Flags of CreateFile that are not file attributes.
		/// </summary>
		public enum CreateFileAttributes : uint
		{
			/// <summary>
			/// Holds the same 0x02000000 value as FileAttributes.FILE_FLAG_BACKUP_SEMANTICS.
			/// </summary>
			FILE_FLAG_BACKUP_SEMANTICS			= FileAttributes.FILE_FLAG_BACKUP_SEMANTICS,
		}

		/// <summary>
		/// Converts a System.IO mask to the native mask one bit at a time; flags without a check
		/// here are left out. Encrypted becomes FILE_ATTRIBUTE_INROM, which has the same value as
		/// FILE_ATTRIBUTE_ENCRYPTED. Example: ReadOnly | Hidden gives 0x01 | 0x02 = 0x03.
		/// </summary>
		public static FileAttributes FromFileAttributes(System.IO.FileAttributes attributes)
		{
			FileAttributes attrs = (FileAttributes)0;

			if ((attributes & System.IO.FileAttributes.ReadOnly) != 0)
			{
				attrs |= FileAttributes.FILE_ATTRIBUTE_READONLY;
			}
			if ((attributes & System.IO.FileAttributes.Hidden) != 0)
			{
				attrs |= FileAttributes.FILE_ATTRIBUTE_HIDDEN;
			}
			if ((attributes & System.IO.FileAttributes.System) != 0)
			{
				attrs |= FileAttributes.FILE_ATTRIBUTE_SYSTEM;
			}
			if ((attributes & System.IO.FileAttributes.Directory) != 0)
			{
				attrs |= FileAttributes.FILE_ATTRIBUTE_DIRECTORY;
			}
			if ((attributes & System.IO.FileAttributes.Archive) != 0)
			{
				attrs |= FileAttributes.FILE_ATTRIBUTE_ARCHIVE;
			}
			if ((attributes & System.IO.FileAttributes.Encrypted) != 0)
			{
				attrs |= FileAttributes.FILE_ATTRIBUTE_INROM;
			}
			if ((attributes & System.IO.FileAttributes.Normal) != 0)
			{
				attrs |= FileAttributes.FILE_ATTRIBUTE_NORMAL;
			}
			if ((attributes & System.IO.FileAttributes.Temporary) != 0)
			{
				attrs |= FileAttributes.FILE_ATTRIBUTE_TEMPORARY;
			}
			if ((attributes & System.IO.FileAttributes.SparseFile) != 0)
			{
				attrs |= FileAttributes.FILE_ATTRIBUTE_SPARSE_FILE;
			}
			if ((attributes & System.IO.FileAttributes.ReparsePoint) != 0)
			{
				attrs |= FileAttributes.FILE_ATTRIBUTE_REPARSE_POINT;
			}
			if ((attributes & System.IO.FileAttributes.Compressed) != 0)
			{
				attrs |= FileAttributes.FILE_ATTRIBUTE_COMPRESSED;
			}
			if ((attributes & System.IO.FileAttributes.Offline) != 0)
			{
				attrs |= FileAttributes.FILE_ATTRIBUTE_OFFLINE;
			}
			if ((attributes & System.IO.FileAttributes.NotContentIndexed) != 0)
			{
				attrs |= FileAttributes.FILE_ATTRIBUTE_NOT_CONTENT_INDEXED;
			}
			
			return attrs;
		}

		/// <summary>
		/// Inverse of FromFileAttributes: the INROM bit (0x40) becomes Encrypted, so a mask
		/// converted there and back keeps every flag that both methods check.
		/// </summary>
		public static System.IO.FileAttributes ToFileAttributes(FileAttributes attributes)
		{
			System.IO.FileAttributes attrs = (System.IO.FileAttributes)0;

			if ((attributes & FileAttributes.FILE_ATTRIBUTE_READONLY) != 0)
			{
				attrs |= System.IO.FileAttributes.ReadOnly;
			}
			if ((attributes & FileAttributes.FILE_ATTRIBUTE_HIDDEN) != 0)
			{
				attrs |= System.IO.FileAttributes.Hidden;
			}
			if ((attributes & FileAttributes.FILE_ATTRIBUTE_SYSTEM) != 0)
			{
				attrs |= System.IO.FileAttributes.System;
			}
			if ((attributes & FileAttributes.FILE_ATTRIBUTE_DIRECTORY) != 0)
			{
				attrs |= System.IO.FileAttributes.Directory;
			}
			if ((attributes & FileAttributes.FILE_ATTRIBUTE_ARCHIVE) != 0)
			{
				attrs |= System.IO.FileAttributes.Archive;
			}
			if ((attributes & FileAttributes.FILE_ATTRIBUTE_INROM) != 0)
			{
				attrs |= System.IO.FileAttributes.Encrypted;
			}
			if ((attributes & FileAttributes.FILE_ATTRIBUTE_NORMAL) != 0)
			{
				attrs |= System.IO.FileAttributes.Normal;
			}
			if ((attributes & FileAttributes.FILE_ATTRIBUTE_TEMPORARY) != 0)
			{
				attrs |= System.IO.FileAttributes.Temporary;
			}
			if ((attributes & FileAttributes.FILE_ATTRIBUTE_SPARSE_FILE) != 0)
			{
				attrs |= System.IO.FileAttributes.SparseFile;
			}
			if ((attributes & FileAttributes.FILE_ATTRIBUTE_REPARSE_POINT) != 0)
			{
				attrs |= System.IO.FileAttributes.ReparsePoint;
			}
			if ((attributes & FileAttributes.FILE_ATTRIBUTE_COMPRESSED) != 0)
			{
				attrs |= System.IO.FileAttributes.Compressed;
			}
			if ((attributes & FileAttributes.FILE_ATTRIBUTE_OFFLINE) != 0)
			{
				attrs |= System.IO.FileAttributes.Offline;
			}
			if ((attributes & FileAttributes.FILE_ATTRIBUTE_NOT_CONTENT_INDEXED) != 0)
			{
				attrs |= System.IO.FileAttributes.NotContentIndexed;
			}
			
			return attrs;
		}

		/// <summary>
		/// Accepts only the three defined FileAccess values. ReadWrite becomes 0x80000000 |
		/// 0x40000000 = 0xC0000000, and anything else throws ArgumentException.
		/// </summary>
		public static DesiredAccess FromFileAccess(System.IO.FileAccess access)
		{
			switch (access)
			{
				case System.IO.FileAccess.Read:
					return DesiredAccess.GENERIC_READ;
				case System.IO.FileAccess.Write:
					return DesiredAccess.GENERIC_WRITE;
				case System.IO.FileAccess.ReadWrite:
					return DesiredAccess.GENERIC_READ | DesiredAccess.GENERIC_WRITE;
				default:
					throw new ArgumentException("Ungültiger FileAccess-Wert");
			}
		}

		/// <summary>
		/// Matches exact values only: a FileShare that includes Delete or Inheritable, or any other
		/// combination not listed, falls to default and throws ArgumentException.
		/// </summary>
		public static ShareModes FromFileShare(System.IO.FileShare share)
		{
			switch (share)
			{
				case System.IO.FileShare.None:
					return ShareModes.NONE;
				case System.IO.FileShare.Read:
					return ShareModes.FILE_SHARE_READ;
				case System.IO.FileShare.Write:
					return ShareModes.FILE_SHARE_WRITE;
				case System.IO.FileShare.ReadWrite:
					return ShareModes.FILE_SHARE_READ | ShareModes.FILE_SHARE_WRITE;
				default:
					throw new ArgumentException("Ungültiger FileShare-Wert");
			}
		}

		/// <summary>
		/// Append and OpenOrCreate both map to OPEN_ALWAYS; for Append, this mapping by itself does
		/// not move the file pointer to the end. Unknown values throw ArgumentException.
		/// </summary>
		public static CreationDisposition FromFileMode(System.IO.FileMode mode)
		{
			switch (mode)
			{
				case System.IO.FileMode.Create:
					return CreationDisposition.CREATE_ALWAYS;
				case System.IO.FileMode.CreateNew:
					return CreationDisposition.CREATE_NEW;
				case System.IO.FileMode.Open:
					return CreationDisposition.OPEN_EXISTING;
				case System.IO.FileMode.Append:
				case System.IO.FileMode.OpenOrCreate:
					return CreationDisposition.OPEN_ALWAYS;
				case System.IO.FileMode.Truncate:
					return CreationDisposition.TRUNCATE_EXISTING;
				default:
					throw new ArgumentException("Ungültiger FileMode-Wert");
			}
		}

		/// <summary>
		/// Origin for SetFilePointer and SetFilePointerEx, with the values 0, 1 and 2.
		/// </summary>
		public enum MoveMethodes : int
		{
			FILE_BEGIN      = 0,
			FILE_CURRENT    = 1,
			FILE_END        = 2
		}

		/// <summary>
		/// One-to-one mapping from SeekOrigin; values outside the enum throw ArgumentException.
		/// </summary>
		public static MoveMethodes FromSeekOrigin(System.IO.SeekOrigin seekOrigin)
		{
			switch (seekOrigin)
			{
				case System.IO.SeekOrigin.Begin:
					return MoveMethodes.FILE_BEGIN;
				case System.IO.SeekOrigin.Current:
					return MoveMethodes.FILE_CURRENT;
				case System.IO.SeekOrigin.End:
					return MoveMethodes.FILE_END;
				default:
					throw new ArgumentException("Ungültiger SeekOrigin-Wert");
			}
		}

		/// <summary>
		/// Returns the handle as an int. Check it against INVALID_HANDLE_VALUE (-1) before turning
		/// it into the IntPtr the calls below take; dwFlagsAndAttributes takes FileAttributes bits
		/// cast to uint.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint="CreateFile", SetLastError=true)]
		public static extern int CreateFile(string lpFileName, DesiredAccess dwDesiredAccess, ShareModes dwShareMode, IntPtr lpSecurityAttributes, CreationDisposition dwCreationDisposition, uint dwFlagsAndAttributes, int hTemplateFile);
		
		/// <summary>
		/// Releases handles from CreateFile and other kernel objects such as events, mutexes,
		/// semaphores and processes.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint="CloseHandle", SetLastError=true)]
		public static extern int CloseHandle(IntPtr hFile);

		/// <summary>
		/// Moves by a 64-bit distance split into a low part and a high part passed by ref; the new
		/// position comes back the same way, low in the return value and high in
		/// lpDistanceToMoveHigh.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint="SetFilePointer", SetLastError=true)]
		public static extern uint SetFilePointer(IntPtr hFile, uint lDistanceToMove, ref uint lpDistanceToMoveHigh, MoveMethodes dwMoveMethod);
		
		/// <summary>
		/// Sets the file length to the current file pointer, so call SetFilePointer first to choose
		/// the length.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint="SetEndOfFile", SetLastError=true)]
		public static extern int SetEndOfFile(IntPtr hFile);
		
		/// <summary>
		/// 64-bit form: the distance is one long and the new position is written to
		/// lpNewFilePointer.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint="SetFilePointerEx", SetLastError=true)]
		public static extern int SetFilePointerEx(IntPtr hFile, long liDistanceToMove, ref long lpNewFilePointer, WinApi.MoveMethodes dwMoveMethod);
		
		/// <summary>
		/// Writes from a managed array, which the marshaler pins for the call;
		/// lpNumberOfBytesWritten receives the count actually written.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint="WriteFile", SetLastError=true)]
		public static extern int WriteFile(IntPtr hFile, byte[] lpBuffer, int nNumberOfBytesToWrite, ref int lpNumberOfBytesWritten, IntPtr lpOverlapped);

		/// <summary>
		/// Pointer overload for callers in unsafe code, who must keep the memory fixed for the
		/// whole call.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint="WriteFile", SetLastError=true)]
			unsafe
			public static extern int WriteFile(IntPtr hFile, byte *lpBuffer, int nNumberOfBytesToWrite, ref int lpNumberOfBytesWritten, IntPtr lpOverlapped);

		/// <summary>
		/// Reads into the array; a nonzero return with 0 bytes read means end of file.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint="ReadFile", SetLastError=true)]
		public static extern int ReadFile(IntPtr hFile, byte[] lpBuffer, int nNumberOfBytesToRead, ref int lpNumberOfBytesRead, IntPtr lpOverlapped);

		/// <summary>
		/// Pointer overload of ReadFile with the same pinning rule as the pointer WriteFile.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint="ReadFile", SetLastError=true)]
		unsafe
		public static extern int ReadFile(IntPtr hFile, byte *lpBuffer, int nNumberOfBytesToRead, ref int lpNumberOfBytesRead, IntPtr lpOverlapped);

		[DllImport("kernel32.dll", EntryPoint="DeleteFile", SetLastError=true)]
		public static extern int DeleteFile(string lpFileName);

		/// <summary>
		/// Renames or moves a file; fails if lpNewFileName already exists.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint="MoveFile", SetLastError=true)]
		public static extern int MoveFile(string lpExistingFileName, string lpNewFileName);

		/// <summary>
		/// Returns the native attribute mask, or 0xFFFFFFFF when the file cannot be queried; cast
		/// it to FileAttributes and use ToFileAttributes for the System.IO form.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint="GetFileAttributes", SetLastError=true)]
		public static extern uint GetFileAttributes(string lpFileName);

		/// <summary>
		/// dwFileAttributes takes native bits, e.g. the result of FromFileAttributes cast to uint.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint="SetFileAttributes", SetLastError=true)]
		public static extern int SetFileAttributes(string lpFileName, uint dwFileAttributes);

		/// <summary>
		/// fInfoLevelId 0 is the standard level; lpFileInformation should be
		/// Win32FileAttributeData.FlatStruct.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint="GetFileAttributesEx", SetLastError=true)]
		public static extern int GetFileAttributesEx(string lpFileName, int fInfoLevelId, byte[] lpFileInformation);

		/// <summary>
		/// Same decoding scheme as Win32FindData over the shorter attribute-data layout: attributes
		/// at 0, times at 4, 12 and 20, size high at 28 and size low at 32, for 36 bytes in all.
		/// </summary>
		public class Win32FileAttributeData
		{
			private const int FileAttributesOffset = 0;
			private const int FileAttributesLength = 4;
			private const int CreationTimeOffset = FileAttributesOffset + FileAttributesLength;
			private const int CreationTimeLength = 8;
			private const int LastAccessTimeOffset = CreationTimeOffset + CreationTimeLength;
			private const int LastAccessTimeLength = 8;
			private const int LastWriteTimeOffset = LastAccessTimeOffset + LastAccessTimeLength;
			private const int LastWriteTimeLength = 8;
			private const int FileSizeHighOffset = LastWriteTimeOffset + LastWriteTimeLength;
			private const int FileSizeHighLength = 4;
			private const int FileSizeLowOffset = FileSizeHighOffset + FileSizeHighLength;
			private const int FileSizeLowLength = 4;
			private const int FlatStructLength = FileSizeLowOffset + FileSizeLowLength;

			/// <summary>
			/// Zero on creation; GetFileAttributesEx overwrites all 36 bytes.
			/// </summary>
			private byte[] m_FlatStruct = new byte[FlatStructLength];
	        
			public Win32FileAttributeData()
			{
				Array.Clear(m_FlatStruct, 0, m_FlatStruct.Length);
			}

			public byte[] FlatStruct
			{
				get 
				{
					return m_FlatStruct;
				}
			}
 
			public long Size
			{
				get
				{
					// Same joining as Win32FindData.Size but typed long, with the uint low part
					// widened before the add; e.g. 5 GiB is high 1 and low 0x40000000, which gives
					// 5,368,709,120.
					return BitConverter.ToUInt32(m_FlatStruct, FileSizeLowOffset) + (((long)BitConverter.ToUInt32(m_FlatStruct, FileSizeHighOffset))<<32);
				}
			}

			public System.IO.FileAttributes Attributes
			{
				get
				{
					// Same bit mapping as Win32FindData.Attributes, including Encrypted for the
					// shared 0x40 bit.
					System.IO.FileAttributes attrs = (System.IO.FileAttributes)0;
					uint nativeAttrs = BitConverter.ToUInt32(m_FlatStruct, FileAttributesOffset);

					if ((nativeAttrs & (uint)FileAttributes.FILE_ATTRIBUTE_ARCHIVE) != 0) 
					{
						attrs |= System.IO.FileAttributes.Archive;
					}
					if ((nativeAttrs & (uint)FileAttributes.FILE_ATTRIBUTE_COMPRESSED) != 0) 
					{
						attrs |= System.IO.FileAttributes.Compressed;
					}
					if ((nativeAttrs & (uint)FileAttributes.FILE_ATTRIBUTE_DIRECTORY) != 0) 
					{
						attrs |= System.IO.FileAttributes.Directory;
					}
					if ((nativeAttrs & (uint)FileAttributes.FILE_ATTRIBUTE_ENCRYPTED) != 0) 
					{
						attrs |= System.IO.FileAttributes.Encrypted;
					}
					if ((nativeAttrs & (uint)FileAttributes.FILE_ATTRIBUTE_HIDDEN) != 0) 
					{
						attrs |= System.IO.FileAttributes.Hidden;
					}
					if ((nativeAttrs & (uint)FileAttributes.FILE_ATTRIBUTE_NORMAL) != 0) 
					{
						attrs |= System.IO.FileAttributes.Normal;
					}
					if ((nativeAttrs & (uint)FileAttributes.FILE_ATTRIBUTE_NOT_CONTENT_INDEXED) != 0) 
					{
						attrs |= System.IO.FileAttributes.NotContentIndexed;
					}
					if ((nativeAttrs & (uint)FileAttributes.FILE_ATTRIBUTE_READONLY) != 0) 
					{
						attrs |= System.IO.FileAttributes.ReadOnly;
					}
					if ((nativeAttrs & (uint)FileAttributes.FILE_ATTRIBUTE_REPARSE_POINT) != 0) 
					{
						attrs |= System.IO.FileAttributes.ReparsePoint;
					}
					if ((nativeAttrs & (uint)FileAttributes.FILE_ATTRIBUTE_SPARSE_FILE) != 0) 
					{
						attrs |= System.IO.FileAttributes.SparseFile;
					}
					if ((nativeAttrs & (uint)FileAttributes.FILE_ATTRIBUTE_SYSTEM) != 0) 
					{
						attrs |= System.IO.FileAttributes.System;
					}
					if ((nativeAttrs & (uint)FileAttributes.FILE_ATTRIBUTE_TEMPORARY) != 0) 
					{
						attrs |= System.IO.FileAttributes.Temporary;
					}

					return attrs;
				}
			}

			public DateTime CreationTime
			{
				get
				{
					return FromFileTime(m_FlatStruct, CreationTimeOffset);
				}
			}

			public DateTime LastAccessTime
			{
				get
				{
					return FromFileTime(m_FlatStruct, LastAccessTimeOffset);
				}
			}

			public DateTime LastWriteTime
			{
				get
				{
					return FromFileTime(m_FlatStruct, LastWriteTimeOffset);
				}
			}
		}

		/// <summary>
		/// Each time argument is an 8-byte buffer, e.g. one from ToFileTime; a null array reaches
		/// native code as a null pointer, which leaves that time unread or unchanged.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint="GetFileTime", SetLastError=true)]
		public static extern int GetFileTime(IntPtr hFile, byte[] lpCreationTime, byte[] lpLastAccessTime, byte[] lpLastWriteTime);

		[DllImport("kernel32.dll", EntryPoint="SetFileTime", SetLastError=true)]
		public static extern int SetFileTime(IntPtr hFile, byte[] lpCreationTime, byte[] lpLastAccessTime, byte[] lpLastWriteTime);

		/// <summary>
		/// Returns the low 32 bits of the size and writes the high 32 bits to lpFileSizeHigh;
		/// combine them as high &lt;&lt; 32 | low.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint="GetFileSize", SetLastError=true)]
		public static extern uint GetFileSize(IntPtr hFile, ref uint lpFileSizeHigh);

		[DllImport("kernel32.dll", EntryPoint="FlushFileBuffers", SetLastError=true)]
		public static extern int FlushFileBuffers(IntPtr hFile);

		/// <summary>
		/// Offset and length are each split into low and high 32-bit halves, e.g. an offset of 5
		/// GiB is high 1, low 0x40000000; UnlockFile takes the same range.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint="LockFile", SetLastError=true)]
		public static extern int LockFile(IntPtr hFile, uint dwFileOffsetLow, uint dwFileOffsetHigh, uint nNumberOfBytesToLockLow, uint nNumberOfBytesToLockHigh);
        
		[DllImport("kernel32.dll", EntryPoint="UnlockFile", SetLastError=true)]
		public static extern int UnlockFile(IntPtr hFile, uint dwFileOffsetLow, uint dwFileOffsetHigh, uint nNumberOfBytesToUnlockLow, uint nNumberOfBytesToUnlockHigh);

		/// <summary>
		/// Reads from the start of the array, which therefore needs at least 8 bytes.
		/// </summary>
		public static System.DateTime FromFileTime(byte[] fileTime)
		{
			return FromFileTime(fileTime, 0);
		}

		/// <summary>
		/// Reads 8 bytes at offset as an Int64 in host byte order and converts them with
		/// DateTime.FromFileTime, which returns local time; fewer than 8 bytes from offset makes
		/// BitConverter throw.
		/// </summary>
		public static System.DateTime FromFileTime(byte[] fileTime, int offset)
		{
			return System.DateTime.FromFileTime(System.BitConverter.ToInt64(fileTime, offset));
		}

		/// <summary>
		/// Produces the 8 bytes that SetFileTime expects. DateTime.ToFileTime treats the value as
		/// local unless Kind is Utc and stores UTC ticks since 1601, so a time before 1601 throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public static byte[] ToFileTime(System.DateTime time)
		{
			return System.BitConverter.GetBytes(time.ToFileTime());
		}

		/// <summary>
		/// Fills three byte counts for the volume holding directory; the bytes available to the
		/// caller can be fewer than the total free bytes.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint="GetDiskFreeSpaceEx", SetLastError=true)]
		public static extern bool GetDiskFreeSpaceEx(string directory, out ulong lpFreeBytesAvailableToCaller, out ulong lpTotalNumberOfBytes, out ulong lpTotalNumberOfFreeBytes);

		[DllImport("kernel32.dll", EntryPoint="GetDiskFreeSpace", SetLastError=true)]
		public static extern bool GetDiskFreeSpace(string directory, out ulong lpSectorsPerCluster, out ulong lpBytesPerSector, out ulong lpNumberOfFreeClusters, out ulong lpTotalNumberOfClusters);

		/// <summary>
		/// Leaves the ANSI or Unicode choice to default marshaling; the public wrapper sizes its
		/// buffer from the marshaled size of char.
		/// </summary>
		[DllImport("user32.dll", EntryPoint="GetWindowText", SetLastError=true)]
		private static extern int GetWindowTextIntern(IntPtr hWnd, byte[] lpString, int nMaxCount);

		/// <summary>
		/// Returns false with null text when the native call returns 0, which happens both for a
		/// window without text and on failure; otherwise it decodes the first 256 buffer bytes and
		/// stops at the first NUL character.
		/// </summary>
		public static bool GetWindowText(IntPtr hWnd, out string text)
		{
			// 1 or 2 depending on how char marshals, which makes the buffer 256 or 512 bytes.
			bool isUnicode = Marshal.SizeOf(typeof(char)) == 2;
			byte[] buffer = new byte[256 * (isUnicode ? 2 : 1)];

			if (GetWindowTextIntern(hWnd, buffer, 256) != 0)
			{
				string s = (isUnicode ? System.Text.Encoding.Unicode.GetString(buffer, 0, 256) : System.Text.Encoding.Default.GetString(buffer, 0, 256));
				int i = 0;
				// The loop has an empty body; it only finds the index of the first NUL, capped at
				// 256.
				for (i = 0; i < 256 && i < s.Length && s[i] != 0; i++);
				text = s.Substring(0, i);
				return true;
			}
			else
			{
				text = null;
				return false;
			}
		}

		/// <summary>
		/// Unicode imports from coredll that take a StringBuilder, whose capacity limits how many
		/// characters come back; CheckWindow uses them.
		/// </summary>
		[DllImport("Coredll.dll", EntryPoint="GetClassNameW", CharSet=CharSet.Unicode)]
		public static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);
        
		[DllImport("Coredll.dll", EntryPoint="GetWindowTextW", CharSet=CharSet.Unicode)]
		public static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);

		/// <summary>
		/// True when every non-null criterion matches exactly, by ordinal, case-sensitive
		/// comparison; a null className or windowText skips that test, so both null match any
		/// window. One StringBuilder holds the class name and then the title.
		/// </summary>
		public static bool CheckWindow(IntPtr handle, string className, string windowText)
		{
			StringBuilder cls = new StringBuilder(512);

			if (className != null)
			{
				GetClassName(handle, cls, 512);
				if (cls.ToString() != className)
				{
					return false;
				}
			}

			if (windowText != null)
			{
				GetWindowText(handle, cls, 512);
				if (cls.ToString() != windowText)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Depth-first search below handle. It returns handle if it matches; otherwise it scans the
		/// first child and that child's siblings through FindWindow, which with recursive set also
		/// searches inside each later sibling. Last, if nothing matched and recursive is set, it
		/// searches the first child's own subtree. Without recursive, only direct children are
		/// checked; IntPtr.Zero means no match.
		/// </summary>
		public static IntPtr FindChildWindow(IntPtr handle, string className, string windowText, bool recursive)
		{
			if (handle == IntPtr.Zero)
			{
				return IntPtr.Zero;
			}

			if (CheckWindow(handle, className, windowText))
			{
				return handle;
			}

			IntPtr child = WinApi.GetWindow(handle, WinApi.GW_CHILD);
			if (child == IntPtr.Zero)
			{
				return IntPtr.Zero;
			}

			IntPtr found = WinApi.FindWindow(child, className, windowText, recursive);
			if (found == IntPtr.Zero && recursive)
			{
				found = WinApi.FindChildWindow(child, className, windowText, true);
			}

			return found;
		}

		/// <summary>
		/// Checks handle, then walks the following siblings with GW_HWNDNEXT until GetWindow
		/// returns IntPtr.Zero and returns the first match. With recursive set, each later
		/// sibling's children are searched through FindChildWindow before moving on, but the start
		/// handle's own children are not searched here.
		/// </summary>
		public static IntPtr FindWindow(IntPtr handle, string className, string windowText, bool recursive)
		{
			if (CheckWindow(handle, className, windowText))
			{
				return handle;
			}

			IntPtr search = handle;
			for (search = WinApi.GetWindow(search, WinApi.GW_HWNDNEXT); search != IntPtr.Zero; search = WinApi.GetWindow(search, WinApi.GW_HWNDNEXT))
			{
				if (CheckWindow(search, className, windowText))
				{
					return search;
				}

				if (recursive)
				{
					IntPtr child = WinApi.FindChildWindow(search, className, windowText, true);
					if (child != IntPtr.Zero)
					{
						return child;
					}
				}
			}

			return IntPtr.Zero;
		}

		[DllImport("user32.dll", EntryPoint="GetParent", SetLastError=true)]
		public static extern IntPtr GetParent(IntPtr hWnd);

		/// <summary>
		/// Commands for GetWindow; GW_MAX equals GW_CHILD (5), the highest command.
		/// </summary>
		public const int GW_HWNDFIRST = 0;
		public const int GW_HWNDLAST = 1;
		public const int GW_HWNDNEXT = 2;
		public const int GW_HWNDPREV = 3;
		public const int GW_OWNER = 4;
		public const int GW_CHILD = 5;
		public const int GW_MAX = 5;

		[DllImport("user32.dll", EntryPoint="GetWindow", SetLastError=true)]
		public static extern IntPtr GetWindow(IntPtr hWnd, int cmd);

		[DllImport("user32.dll", EntryPoint="SetWindowPos", SetLastError=true)]
		public static extern int SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, int flags);

		/// <summary>
		/// Insert-after values for SetWindowPos; pass them as new IntPtr(value), e.g. HWND_TOPMOST
		/// is -1.
		/// </summary>
		public const int HWND_TOP = 0;
		public const int HWND_TOPMOST = -1;
		public const int HWND_NOTOPMOST = -2;
		public const int HWND_BOTTOM = 1;

		/// <summary>
		/// SWP flags combine with OR. SWP_DRAWFRAME has the same value as SWP_FRAMECHANGED (0x20),
		/// and SWP_NOREPOSITION the same as SWP_NOOWNERZORDER (0x200).
		/// </summary>
		public const int SWP_NOSIZE = 0x1;
		public const int SWP_NOMOVE = 0x2;
		public const int SWP_NOZORDER = 0x4;
		public const int SWP_NOACTIVATE = 0x10;
		public const int SWP_FRAMECHANGED = 0x20;
		public const int SWP_SHOWWINDOW = 0x40;
		public const int SWP_HIDEWINDOW = 0x80;
		public const int SWP_NOOWNERZORDER = 0x200;
		public const int SWP_DRAWFRAME = 0x20;
		public const int SWP_NOREPOSITION = 0x200;

		/// <summary>
		/// Commands for ShowWindow with their native numbers; the gaps are commands that are not
		/// declared here.
		/// </summary>
		public enum ShowWindowFlags : int 
		{
			SW_HIDE = 0,
			SW_SHOWNORMAL = 1,
			SW_SHOWNOACTIVATE = 4,
			SW_SHOW = 5,
			SW_MINIMIZE = 6,
			SW_SHOWNA = 8,
			SW_SHOWMAXIMIZED = 11,
			SW_MAXIMIZE = 12,
			SW_RESTORE = 13
		}

		[DllImport("user32.dll", EntryPoint="BringWindowToTop", SetLastError=true)]
		public static extern bool BringWindowToTop(IntPtr hWnd);

		[DllImport("user32.dll", EntryPoint="GetFocus", SetLastError=true)]
		public static extern IntPtr GetFocus();

		[DllImport("user32.dll", EntryPoint="SetFocus", SetLastError=true)]
		public static extern IntPtr SetFocus(IntPtr hWnd);

		[DllImport("user32.dll", EntryPoint="ShowWindow", SetLastError=true)]
		public static extern IntPtr ShowWindow(IntPtr hWnd, ShowWindowFlags flags);

		[DllImport("user32.dll", EntryPoint="EnableWindow", SetLastError=true)]
		public static extern bool EnableWindow(IntPtr hWnd, bool bEnable);

		[DllImport("user32.dll", EntryPoint="IsWindowEnabled", SetLastError=true)]
		public static extern bool IsWindowEnabled(IntPtr hWnd);

		[DllImport("user32.dll", EntryPoint="GetDesktopWindow", SetLastError=true)]
		public static extern IntPtr GetDesktopWindow();
		/// <summary>
		/// Native lookup by class name and title; distinct from the managed FindWindow overload
		/// above, which walks siblings.
		/// </summary>
		[DllImport("user32.dll", EntryPoint="FindWindow", SetLastError=true)]
		public static extern IntPtr FindWindow(string className, string wndName);

		[DllImport("user32.dll", EntryPoint="GetForegroundWindow", SetLastError=true)]
		public static extern IntPtr GetForegroundWindow();

		[DllImport("user32.dll", EntryPoint="SetForegroundWindow", SetLastError=true)]
		public static extern int SetForegroundWindow(IntPtr hWnd);

		[DllImport("user32.dll", EntryPoint="GetCapture", SetLastError=true)]
		public static extern IntPtr GetCapture();

		[DllImport("user32.dll", EntryPoint="SetCapture", SetLastError=true)]
		public static extern IntPtr SetCapture(IntPtr hWnd);

		/// <summary>
		/// Imported with a single parameter; returns the system menu handle used with
		/// EnableMenuItem and the MF and SC constants at the end of the class.
		/// </summary>
		[DllImport("user32.dll", EntryPoint="GetSystemMenu", SetLastError=true)]
		public static extern IntPtr GetSystemMenu(IntPtr hWnd);

		[DllImport("user32.dll", EntryPoint="EnableMenuItem", SetLastError=true)]
		public static extern bool EnableMenuItem(IntPtr hMenu, uint uIDEnableItem, uint uEnable);

		/// <summary>
		/// Window style bits for GetWindowLong and SetWindowLong with GWL_STYLE.
		/// </summary>
		public const uint WS_OVERLAPPED        = 0;

		public const uint WS_POPUP             = 0x80000000;
		public const uint WS_CHILD             = 0x40000000;
		public const uint WS_MINIMIZE          = 0x20000000;
		public const uint WS_VISIBLE           = 0x10000000;
		public const uint WS_DISABLED          = 0x08000000;
		public const uint WS_CLIPSIBLINGS      = 0x04000000;
		public const uint WS_CLIPCHILDREN      = 0x02000000;
		public const uint WS_MAXIMIZE          = 0x01000000;
		public const uint WS_BORDER            = 0x00800000;
		public const uint WS_DLGFRAME          = 0x00400000;
		 
		public const uint WS_VSCROLL           = 0x00200000;
		public const uint WS_HSCROLL           = 0x00100000;
		public const uint WS_SYSMENU           = 0x00080000;
		public const uint WS_THICKFRAME        = 0x00040000;
		public const uint WS_GROUP             = 0x00020000;
		public const uint WS_TABSTOP           = 0x00010000;
		 
		/// <summary>
		/// WS_MINIMIZEBOX and WS_MAXIMIZEBOX reuse the bits of WS_GROUP and WS_TABSTOP; which
		/// meaning applies depends on the window.
		/// </summary>
		public const uint WS_MINIMIZEBOX       = 0x00020000;
		public const uint WS_MAXIMIZEBOX       = 0x00010000;

		/// <summary>
		/// WS_BORDER | WS_DLGFRAME = 0x00C00000.
		/// </summary>
		public const uint WS_CAPTION           = WS_BORDER | WS_DLGFRAME;

		/// <summary>
		/// Returns the thread id and writes the owning process id into lpdwProcessId.
		/// </summary>
		[DllImport("user32.dll", EntryPoint="GetWindowThreadProcessId", SetLastError=true)]
		public static extern uint GetWindowThreadProcessId(IntPtr hWnd, ref uint lpdwProcessId);

		[DllImport("user32.dll", EntryPoint="IsWindowVisible", SetLastError=true)]
		public static extern bool IsWindowVisible(IntPtr hWnd);

		/// <summary>
		/// nIndex takes the GWL or DWL offsets below; the previous value is returned.
		/// </summary>
		[DllImport("user32.dll", EntryPoint="SetWindowLong", SetLastError=true)]
		public static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

		[DllImport("user32.dll", EntryPoint="GetWindowLong", SetLastError=true)]
		public static extern int GetWindowLong(IntPtr hWnd, int nIndex);
		
		/// <summary>
		/// Negative offsets select system fields of any window; the DWL offsets apply to dialog
		/// windows.
		/// </summary>
		public const int GWL_EXSTYLE           = -20;
		public const int GWL_STYLE             = -16;
		public const int GWL_ID				   = -12;
		public const int GWL_USERDATA          = -21;
		 
		public const int DWL_MSGRESULT         = 0;
		public const int DWL_DLGPROC           = 4;
		public const int DWL_USER              = 8;
		
		/// <summary>
		/// Modifier mask for RegisterHotKey, combined with OR, e.g. Control | Shift = 6; ModKeyUp
		/// (0x1000) also asks for a message when the key is released.
		/// </summary>
		[Flags]
		public enum KeyModifiers : int 
		{
			None			= 0,
			Alt				= 1,
			Control			= 2,
			Shift			= 4,
			Windows			= 8,
			ModKeyUp		= 4096
		}

		/// <summary>
		/// The window receives WM_HOTKEY with this id when the combination is pressed; pair each
		/// successful call with UnregisterHotKey using the same window and id.
		/// </summary>
		[DllImport("user32.dll", EntryPoint="RegisterHotKey", SetLastError=true)]
		public static extern bool RegisterHotKey(IntPtr hWnd, int id, KeyModifiers fsModifiers, int vk);

		[DllImport("user32.dll", EntryPoint="UnregisterHotKey", SetLastError=true)]
		public static extern bool UnregisterHotKey(IntPtr hWnd, int id);

		#endregion

		#region Process

		/// <summary>
		/// Exit code that GetExitCodeProcess reports while the process is still running.
		/// </summary>
		public const int STILL_ACTIVE = 259;
        
		/// <summary>
		/// A class so that CreateProcessIntern receives it by reference and can fill it; both
		/// handles start as IntPtr.Zero.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		internal class PROCESS_INFORMATION 
		{
			public IntPtr		hProcess		= IntPtr.Zero;
			public IntPtr		hThread			= IntPtr.Zero;
			public int			dwProcessID;
			public int			dwThreadID;
		}

		[DllImport("kernel32.dll", EntryPoint="CreateProcess", SetLastError=true)]
		internal static extern int CreateProcessIntern(string pszImageName, string pszCmdLine, IntPtr psaProcess, IntPtr psaThread, int fInheritHandles, int fdwCreate, IntPtr pvEnvironment, IntPtr pszCurDir, IntPtr psiStartInfo, PROCESS_INFORMATION pi);

		/// <summary>
		/// Starts fileName with commandLine, with no inherited handles, creation flags 0, the
		/// parent's environment and no startup info. Returns only the process handle, or
		/// IntPtr.Zero on failure; the ids and the thread handle stay in the local procInfo.
		/// </summary>
		public static IntPtr CreateProcess(string fileName, string commandLine)
		{
			PROCESS_INFORMATION procInfo = new PROCESS_INFORMATION();

			if (CreateProcessIntern(fileName, commandLine, IntPtr.Zero, IntPtr.Zero, 0, 0, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, procInfo) == 0)
			{
				return IntPtr.Zero;
			}

			return procInfo.hProcess;
		}
        
		/// <summary>
		/// Writes STILL_ACTIVE (259) while the process runs, otherwise its exit code.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint="GetExitCodeProcess", SetLastError=true)]
		public static extern bool GetExitCodeProcess(IntPtr hProcess, ref uint lpExitCode);

		[DllImport("kernel32.dll", EntryPoint="TerminateProcess", SetLastError=true)]
		public static extern bool TerminateProcess(IntPtr hProcess, ref uint uExitCode);

		[DllImport("kernel32.dll", EntryPoint="VirtualQuery")]
		public static extern int VirtualQuery (ref UIntPtr lpAddress, ref ToolHelp.MEMORY_BASIC_INFORMATION lpBuffer, ref int dwLength);

		#endregion

		#region Time

		/// <summary>
		/// Eight ushort fields in the native SYSTEMTIME order, 16 bytes in all; the order Year,
		/// Month, DayOfWeek, Day and so on must not change.
		/// </summary>
		private struct SystemTime
		{
			[MarshalAs(UnmanagedType.U2)]
			private ushort Year;
			[MarshalAs(UnmanagedType.U2)]
			private ushort Month;
			[MarshalAs(UnmanagedType.U2)]
			private ushort DayOfWeek;
			[MarshalAs(UnmanagedType.U2)]
			private ushort Day;
			[MarshalAs(UnmanagedType.U2)]
			private ushort Hour;
			[MarshalAs(UnmanagedType.U2)]
			private ushort Minute;
			[MarshalAs(UnmanagedType.U2)]
			private ushort Second;
			[MarshalAs(UnmanagedType.U2)]
			private ushort Millisecond;

			/// <summary>
			/// Copies the fields as given, whatever DateTime.Kind is; DayOfWeek is stored as 0 for
			/// Sunday through 6 for Saturday.
			/// </summary>
			public SystemTime(System.DateTime dateTime)
			{
				this.Year = (ushort)dateTime.Year;
				this.Month = (ushort)dateTime.Month;
				this.DayOfWeek = (ushort)dateTime.DayOfWeek;
				this.Day = (ushort)dateTime.Day;
				this.Hour = (ushort)dateTime.Hour;
				this.Minute = (ushort)dateTime.Minute;
				this.Second = (ushort)dateTime.Second;
				this.Millisecond = (ushort)dateTime.Millisecond;
			}

			/// <summary>
			/// Rebuilds a DateTime from every field except DayOfWeek; a zeroed struct, with year 0
			/// and month 0, would throw ArgumentOutOfRangeException.
			/// </summary>
			public System.DateTime GetDateTime(System.DateTimeKind kind)
			{
				return new System.DateTime((int)Year, (int)Month, (int)Day, (int)Hour, (int)Minute, (int)Second, (int)Millisecond, kind);
			}
		};

		[DllImport("kernel32.dll", EntryPoint="GetSystemTime", SetLastError=true)]
		private static extern void GetSystemTime(ref SystemTime lpSystemTime);
		/// <summary>
		/// The native call fills the zero-initialized struct with the current UTC time, so the
		/// result is marked DateTimeKind.Utc.
		/// </summary>
		public static System.DateTime GetSystemTime()
		{
			SystemTime time = new SystemTime();
			GetSystemTime(ref time);
			return time.GetDateTime(System.DateTimeKind.Utc);
		}

		[DllImport("kernel32.dll", EntryPoint="SetSystemTime", SetLastError=true)]
		private static extern int SetSystemTime(ref SystemTime lpSystemTime);
		/// <summary>
		/// Sets the clock from dateTime's fields without converting them, so dateTime must already
		/// hold UTC; returns true on success.
		/// </summary>
		public static bool SetSystemTime(System.DateTime dateTime)
		{
			SystemTime time = new SystemTime(dateTime);
			return (SetSystemTime(ref time) != 0);
		}

		[DllImport("kernel32.dll", EntryPoint="SetLocalTime", SetLastError=true)]
		private static extern  int SetLocalTime(ref SystemTime lpLocalTime);
		/// <summary>
		/// Same as SetSystemTime, but the fields are taken as local time.
		/// </summary>
		public static bool SetLocalTime(System.DateTime dateTime)
		{
			SystemTime time = new SystemTime(dateTime);
			return (SetLocalTime(ref time) != 0);
		}
        
		[DllImport("kernel32.dll", EntryPoint="GetRealTime", SetLastError=true)]
		private static extern bool OEMGetRealTime(out WinApi.SystemTime lpRTCTime);

		#endregion

		#region Misc

		/// <summary>
		/// Milliseconds since start as a uint, which wraps after 2^32 ms; unsigned subtraction
		/// still gives the right interval, e.g. now 200 minus start 4294967000 is 496.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint="GetTickCount", SetLastError=true)]
		public static extern uint GetTickCount();

		/// <summary>
		/// uiAction codes for SystemParametersInfo: GET codes read into pvParam, SET codes take
		/// uiParam or pvParam.
		/// </summary>
		public const int SPI_GETMOUSE                  = 0x0003;
		public const int SPI_SETMOUSE                  = 0x0004;
		public const int SPI_SETDESKWALLPAPER          = 0x0014;
		public const int SPI_SETDESKPATTERN            = 0x0015;
		public const int SPI_SETWORKAREA				= 0x002f;
		public const int SPI_GETWORKAREA				= 0x0030;

		public const int SPI_GETSHOWSOUNDS          = 0x0038;
		public const int SPI_SETSHOWSOUNDS          = 0x0039;

		public const int SPI_GETWHEELSCROLLLINES        = 0x0068;	// Pocket PC 2003: The number of lines to scroll when the mouse wheel is rotated.
		public const int SPI_SETWHEELSCROLLLINES        = 0x0069;	// Pocket PC 2003: The number of lines to scroll when the mouse wheel is rotated.

		public const int SPI_GETFONTSMOOTHINGCONTRAST		= 0x200C;
		public const int SPI_SETFONTSMOOTHINGCONTRAST		= 0x200D;

		public const int SPI_GETSCREENSAVETIMEOUT		= 0x000E;
		public const int SPI_SETSCREENSAVETIMEOUT		= 0x000F;
		
		public const int SPI_SETBATTERYIDLETIMEOUT		= 0x00FB;
		public const int SPI_GETBATTERYIDLETIMEOUT		= 0x00FC;
		
		public const int SPI_SETEXTERNALIDLETIMEOUT          = 0x00FD;
		public const int SPI_GETEXTERNALIDLETIMEOUT          = 0x00FE;
		
		public const int SPI_SETWAKEUPIDLETIMEOUT        = 0x00FF;
		public const int SPI_GETWAKEUPIDLETIMEOUT        = 0x0100;

		public const int SPI_GETPLATFORMTYPE			= 0x101;
		public const int SPI_GETOEMINFO					= 0x102;

		/// <summary>
		/// fWinIni flags: SPIF_UPDATEINIFILE keeps a SET change and SPIF_SENDCHANGE also broadcasts
		/// WM_WININICHANGE; combine them with OR.
		/// </summary>
		public const int SPIF_UPDATEINIFILE      = 0x0001;
		public const int SPIF_SENDCHANGE         = 0x0002;

		/// <summary>
		/// pvParam is a caller-sized byte buffer, e.g. 4 bytes for a single integer setting;
		/// returns nonzero on success.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint="SystemParametersInfo", SetLastError=true)]
		public static extern int SystemParametersInfo(int uiAction, int uiParam, byte[] pvParam, int fWinIni);

		/// <summary>
		/// Managed copy of the memory figures from GlobalMemoryStatus; the properties only get and
		/// set the backing fields.
		/// </summary>
		public struct MemoryStatus
		{
			private int m_Load;
			private uint m_TotalPhysical;
			private uint m_AvailablePhysical;
			private uint m_TotalPageFile;
			private uint m_AvailablePageFile;
			private uint m_TotalVirtual;
			private uint m_AvailableVirtual;

			public int Load
			{
				get
				{
					return m_Load;
				}
				set
				{
					m_Load = value;
				}
			}

			public uint TotalPhysical
			{
				get
				{
					return m_TotalPhysical;
				}
				set
				{
					m_TotalPhysical = value;
				}
			}

			public uint AvailablePhysical
			{
				get
				{
					return m_AvailablePhysical;
				}
				set
				{
					m_AvailablePhysical = value;
				}
			}

			public uint TotalPageFile
			{
				get
				{
					return m_TotalPageFile;
				}
				set
				{
					m_TotalPageFile = value;
				}
			}

			public uint AvailablePageFile
			{
				get
				{
					return m_AvailablePageFile;
				}
				set
				{
					m_AvailablePageFile = value;
				}
			}

			public uint TotalVirtual
			{
				get
				{
					return m_TotalVirtual;
				}
				set
				{
					m_TotalVirtual = value;
				}
			}

			public uint AvailableVirtual
			{
				get
				{
					return m_AvailableVirtual;
				}
				set
				{
					m_AvailableVirtual = value;
				}
			}
		};

		/// <summary>
		/// Native layout of eight uints, 32 bytes, beginning with the length the call reads first.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		private struct MemoryStatusNative
		{
			public uint dwLength;
			public uint dwMemoryLoad;
			public uint dwTotalPhys;
			public uint dwAvailPhys;
			public uint dwTotalPageFile;
			public uint dwAvailPageFile;
			public uint dwTotalVirtual;
			public uint dwAvailVirtual;
		};

		[DllImport("kernel32.dll", EntryPoint="GlobalMemoryStatus", SetLastError=true)]
		private static extern void GlobalMemoryStatusNative(ref MemoryStatusNative memoryStatus);

		/// <summary>
		/// Sets dwLength to the marshaled size, 32, before the call, then copies each figure into a
		/// MemoryStatus. Load is the percentage of memory in use, 0 to 100, cast to int.
		/// </summary>
		public static MemoryStatus GlobalMemoryStatus()
		{
			MemoryStatusNative memoryStatusNative = new MemoryStatusNative();
			memoryStatusNative.dwLength = (uint)Marshal.SizeOf(memoryStatusNative);
			GlobalMemoryStatusNative(ref memoryStatusNative);

			return new MemoryStatus()
			{
				Load = (int)memoryStatusNative.dwMemoryLoad,
				TotalPhysical = memoryStatusNative.dwTotalPhys, 
				AvailablePhysical = memoryStatusNative.dwAvailPhys,
				TotalPageFile = memoryStatusNative.dwTotalPageFile,
				AvailablePageFile = memoryStatusNative.dwAvailPageFile,
				TotalVirtual = memoryStatusNative.dwTotalVirtual,
				AvailableVirtual = memoryStatusNative.dwAvailVirtual
			};
		}

        /// <summary>
        /// Returns the handle of a loaded module by name, or of the calling process's executable
        /// when the name is null.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint="GetModuleHandle", SetLastError=true)]
        public static extern IntPtr GetModuleHandle(string moduleName);
        /// <summary>
        /// Copies the module path into moduleName, up to maxLength characters, and returns the
        /// number of characters copied.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint="GetModuleFileName", SetLastError=true)]
        public static extern int GetModuleFileName(IntPtr hModule, StringBuilder moduleName, int maxLength);

		/// <summary>
		/// Direct import of GetLastError. After a call through another import,
		/// Marshal.GetLastWin32Error returns the value saved for that import by SetLastError =
		/// true, and IsInstanceRunning reads it that way.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "GetLastError", SetLastError=true)]
		public static extern UInt32 GetLastError();

		[DllImport("kernel32.dll", EntryPoint = "SetLastError", SetLastError = true)]
		public static extern void SetLastError(UInt32 error);

		#endregion

		/// <summary>
		/// Set once when the type initializes; true when Environment reports the Windows CE
		/// platform.
		/// </summary>
		private static bool m_UnderWindowsCE = Environment.OSVersion.Platform == PlatformID.WinCE;

		/// <summary>
		/// Creates or opens the mutex named APPLOCK_ plus programName with initial ownership, and
		/// returns true only when it already existed. handleMutex is set in every case, IntPtr.Zero
		/// if creation failed, which also yields false; the mutex lives as long as some handle to
		/// it stays open.
		/// </summary>
		public static bool IsInstanceRunning(out IntPtr handleMutex, string programName)
		{
			handleMutex = CreateMutex(IntPtr.Zero, true, "APPLOCK_" + programName);
			// GetLastWin32Error is read right after CreateMutex, before any other call can replace
			// the saved error.
			if (handleMutex != IntPtr.Zero && Marshal.GetLastWin32Error() == ERROR_ALREADY_EXISTS)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		#endregion

		/// <summary>
		/// Win32 error codes as returned by Marshal.GetLastWin32Error; NO_ERROR and ERROR_SUCCESS
		/// are both 0.
		/// </summary>
		public const int NO_ERROR                               = 0;
		public const int ERROR_SUCCESS							= 0;
		public const int ERROR_FILE_NOT_FOUND					= 2;
		public const int ERROR_PATH_NOT_FOUND					= 3;
		public const int ERROR_ACCESS_DENIED					= 5;
		public const int ERROR_INVALID_DATA						= 13;
		public const int ERROR_NO_MORE_FILES					= 18;
		public const int ERROR_BAD_UNIT							= 20;
		public const int ERROR_NOT_READY						= 21;
		public const int ERROR_GEN_FAILURE						= 31;
		public const int ERROR_HANDLE_EOF						= 38;
		public const int ERROR_FILE_EXISTS						= 80;
		public const int ERROR_INVALID_PARAMETER				= 87;
		public const int ERROR_DISK_FULL						= 112;
		public const int ERROR_INSUFFICIENT_BUFFER				= 122;
		public const int ERROR_DIR_NOT_EMPTY					= 145;
		public const int ERROR_ALREADY_EXISTS					= 183;
		public const int ERROR_FILENAME_EXCED_RANGE				= 206;
		public const int ERROR_BROKEN_PIPE						= 109;
		public const int ERROR_MORE_DATA						= 234;
		public const int ERROR_NO_MORE_DEVICES					= 1248;
		public const int ERROR_TIMEOUT							= 1460;
		public const int ERROR_DEVICE_REMOVED					= 1617;
		public const int ERROR_MEDIA_NOT_AVAILABLE              = 4318;
		public const int ERROR_DEVICE_NOT_AVAILABLE             = 4319;

		/// <summary>
		/// Failure value of CreateFile and FindFirstFileEx; as an IntPtr it is new IntPtr(-1), not
		/// IntPtr.Zero.
		/// </summary>
		public const int INVALID_HANDLE_VALUE                   = -1;

        #region "Window Menu (CommandBars)"

        /// <summary>
        /// Menu flags for EnableMenuItem. MF_BYCOMMAND, MF_ENABLED, MF_UNCHECKED, MF_STRING and
        /// MF_UNHILITE are 0, so OR-ing them in changes nothing and leaving them out gives the same
        /// behaviour; e.g. MF_BYCOMMAND | MF_GRAYED = 1 greys an item by its command id.
        /// </summary>
        public const uint MF_BYCOMMAND       = 0x00000000;
        public const uint MF_BYPOSITION      = 0x00000400;

        public const uint MF_SEPARATOR       = 0x00000800;

        public const uint MF_ENABLED         = 0x00000000;
        public const uint MF_GRAYED          = 0x00000001;

        public const uint MF_UNCHECKED       = 0x00000000;
        public const uint MF_CHECKED         = 0x00000008;
        public const uint MF_STRING          = 0x00000000;

        public const uint MF_OWNERDRAW        = 0x00000100;

        public const uint MF_POPUP           = 0x00000010;
        public const uint MF_MENUBARBREAK    = 0x00000020;
        public const uint MF_MENUBREAK       = 0x00000040;

        public const uint MF_UNHILITE        = 0x00000000;
        public const uint MF_HILITE          = 0x00000080;

        /// <summary>
        /// System command ids; EnableMenuItem(GetSystemMenu(hWnd), SC_CLOSE, MF_BYCOMMAND |
        /// MF_GRAYED) greys the Close item.
        /// </summary>
        public const uint SC_CLOSE           = 0xF060;
        public const uint SC_KEYMENU         = 0xF100;

        #endregion
	}
}
