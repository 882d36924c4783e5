using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.IO;
using System.Text;
using Drawing = System.Drawing;
using static Ralranor.Native.GDI;
using DeviceCapsIndices = Ralranor.Native.DeviceCapsIndices;


namespace ECoSCom
{
  /// <summary>
  /// Direkte Aufrufe für die Windows API
  /// </summary>
  public class WinApi
  {
    #region API-Struktur-Daten
    /// <summary>
    ///   Zeigt die aktuellen Stromversorgungsstatus des Systems an
    /// </summary>
    public struct SystemPowerStatus
    {
      /// <summary>
      ///   Kabelgebundenen Strom nutzen (Ist das Gerät am Strom angeschlossen?)
      /// </summary>
      public ACLineStatus ACLineStatus;

      /// <summary>
      ///   Status des Akkus
      /// </summary>
      public BatteryFlags BatteryFlag;

      /// <summary>
      ///   Füllstand des Akkus
      /// </summary>
      public byte BatteryLifePercent;

      /// <summary>
      ///   ?
      /// </summary>
      internal byte Reserved1;

      /// <summary>
      ///   Gibt die Anzahl der Sekunden an, die der Akku noch verfügbar bleibt,
      ///   bis die Stromversorgung erneut aufgeladen werden muss
      /// </summary>
      public int BatteryLifeTime;

      /// <summary>
      ///   Gibt die Anzahl der Sekunden an, die der Akku benötigt, bis er
      ///   vollständig geladen ist
      /// </summary>
      private UInt32 dwBatteryFullLifeTime;

      /// <summary>
      ///   ?
      /// </summary>
      internal byte Reserved2;

      /// <summary>
      ///   Status des Notstromakkus
      /// </summary>
      public BatteryFlags BackupBatteryFlag;

      /// <summary>
      ///   Restspannung des Notstromakkus
      /// </summary>
      public byte BackupBatteryLifePercent;

      /// <summary>
      ///   ?
      /// </summary>
      internal byte Reserved3;

      /// <summary>
      ///   Gibt die Anzahl der Sekunden an, die die Notstromversorgung noch
      ///   verfügbar bleibt, bevor sie ausgetauscht werden muss
      /// </summary>
      private UInt32 dwBackupBatteryLifeTime;

      /// <summary>
      ///   Gibt die Anzahl der Sekunden an, die der Notstromakku benötigt,
      ///   bis er vollständig geladen ist
      /// </summary>
      private UInt32 dwBackupBatteryFullLifeTime;

      /// <summary>
      ///   Wert in Sekunden, die der Akku benötigt, bis er vollständig geladen 
      ///   ist oder 0 wenn unbekannt.
      /// </summary>
      public int BatteryFullLifeTime
      {
        get
        {
          // UInt32.MaxValue is how the raw field marks an unknown duration; it is reported as 0 so
          // callers never see a negative or huge count. Any other raw value above int.MaxValue
          // makes Convert.ToInt32 throw an OverflowException.
          if (dwBatteryFullLifeTime == System.UInt32.MaxValue)
            return 0;
          else
            return System.Convert.ToInt32(dwBatteryFullLifeTime);
        }
      }

      /// <summary>
      ///   Wert in Sekunden, die der Notstromakku benötigt, bis er vollständig
      ///   geladen ist oder 0 wenn unbekannt.
      /// </summary>
      public int BackupBatteryLifeTime
      {
        get
        {
          // Same rule as BatteryFullLifeTime: UInt32.MaxValue means unknown and becomes 0.
          if (dwBackupBatteryLifeTime == System.UInt32.MaxValue)
            return 0;
          else
            return System.Convert.ToInt32(dwBackupBatteryLifeTime);
        }
      }

      /// <summary>
      ///   Wert in Sekunden, die der Notstromakku benötigt, bis der vollständig
      ///   geladen ist oder 0 wenn unbekannt.
      /// </summary>
      public int BackupBatteryFullLifeTime
      {
        get
        {
          // Same rule: UInt32.MaxValue means unknown and becomes 0.
          if (dwBackupBatteryFullLifeTime == System.UInt32.MaxValue)
            return 0;
          else
            return System.Convert.ToInt32(dwBackupBatteryFullLifeTime);
        }
      }

    }

    /// <summary>
    /// Enumeration für den Wert der ACLineStatus-Eigenschaft
    /// </summary>
    public enum ACLineStatus : byte
    {
      /// <summary>
      ///   Gerät ist nicht am Strom angeschlossen
      /// </summary>
      Offline = 0,

      /// <summary>
      ///   Gerät ist am Strom angeschlossen
      /// </summary>
      Online = 1,

      /// <summary>
      ///   Gerät hängt am Notstromakku
      /// </summary>
      BackupPower = 2,

      /// <summary>
      ///   Der Status der Stromversorgung ist unbekannt
      /// </summary>
      Unknown = 255
    }

    /// <summary>
    /// Enumeration für den Wert der BatteryFlag-Eigenschaft
    /// </summary>
    [Flags]
    public enum BatteryFlags : byte
    {
      /// <summary>
      ///   Akkuladung ist hoch (66% - 100%)
      /// </summary>
      High = 1,

      /// <summary>
      ///   Akkuladung ist niedrig (33% - 65%)
      /// </summary>
      Low = 2,

      /// <summary>
      ///   Akkuladung ist kritisch (0% - 32%)
      /// </summary>
      Critical = 4,

      /// <summary>
      ///   Das Batterie wird gerade aufgeladen
      /// </summary>
      Charging = 8,

      /// <summary>
      ///   Kein System Batterie angebracht
      /// </summary>
      NoBattery = 128,

      /// <summary>
      ///   Status des Akkus ist unbekannt
      /// </summary>
      Unknown = 255
    }

    /// <summary>
    /// Diese Struktur beschreibt eine Nachrichtenwarteschlange
    /// </summary>
    public class MSGQUEUEOPTIONS
    {
      /// <summary>
      /// Größe dieser Struktur
      /// </summary>
      public int dwSize;

      /// <summary>
      /// Legt fest, nach welchen kriterien die Nachrichten in die Warteschlange
      /// einsortiert werden
      /// </summary>
      public int dwFlags;

      /// <summary>
      /// Anzahl der Nachrichten die vom Prozess maximal in die Warteschlange 
      /// aufgenommen werden dürfen
      /// </summary>
      public int dwMaxMessages;

      /// <summary>
      /// Maximale 
      /// Größe der von einem Prozess zulässigen Nachrichten
      /// </summary>
      public int cbMaxMessage;

      /// <summary>
      /// Gibt an, ob der Leseprozess exklusiven Zugriff auf die Nachrichten-
      /// warteschlange besitzen soll (TRUE=ja)
      /// </summary>
      public int bReadAccess;

      /// <summary>
      /// Konstruktor. Füllt alle Feldinhalte mit gültigen Standardwerten
      /// </summary>
      public MSGQUEUEOPTIONS()
      {
        // The native side reads dwSize to tell which layout it was given. Five int fields marshal
        // to 5 × 4 = 20 bytes, so adding or reordering fields changes this value.
        this.dwSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(MSGQUEUEOPTIONS));
        this.dwFlags = 0;
        // Default limits: at most 20 queued messages of at most 100 bytes each.
        this.dwMaxMessages = 20;
        this.cbMaxMessage = 100;
        this.bReadAccess = 0;
      }
    }

    /// <summary>
    /// Der Aufbau der Structur ist wie folgt (unter Berücksichtigung der indirekten 
    /// Typen, die NICHT mitkopiert werden):
    /// DWORD					dwFileAttributes;
    /// FILETIME			ftCreationTime;
    /// FILETIME			ftLastAccessTime;
    /// FILETIME			ftLastWriteTime;
    /// DWORD					nFileSizeHigh;
    /// DWORD					nFileSizeLow;
    /// </summary>
    public class Win32FileAttributeData
    {
      private const int FileAttributesOffset = 0;
      private const int FileAttributesLength = 4;
      private const int CreationTimeOffset = 4;
      private const int CreationTimeLength = 8;
      private const int LastAccessTimeOffset = 12;
      private const int LastAccessTimeLength = 8;
      private const int LastWriteTimeOffset = 20;
      private const int LastWriteTimeLength = 8;
      private const int FileSizeHighOffset = 28;
      private const int FileSizeHighLength = 4;
      private const int FileSizeLowOffset = 32;
      private const int FileSizeLowLength = 4;
      /// <summary>
      /// 32 + 4 = 36 bytes. The block holds only the fixed-size fields of the native structure.
      /// </summary>
      private const int FlatStructLength = FileSizeLowOffset + FileSizeLowLength;

      private byte[] m_FlatStruct = new byte[FlatStructLength];

      /// <summary>
      /// Bei der Instanziierung wird der Speicher für die Korrospondierende
      /// native Structur im Speicher angelegt. Die initialen Inhalte dieses 
      /// Speicherbereiches sind nicht initialisiert (niemals NULL).
      /// </summary>
      public Win32FileAttributeData()
      {
        // Keeps every field at 0 until the native call fills the block.
        Array.Clear(m_FlatStruct, 0, m_FlatStruct.Length);
      }

      /// <summary>
      /// Referenz auf den Speicherblock, der auch ins unmanaged konvertiert
      /// werden kann. Der Speicherblock ist 36 Bytes gross.
      /// </summary>
      public byte[] FlatStruct
      {
        get { return m_FlatStruct; }
      }

      /// <summary>
      /// Gibt die Dateigrösse zurück (als Win32 Dword).
      /// </summary>
      public Int64 Size
      {
        // The size is low DWORD (offset 32) + high DWORD shifted left by 32. Example: high = 1,
        // low = 16 gives 4294967312. The cast to Int64 happens before the shift so the high part
        // is not lost.
        get
        {
          // nFileSizeHigh
          return BitConverter.ToUInt32(m_FlatStruct, 32) + ((Int64)BitConverter.ToUInt32(m_FlatStruct, FileSizeHighOffset)<<32);
        }
      }

      /// <summary>
      /// Gibt die Attribute (als Enum) zurück. Kann Win32 UInt32.
      /// </summary>
      public System.IO.FileAttributes Attributes
      {
        get
        {
          System.IO.FileAttributes Attributes = (System.IO.FileAttributes)0;
          // Each known Win32 bit is mapped to its System.IO flag one by one. Bits with no check
          // here are dropped. 0x40 is shared by ENCRYPTED and INROM, so an in-ROM file is reported
          // as Encrypted.
          UInt32 FileDataAttributes = BitConverter.ToUInt32(m_FlatStruct, FileAttributesOffset);
          if ((FileDataAttributes & (uint)WinApi.FileAttributes.FILE_ATTRIBUTE_ARCHIVE) != 0)
          {
            Attributes |= System.IO.FileAttributes.Archive;
          }
          if ((FileDataAttributes & (uint)WinApi.FileAttributes.FILE_ATTRIBUTE_COMPRESSED) != 0)
          {
            Attributes |= System.IO.FileAttributes.Compressed;
          }
          if ((FileDataAttributes & (uint)WinApi.FileAttributes.FILE_ATTRIBUTE_DIRECTORY) != 0)
          {
            Attributes |= System.IO.FileAttributes.Directory;
          }
          if ((FileDataAttributes & (uint)WinApi.FileAttributes.FILE_ATTRIBUTE_ENCRYPTED) != 0)
          {
            Attributes |= System.IO.FileAttributes.Encrypted;
          }
          if ((FileDataAttributes & (uint)WinApi.FileAttributes.FILE_ATTRIBUTE_HIDDEN) != 0)
          {
            Attributes |= System.IO.FileAttributes.Hidden;
          }
          if ((FileDataAttributes & (uint)WinApi.FileAttributes.FILE_ATTRIBUTE_NORMAL) != 0)
          {
            Attributes |= System.IO.FileAttributes.Normal;
          }
          if ((FileDataAttributes & (uint)WinApi.FileAttributes.FILE_ATTRIBUTE_NOT_CONTENT_INDEXED) != 0)
          {
            Attributes |= System.IO.FileAttributes.NotContentIndexed;
          }
          if ((FileDataAttributes & (uint)WinApi.FileAttributes.FILE_ATTRIBUTE_READONLY) != 0)
          {
            Attributes |= System.IO.FileAttributes.ReadOnly;
          }
          if ((FileDataAttributes & (uint)WinApi.FileAttributes.FILE_ATTRIBUTE_REPARSE_POINT) != 0)
          {
            Attributes |= System.IO.FileAttributes.ReparsePoint;
          }
          if ((FileDataAttributes & (uint)WinApi.FileAttributes.FILE_ATTRIBUTE_SPARSE_FILE) != 0)
          {
            Attributes |= System.IO.FileAttributes.SparseFile;
          }
          if ((FileDataAttributes & (uint)WinApi.FileAttributes.FILE_ATTRIBUTE_SYSTEM) != 0)
          {
            Attributes |= System.IO.FileAttributes.System;
          }
          if ((FileDataAttributes & (uint)WinApi.FileAttributes.FILE_ATTRIBUTE_TEMPORARY) != 0)
          {
            Attributes |= System.IO.FileAttributes.Temporary;
          }
          return Attributes;
        }
      }

      /// <summary>
      /// Gibt den Zeitpunkt der Erstellung zurück (als DateTime).
      /// </summary>
      public DateTime CreationTime
      {
        get
        {
          return FromFileTime(m_FlatStruct, CreationTimeOffset);
        }
      }

      /// <summary>
      /// Gibt den Zeitpunkt der letzen Dateiaktion zurück (als DateTime).
      /// </summary>
      public DateTime LastAccessTime
      {
        get
        {
          return FromFileTime(m_FlatStruct, LastAccessTimeOffset);
        }
      }

      /// <summary>
      /// Gibt den Zeitpunkt der letzen Dateisichtbare zurück (als DateTime).
      /// </summary>
      public DateTime LastWriteTime
      {
        get
        {
          return FromFileTime(m_FlatStruct, LastWriteTimeOffset);
        }
      }
    }

    /// <summary>
    /// The Win32FindData class represents the WIN32_FIND_DATA structure. It is 
    /// used with functions that search directories. 
    /// The WIN32_FIND_DATA structure describes a file that the FindFirstFileEx, 
    /// FindFirstFile or FindNextFile functions find.
    /// </summary>
    public class Win32FindData
    {
      private const int FileAttributesOffset = 0;
      private const int FileAttributesLength = 4;
      private const int CreationTimeOffset = 4;
      private const int CreationTimeLength = 8;
      private const int LastAccessTimeOffset = 12;
      private const int LastAccessTimeLength = 8;
      private const int LastWriteTimeOffset = 20;
      private const int LastWriteTimeLength = 8;
      private const int FileSizeHighOffset = 28;
      private const int FileSizeHighLength = 4;
      private const int FileSizeLowOffset = 32;
      private const int FileSizeLowLength = 4;
      private const int ReservedOffset = 36;
      private const int ReservedLength = 8;
      private const int FileNameOffset = 44;
      /// <summary>
      /// The name field takes 260 bytes at one byte per char. The Name getter reads it as ASCII to
      /// match that width.
      /// </summary>
      private const int FileNameLength = 260 * 1;     // charlen => 1
      private const int AFileNameOffset = 304;
      private const int AFileNameLength = 14 * 1;     // charlen => 1
      /// <summary>
      /// 304 + 14 = 318 bytes, the total size of the block handed to FindFirstFileEx and
      /// FindNextFile.
      /// </summary>
      private const int FlatStructLength = AFileNameOffset + AFileNameLength;
      
      private byte[] m_FlatStruct = new byte[FlatStructLength];
      
      /// <summary>
      /// Bei der Instanziierung wird der Speicher für die Korrospondierende
      /// native Structur im Speicher angelegt. Die initialen Inhalte dieses 
      /// Speicherbereiches sind nicht initialisiert (niemals NULL).
      /// </summary>
      public Win32FindData()
      {
        // The block starts zeroed, so Name is empty until a search fills it.
        Array.Clear(m_FlatStruct, 0, m_FlatStruct.Length);
      }

      /// <summary>
      /// Referenz auf den Speicherblock, der auch ins unmanaged konvertiert
      /// werden kann. Der Speicherblock ist 318 Bytes gross.
      /// </summary>
      public byte[] FlatStruct
      {
        get{ return m_FlatStruct; }
      }
      
      /// <summary>
      /// Gibt den Namen zurück. Kann Win32 LPTSTR.
      /// </summary>
      /// <returns></returns>
      public string Name
      {
        get
        {
          string Name = Encoding.ASCII.GetString(m_FlatStruct, FileNameOffset, FileNameLength);

          // The name ends at the first NUL. If none is found, all 260 characters are returned.
          int Pos = Name.IndexOf('\0');
          if (Pos < 0)
          {
            return Name;
          }
          else
          {
            return Name.Substring(0, Pos);
          }
        }
      }

      /// <summary>
      /// Gibt die Dateigrösse zurück (als Win32 Dword).
      /// </summary>
      public UInt64 Size
      {
        // Same combination as Win32FileAttributeData.Size, but unsigned: low + (high << 32).
        get
        {
          // nFileSizeHigh
          return BitConverter.ToUInt32(m_FlatStruct, 32) + ((UInt64)BitConverter.ToUInt32(m_FlatStruct, FileSizeHighOffset)<<32);
        }
      }

      /// <summary>
      /// Gibt die Attribute (als Enum) zurück. Kann Win32 UInt32.
      /// </summary>
      public System.IO.FileAttributes Attributes
      {
        get
        {
          System.IO.FileAttributes Attributes = (System.IO.FileAttributes)0;
          // Mapped bit by bit like Win32FileAttributeData.Attributes. 0x40 (INROM/ENCRYPTED) shows
          // up as Encrypted.
          UInt32 FindDataAttributes = BitConverter.ToUInt32(m_FlatStruct, FileAttributesOffset);
          if ((FindDataAttributes & (uint)WinApi.FileAttributes.FILE_ATTRIBUTE_ARCHIVE) != 0)
          {
            Attributes |= System.IO.FileAttributes.Archive;
          }
          if ((FindDataAttributes & (uint)WinApi.FileAttributes.FILE_ATTRIBUTE_COMPRESSED) != 0)
          {
            Attributes |= System.IO.FileAttributes.Compressed;
          }
          if ((FindDataAttributes & (uint)WinApi.FileAttributes.FILE_ATTRIBUTE_DIRECTORY) != 0)
          {
            Attributes |= System.IO.FileAttributes.Directory;
          }
          if ((FindDataAttributes & (uint)WinApi.FileAttributes.FILE_ATTRIBUTE_ENCRYPTED) != 0)
          {
            Attributes |= System.IO.FileAttributes.Encrypted;
          }
          if ((FindDataAttributes & (uint)WinApi.FileAttributes.FILE_ATTRIBUTE_HIDDEN) != 0)
          {
            Attributes |= System.IO.FileAttributes.Hidden;
          }
          if ((FindDataAttributes & (uint)WinApi.FileAttributes.FILE_ATTRIBUTE_NORMAL) != 0)
          {
            Attributes |= System.IO.FileAttributes.Normal;
          }
          if ((FindDataAttributes & (uint)WinApi.FileAttributes.FILE_ATTRIBUTE_NOT_CONTENT_INDEXED) != 0)
          {
            Attributes |= System.IO.FileAttributes.NotContentIndexed;
          }
          if ((FindDataAttributes & (uint)WinApi.FileAttributes.FILE_ATTRIBUTE_READONLY) != 0)
          {
            Attributes |= System.IO.FileAttributes.ReadOnly;
          }
          if ((FindDataAttributes & (uint)WinApi.FileAttributes.FILE_ATTRIBUTE_REPARSE_POINT) != 0)
          {
            Attributes |= System.IO.FileAttributes.ReparsePoint;
          }
          if ((FindDataAttributes & (uint)WinApi.FileAttributes.FILE_ATTRIBUTE_SPARSE_FILE) != 0)
          {
            Attributes |= System.IO.FileAttributes.SparseFile;
          }
          if ((FindDataAttributes & (uint)WinApi.FileAttributes.FILE_ATTRIBUTE_SYSTEM) != 0)
          {
            Attributes |= System.IO.FileAttributes.System;
          }
          if ((FindDataAttributes & (uint)WinApi.FileAttributes.FILE_ATTRIBUTE_TEMPORARY) != 0)
          {
            Attributes |= System.IO.FileAttributes.Temporary;
          }
          return Attributes;
        }
      }

      /// <summary>
      /// Gibt den Zeitpunkt der Erstellung zurück (als DateTime).
      /// </summary>
      public DateTime CreationTime
      {
        get
        {
          return FromFileTime(m_FlatStruct, CreationTimeOffset);
        }
      }

      /// <summary>
      /// Gibt den Zeitpunkt der letzen Dateiaktion zurück (als DateTime).
      /// </summary>
      public DateTime LastAccessTime
      {
        get
        {
          return FromFileTime(m_FlatStruct, LastAccessTimeOffset);
        }
      }

      /// <summary>
      /// Gibt den Zeitpunkt der letzen Dateisichtbare zurück (als DateTime).
      /// </summary>
      public DateTime LastWriteTime
      {
        get
        {
          return FromFileTime(m_FlatStruct, LastWriteTimeOffset);
        }
      }
    }

    /// <summary>
    /// This is a class, so it is passed by reference and CreateProcess writes the ids and handles
    /// straight into this instance. The field order must match the native structure.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal class PROCESS_INFORMATION
    {
      public int dwProcessID;
      public int dwThreadID;
      public IntPtr hProcess = IntPtr.Zero;
      public IntPtr hThread = IntPtr.Zero;
    }

    /// <summary>
    /// The field order and widths must match the native MSG structure. pt_x and pt_y stand in for
    /// the embedded POINT.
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

    public struct ContrastCmdInputParm
    {
      public int command;
      public int param;
    }
    #endregion

    #region API-Aufrufe
    #region DLLs
    private const string KernelDllName = "kernel32.dll";
    private const string UserDllName = "user32.dll";
    private const string MultimediaDllName = "winmm.dll";
    #endregion

    #region Konstanten
    /// <summary>
    /// Nicht festgelegter Akkuladewert
    /// </summary>
    public const byte BatteryPercentageUnknown = 255;

    /// <summary>
    /// Nicht festgelegte Akkulaufzeit
    /// </summary>
    internal const UInt32 BatteryLifeUnknown = System.UInt32.MaxValue;

    /// <summary>
    /// Marker für eine nicht beschränkte Wartezeit
    /// </summary>
    public const int INFINITE = -1;
    /// <summary>
    /// Status, wenn das Objekt durch WaitForXXX in den Signalzustand versetzt wird
    /// </summary>
    public const int WAIT_OBJECT_0 = 0x00000000;
    /// <summary>
    /// Status, wenn die Wartezeit an einem WaitForXXX Aufruf abgelaufen ist
    /// </summary>
    public const int WAIT_TIMEOUT = 0x00000102;
    /// <summary>
    /// Status, wenn Wait machinemäßig abgebrochen wurde.
    /// </summary>
    public const int WAIT_FAILED = -1;

    /// <summary>
    /// Bitmaske mit allen gültigen Werten für ein Event-Objekt
    /// </summary>
    public const int EVENT_ALL_ACCESS = 0x1f0003;

    public const int QS_KEY = 1;
    public const int QS_MOUSEMOVE = 2;
    public const int QS_MOUSEBUTTON = 4;
    public const int QS_POSTMESSAGE = 8;
    public const int QS_TIMER = 16;
    public const int QS_PAINT = 32;
    public const int QS_SENDMESSAGE = 64;
    /// <summary>
    /// QS_MOUSE = 2 | 4 = 6; QS_INPUT = 6 | 1 = 7.
    /// </summary>
    public const int QS_MOUSE = QS_MOUSEMOVE | QS_MOUSEBUTTON;
    public const int QS_INPUT = QS_MOUSE | QS_KEY;
    /// <summary>
    /// QS_ALLEVENTS = 7 | 8 | 16 | 32 = 63. It leaves out QS_SENDMESSAGE.
    /// </summary>
    public const int QS_ALLEVENTS = QS_INPUT | QS_POSTMESSAGE | QS_TIMER | QS_PAINT;
    /// <summary>
    /// QS_ALLINPUT = 63 | 64 = 127: every queue-status bit defined above.
    /// </summary>
    public const int QS_ALLINPUT = QS_SENDMESSAGE | QS_PAINT | QS_TIMER | QS_POSTMESSAGE | QS_MOUSEBUTTON | QS_MOUSEMOVE | QS_KEY;

    private const int EVENT_RESET = 2;
    private const int EVENT_SET = 3;

    public const int HWND_BROADCAST = 0xffff;

    public const int WM_CLOSE = 0x10;

    public const int WM_QUIT = 0x12;

    public const int WM_HOTKEY = 0x0312;

    public const int WM_USER = 0x400;

    public const uint PM_NOREMOVE  = 0x0000;

    public const uint PM_REMOVE   = 0x0001;

    public const int CONTRASTCOMMAND = 0x00001805;

    private const int IMAGE_BITMAP = 0;
    private const uint GDI_ERROR = 0xFFFFFFFF;

    public const int TRANSPARENT = 1;
    public const int OPAQUE = 2;

    public const int MAX_PATH = 260;

    public const uint MF_BYCOMMAND    = 0x00000000;
    public const uint MF_BYPOSITION   = 0x00000400;
    public const uint MF_SEPARATOR    = 0x00000800;
    public const uint MF_ENABLED      = 0x00000000;
    public const uint MF_GRAYED       = 0x00000001;      
    public const uint MF_UNCHECKED    = 0x00000000;
    public const uint MF_CHECKED      = 0x00000008;
    public const uint MF_STRING       = 0x00000000;
    public const uint MF_OWNERDRAW    = 0x00000100;
    public const uint MF_POPUP        = 0x00000010;
    public const uint MF_MENUBARBREAK = 0x00000020;
    public const uint MF_MENUBREAK    = 0x00000040;
    public const uint MF_UNHILITE     = 0x00000000;
    public const uint MF_HILITE       = 0x00000080;

    public const uint SC_CLOSE = 0xF060;
    public const uint SC_KEYMENU = 0xF100;

    public const int HWND_TOP = 0;
    public const int HWND_TOPMOST = -1;
    public const int HWND_NOTOPMOST = -2;
    public const int HWND_BOTTOM = 1;

    public const int SWP_NOSIZE     = 0x0001;
    public const int SWP_NOMOVE     = 0x0002;
    public const int SWP_NOZORDER   = 0x0004;
    public const int SWP_NOACTIVATE = 0x0010;
    public const int SWP_FRAMECHANGED = 0x0020;  
    public const int SWP_SHOWWINDOW = 0x0040;  
    public const int SWP_HIDEWINDOW = 0x0080;  
    public const int SWP_NOOWNERZORDER = 0x0200;
    public const int SWP_DRAWFRAME = 0x0020;
    public const int SWP_NOREPOSITION = 0x0200;

    public const int GW_HWNDFIRST = 0;
    public const int GW_HWNDLAST = 1;
    public const int GW_HWNDNEXT = 2;
    public const int GW_HWNDPREV = 3;
    public const int GW_OWNER = 4;
    public const int GW_CHILD = 5;
    public const int GW_MAX = 5;

    public const int STILL_ACTIVE = 0x00000103;

    public const int SPI_GETMOUSE = 0x0003;
    public const int SPI_SETMOUSE = 0x0004;
    public const int SPI_SETDESKWALLPAPER = 0x0014;
    public const int SPI_SETDESKPATTERN = 0x0015;
    public const int SPI_SETWORKAREA = 47;
    public const int SPI_GETWORKAREA = 48;
    public const int SPI_GETSHOWSOUNDS = 0x0038;
    public const int SPI_SETSHOWSOUNDS = 0x0039;
    public const int SPI_GETWHEELSCROLLLINES = 104;
    public const int SPI_SETWHEELSCROLLLINES = 105;
    public const int SPI_GETFONTSMOOTHINGCONTRAST = 0x200c;
    public const int SPI_SETFONTSMOOTHINGCONTRAST = 0x200d;
    public const int SPI_GETSCREENSAVETIMEOUT = 0x000E;
    public const int SPI_SETSCREENSAVETIMEOUT = 0x000F;
    public const int SPI_SETBATTERYIDLETIMEOUT = 0x00FB;
    public const int SPI_GETBATTERYIDLETIMEOUT = 0x00FC;
    public const int SPI_SETEXTERNALIDLETIMEOUT = 0x00FD;
    public const int SPI_GETEXTERNALIDLETIMEOUT = 0x00FE;
    public const int SPI_SETWAKEUPIDLETIMEOUT = 0x00FF;
    public const int SPI_GETWAKEUPIDLETIMEOUT = 0x0100;
    public const int SPI_GETPLATFORMTYPE = 0x0101;
    public const int SPI_GETOEMINFO = 0x0102;

    public const int SPIF_UPDATEINIFILE = 0x0001;
    public const int SPIF_SENDCHANGE = 0x0002;
    
    public const int INVALID_HANDLE_VALUE = -1;
    public const int NO_ERROR = 0;

    public const int ERROR_SUCCESS = 0;
    public const int ERROR_FILE_NOT_FOUND = 2;
    public const int ERROR_PATH_NOT_FOUND = 3;
    public const int ERROR_ACCESS_DENIED = 5;
    public const int ERROR_INVALID_DATA = 13;
    public const int ERROR_NO_MORE_FILES = 18;
    public const int ERROR_BAD_UNIT = 20;
    public const int ERROR_NOT_READY = 21;
    public const int ERROR_GEN_FAILURE = 31;
    public const int ERROR_HANDLE_EOF = 38;
    public const int ERROR_FILE_EXISTS = 80;
    public const int ERROR_INVALID_PARAMETER = 87;
    public const int ERROR_DISK_FULL = 112;
    public const int ERROR_INSUFFICIENT_BUFFER = 122;
    public const int ERROR_ALREADY_EXISTS = 183;
    public const int ERROR_FILENAME_EXCED_RANGE = 206;
    public const int ERROR_BROKEN_PIPE = 109;
    public const int ERROR_MORE_DATA = 234;
    public const int ERROR_NO_MORE_DEVICES = 1248;
    public const int ERROR_TIMEOUT = 1460;
    public const int ERROR_DEVICE_REMOVED = 1617;
    public const int ERROR_MEDIA_NOT_AVAILABLE = 4318;
    public const int ERROR_DEVICE_NOT_AVAILABLE = 4319;
    #endregion

    #region Enum
    /// <summary>
    /// Default is 0xFFFFFFFF, which sits outside the other values. This is the pattern that Beep()
    /// plays.
    /// </summary>
    public enum BeepType : uint
    {
      Default = 0xFFFFFFFF,
      Asterisk = 0x00000040,
      Exclamation = 0x00000030,
      Question = 0x00000020,
      Hand = 0x00000010
    }

    public enum ClickSound : int
    {
      Deaktiviert = 0x0000,
      Leise = 0x0001,
      Laut = 0x0002
    }

    public enum ContrastCommand : int
    {
      GET       = 0x0000,
      SET       = 0x0001,
      INCREASE  = 0x0002,
      DECREASE  = 0x0003
    }

    public enum CreationDisposition : uint
    {
      NONE = 0,
      CREATE_NEW = 1,
      CREATE_ALWAYS = 2,
      OPEN_EXISTING = 3,
      OPEN_ALWAYS = 4,
      TRUNCATE_EXISTING = 5
    }

    [Flags]
    public enum DesiredAccess : uint
    {
      NONE = 0,
      GENERIC_READ = 0x80000000,
      GENERIC_WRITE = 0x40000000
    }

    [Flags]
    public enum FileAttributes : uint
    {
      FILE_ATTRIBUTE_READONLY = 0x00000001,
      FILE_ATTRIBUTE_HIDDEN = 0x00000002,
      FILE_ATTRIBUTE_SYSTEM = 0x00000004,
      FILE_ATTRIBUTE_DIRECTORY = 0x00000010,
      FILE_ATTRIBUTE_ARCHIVE = 0x00000020,
      FILE_ATTRIBUTE_INROM = 0x00000040,
      FILE_ATTRIBUTE_ENCRYPTED = 0x00000040,
      FILE_ATTRIBUTE_NORMAL = 0x00000080,
      FILE_ATTRIBUTE_TEMPORARY = 0x00000100,
      FILE_ATTRIBUTE_SPARSE_FILE = 0x00000200,
      FILE_ATTRIBUTE_REPARSE_POINT = 0x00000400,
      FILE_ATTRIBUTE_COMPRESSED = 0x00000800,
      FILE_ATTRIBUTE_OFFLINE = 0x00001000,
      FILE_ATTRIBUTE_ROMSTATICREF = 0x00001000,
      FILE_ATTRIBUTE_NOT_CONTENT_INDEXED = 0x00002000,
      FILE_ATTRIBUTE_ROMMODULE = 0x00002000,
      FILE_FLAG_BACKUP_SEMANTICS = 0x02000000
    }

    public enum FileInfoLevel : int
    {
      FindExInfoStandard = 0,
      FindExMaxInfoLevel = 1
    }

    public enum FileSearchOps : int
    {
      FindExSearchNameMatch = 0,
      FindExSearchLimitToDirectories = 1,
      FindExSearchLimitToDevices = 2,
      FindExSearchMaxSearchOp = 3
    }

    [Flags]
    public enum KeyModifiers : int
    {
      None = 0,
      Alt = 1,
      Control = 2,
      Shift = 4,
      Windows = 8,
      ModKeyUp = 0x1000
    }

    public enum MoveMethodes : int
    {
      FILE_BEGIN = 0,
      FILE_CURRENT = 1,
      FILE_END = 2
    }

    [Flags]
    public enum ShareModes : uint
    {
      NONE = 0,
      FILE_SHARE_READ = 1,
      FILE_SHARE_WRITE = 2
    }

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
    #endregion
    #region Multimedia
    [Flags]
    public enum PlaySoundFlags : int
    {
      ///<summary>
      ///play synchronously (default) 
      ///</summary>
      SND_NONE = 0,
      SND_SYNC = 0,

      ///<summary>
      ///play asynchronously 
      ///</summary>
      SND_ASYNC = 0x1,

      ///<summary>
      ///pszSound points to a memory file
      ///</summary>
      SND_MEMORY = 0x4,

      ///<summary>
      ///loop the sound until next sndPlaySound 
      ///</summary>
      SND_LOOP = 0x8,

      ///<summary>
      ///don't stop any currently playing sound
      ///</summary>
      SND_NOSTOP = 0x10,

      ///<summary>
      ///Don't wait if the driver is busy, return onerror
      ///</summary>
      SND_NOWAIT = 0x00002000,

      ///<summary>
      ///name is a file name
      ///</summary>
      SND_FILENAME = 0x00020000,

      ///<summary>
      ///name is a resource name or atom
      ///</summary>
      SND_RESOURCE = 0x00040004
    }

    [DllImport(MultimediaDllName, EntryPoint="PlaySound", SetLastError=true)]
    public static extern int PlaySound(string pszSound, IntPtr hmod, PlaySoundFlags fdwSound);

    [DllImport(MultimediaDllName, EntryPoint="PlaySound", SetLastError=true)]
    public static extern int PlaySound(byte[] pSound, IntPtr hmod, PlaySoundFlags fdwSound);

    [DllImport(MultimediaDllName, EntryPoint="PlaySound", SetLastError=true)]
    public static extern int PlaySound(IntPtr pSound, IntPtr hmod, PlaySoundFlags fdwSound);
    #endregion

    #region Semaphore
    [DllImport(KernelDllName, SetLastError = true)]
    [return : MarshalAs(UnmanagedType.Bool)]
    public static extern bool ReleaseMutex(IntPtr hMutex);

    [DllImport(KernelDllName, SetLastError=true)]
    public static extern IntPtr CreateSemaphore(IntPtr lpSemaphoreAttributes,
       Int32 lInitialCount, Int32 lMaximumCount, String lpName);

    [DllImport(KernelDllName, SetLastError=true)]
    public static extern Int32 ReleaseSemaphore(IntPtr hSemaphore,
       Int32 lReleaseCount, ref Int32 lpPreviousCount);
    #endregion

    #region Performance

    [DllImport("kernel32.dll", SetLastError = true)]
    [return: MarshalAs(UnmanagedType.Bool)]
    public static extern bool QueryPerformanceFrequency(out UInt64 frequency);

    [DllImport("kernel32.dll", SetLastError = true)]
    [return: MarshalAs(UnmanagedType.Bool)]
    public static extern bool QueryPerformanceCounter(out UInt64 counter);
    #endregion

    #region MSG Queue
    /// <summary>
    /// Erzeugt eine Nachrichtenwarteschlange mit den bereitgestellten Attributen
    /// </summary>
    /// <param name="name">Name der Warteschlange</param>
    /// <param name="options">Broker-Attribute der Nachrichtenwarteschlange</param>
    /// <returns>Handle der Nachrichtenwarteschlange</returns>
    [DllImport(KernelDllName, SetLastError = true)]
    public static extern IntPtr CreateMsgQueue(string name, MSGQUEUEOPTIONS options);

    /// <summary>
    /// Schliesst das bereitgestellte Handle der Warteschlange, wenn kein weiterer
    /// Prozess die Warteschlange geöffnet hat, wird die Queue deaktiviert
    /// </summary>
    /// <param name="hMsgQ">Handle der Nachrichtenwarteschlange</param>
    /// <returns>True, wenn erfolgreich, False, wenn nicht</returns>
    [DllImport(KernelDllName, SetLastError = true)]
    public static extern int CloseMsgQueue(IntPtr hMsgQ);

    /// <summary>
    /// Liest eine Nachricht aus der gewünschten Warteschlange aus (exklusiv).
    /// </summary>
    /// <param name="hMsgQ">Handle der Nachrichtenwarteschlange</param>
    /// <param name="lpBuffer">Buffer in welchen die Nachricht eingelsen wird</param>
    /// <param name="cbBufferSize">Grösse des Buffers</param>
    /// <param name="lpNumberOfBytesRead">Zahl der gelesenen Bytes</param>
    /// <param name="dwTimeout">Zeitlimit, wenn keine Nachricht empfangen wird</param>
    /// <param name="pdwFlags">Pointer auf Flags für den Timeout</param>
    /// <returns>Nach in der Queue empfangen</returns>
    [DllImport(KernelDllName, SetLastError = true)]
    public static extern int ReadMsgQueue(IntPtr hMsgQ, byte[] lpBuffer, int cbBufferSize, out int lpNumberOfBytesRead, int dwTimeout, out int pdwFlags);
    #endregion

    #region Event
    /// <summary>
    /// Warte-Methode auf ein beliebiges Win32 Objekt
    /// </summary>
    /// <param name="hHandle">Handle auf ein Win32-Objekt (Event, Semaphore, Mutex, Thread, Prozess, Eingabe)</param>
    /// <param name="dwMilliseconds">Wartezeit in Millisekunden, kann INFINITE sein</param>
    /// <returns>Rückgabewert, dokumentiert beim Aufrufer selber</returns>
    [DllImport(KernelDllName, SetLastError = true)]
    public static extern int WaitForSingleObject(IntPtr hHandle, int dwMilliseconds);

    /// <summary>
    /// The native booleans are taken as int. The public CreateEvent wrapper turns bool into 0 or 1.
    /// </summary>
    [DllImport(KernelDllName, EntryPoint="CreateEvent", SetLastError = true)]
    private static extern IntPtr CreateEventIntern(int dwReserved1, int bManualReset, int bInitialState, string name);

    [DllImport(KernelDllName, EntryPoint="SetEvent", SetLastError = true)]
    [return: MarshalAs(UnmanagedType.Bool)]
    private static extern bool SetEventExternal(IntPtr hEvent);

    [DllImport(KernelDllName, EntryPoint="ResetEvent", SetLastError = true)]
    [return: MarshalAs(UnmanagedType.Bool)]
    private static extern bool ResetEventExternal(IntPtr hEvent);

    /// <summary>
    /// Kept private; the public overload derives nCount from the array length so the two cannot
    /// disagree.
    /// </summary>
    [DllImport(KernelDllName, SetLastError = true)]
    private static extern int WaitForMultipleObjects(int nCount, IntPtr[] lpHandles, int fWaitAll, int dwMilliseconds);

    [DllImport(KernelDllName, SetLastError = true)]
    private static extern int MsgWaitForMultipleObjectsEx(int nCount, IntPtr[] lpHandles, int dwMilliseconds, int dwWakeMask, int dwFlags);
    #endregion

    #region Win32 Remote API
    [DllImport(KernelDllName, SetLastError=true)]
    public static extern void AudioUpdateFromRegistry();
    #endregion

    #region User
    [DllImport(UserDllName, SetLastError=true)]
    public static extern IntPtr SendMessage(IntPtr hWnd, uint Msg,
       IntPtr wParam, IntPtr lParam);

    [DllImport(UserDllName, SetLastError=true)]
    [return: MarshalAs(UnmanagedType.Bool)]
    public static extern bool PostMessage(IntPtr hWnd, uint Msg,
       IntPtr wParam, IntPtr lParam);

    [DllImport(UserDllName, SetLastError=true)]
    public static extern int PeekMessage(out MSG lpMsg, IntPtr hWnd, 
       uint wMsgFilterMin, uint wMsgFilterMax, uint wRemoveMsg);

    /// <summary>
    /// The explicit wide entry point is named here because no CharSet is given for automatic name
    /// resolution.
    /// </summary>
    [DllImport(UserDllName, EntryPoint="GetMessageW", SetLastError=true)]
    [return: MarshalAs(UnmanagedType.Bool)]
    public static extern bool GetMessage(out MSG lpMsg, IntPtr hWnd,
       uint wMsgFilterMin, uint wMsgFilterMax);

    [DllImport(UserDllName, SetLastError=true)]
    [return: MarshalAs(UnmanagedType.Bool)]
    public static extern bool TranslateMessage(out MSG lpMsg);

    [DllImport(UserDllName, SetLastError=true)]
    [return: MarshalAs(UnmanagedType.Bool)]
    public static extern bool DispatchMessage(ref MSG lpMsg);

    [DllImport(UserDllName, SetLastError=true)]
    public static extern void PostQuitMessage(int nExitCode);

    [DllImport(UserDllName, EntryPoint="GetWindowText", SetLastError=true)]
    private static extern int GetWindowTextIntern(IntPtr hWnd, byte[] lpString, int nMaxCount);

    [DllImport(UserDllName, SetLastError=true)]
    public static extern IntPtr GetWindow(IntPtr hWnd, int cmd);

    [DllImport(UserDllName, SetLastError=true)]
    public static extern int SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter,
       int X, int Y, int cx, int cy, int flags);

    [DllImport(UserDllName, SetLastError=true)]
    [return: MarshalAs(UnmanagedType.Bool)]
    public static extern bool BringWindowToTop(IntPtr hWnd);

    [DllImport(UserDllName, SetLastError=true)]
    public static extern IntPtr GetFocus();

    [DllImport(UserDllName, SetLastError=true)]
    public static extern IntPtr SetFocus(IntPtr hWnd);

    [DllImport(UserDllName, SetLastError=true)]
    public static extern IntPtr ShowWindow(IntPtr hWnd,
       ShowWindowFlags flags);

    [DllImport(UserDllName, SetLastError=true)]
    public static extern IntPtr FindWindow(string className, string wndName);

    [DllImport(UserDllName, SetLastError=true)]
    public static extern IntPtr GetForegroundWindow();

    [DllImport(UserDllName, SetLastError=true)]
    public static extern int SetForegroundWindow(IntPtr hWnd);

    [DllImport(UserDllName, SetLastError=true)]
    public static extern IntPtr GetCapture();

    [DllImport(UserDllName, SetLastError=true)]
    public static extern IntPtr SetCapture(IntPtr hWnd);

    [DllImport(UserDllName, SetLastError=true)]
    public static extern IntPtr GetSystemMenu(IntPtr hWnd);

    [DllImport(UserDllName, SetLastError=true)]
    [return: MarshalAs(UnmanagedType.Bool)]
    public static extern bool EnableMenuItem(IntPtr hMenu, uint uIDEnableItem,
       uint uEnable);

    /// <summary>
    /// The RegisterHotKey function defines a system-wide hot key.
    /// </summary>
    /// <param name="hWnd"></param>
    /// <param name="id"></param>
    /// <param name="fsModifiers"></param>
    /// <param name="vk"></param>
    /// <returns></returns>
    [DllImport(UserDllName, SetLastError=true)]
    [return: MarshalAs(UnmanagedType.Bool)]
    public static extern bool RegisterHotKey(IntPtr hWnd, int id, 
      KeyModifiers fsModifiers, int vk);

    /// <summary>
    /// The UnregisterHotKey function frees a system-wide hot key.
    /// </summary>
    /// <param name="hWnd"></param>
    /// <param name="id"></param>
    /// <returns></returns>
    [DllImport(UserDllName, SetLastError=true)]
    [return: MarshalAs(UnmanagedType.Bool)]
    public static extern bool UnregisterHotKey(IntPtr hWnd, int id);
    #endregion

    #region GDI
    [DllImport(UserDllName, SetLastError=true)]
    public static extern IntPtr GetDC(IntPtr hWnd);

    [DllImport(UserDllName, SetLastError=true)]
    public static extern int ReleaseDC(IntPtr hWnd, IntPtr hdc);

    [DllImport(UserDllName, SetLastError=true)]
    public static extern int GetDeviceCaps(IntPtr hdc, DeviceCapsIndices index);

    [DllImport(UserDllName, SetLastError=true)]
    public static extern int AddFontResource(string lpszFilename);

    [DllImport(UserDllName, SetLastError=true)]
    public static extern int ExtEscape(IntPtr hdc, int nEscape, int cbInput,
       byte[] lpszInData, int cbOutput, byte[] lpszOutData);

    [DllImport(UserDllName, EntryPoint="BitBlt", SetLastError=true)]
    private static extern int BitBltIntern(IntPtr hdcDest, int nXDest, int nYDest,
       int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, uint dwRop);

    [DllImport(UserDllName, EntryPoint="CreatePen", SetLastError=true)]
    private static extern int CreatePenIntern(int fnPenStyle, int nWidth, int crColor);

    [DllImport(UserDllName, EntryPoint="CreateSolidBrush", SetLastError=true)]
    private static extern int CreateSolidBrushIntern(int crColor);

    [DllImport(UserDllName, EntryPoint="DeleteObject", SetLastError=true)]
    private static extern int DeleteObjectIntern(IntPtr hObject);

    /// <summary>
    /// The Unicode CharSet matches the W entry point, so strings are marshaled as UTF-16.
    /// </summary>
    [DllImport(UserDllName, EntryPoint="DrawTextW", SetLastError=true, CharSet=CharSet.Unicode)]
    private static extern int DrawTextIntern(IntPtr hDC, string lpString, int nCount,
       ref GdiRectangle lpRect, uint uFormat);

    [DllImport(UserDllName, EntryPoint="FillRect", SetLastError=true)]
    private static extern int FillRectIntern(IntPtr hDC, ref GdiRectangle lpRect, int hBrush);

    [DllImport(UserDllName, EntryPoint="LineTo", SetLastError=true)]
    private static extern int LineToIntern(IntPtr hDC, int nXEnd, int nYEnd);

    [DllImport(UserDllName, EntryPoint="MoveToEx", SetLastError=true)]
    private static extern int MoveToExIntern(IntPtr hDC, int nXEnd, int nYEnd, IntPtr lpPoint);

    [DllImport(UserDllName, EntryPoint="MoveToEx", SetLastError=true)]
    private static extern int MoveToExIntern(IntPtr hDC, int nXEnd, int nYEnd, ref GdiPoint lpPoint);

    [DllImport(UserDllName, EntryPoint="Polygon", SetLastError=true)]
    private static extern int PolygonIntern(IntPtr hDC, GdiPoint[] lpPoints, int nCount);

    [DllImport(UserDllName, EntryPoint="Polyline", SetLastError=true)]
    private static extern int PolylineIntern(IntPtr hDC, GdiPoint[] lpPoints, int nCount);

    [DllImport(UserDllName, EntryPoint="Rectangle", SetLastError=true)]
    private static extern int RectangleIntern(IntPtr hDC, int nLeftRect, int nTopRect,
       int nRightRect, int nBottomRect);

    [DllImport(UserDllName, EntryPoint="SelectObject", SetLastError=true)]
    private static extern IntPtr SelectObjectIntern(IntPtr hDC, IntPtr hObject);

    [DllImport(UserDllName, EntryPoint="StretchBlt", SetLastError=true)]
    private static extern int StretchBltIntern(IntPtr hdcDest, int nXDest, int nYDest,
       int nWidthDest, int nHeightDest, IntPtr hdcSrc, int nXSrc, int nYSrc,
       int nWidthSrc, int nHeightSrc, uint dwRop);

    [DllImport(UserDllName, EntryPoint="CreateCompatibleDC", SetLastError=true)]
    private static extern IntPtr CreateCompatibleDCIntern(IntPtr hdc);

    [DllImport(UserDllName, EntryPoint="CreateCompatibleBitmap", SetLastError=true)]
    private static extern IntPtr CreateCompatibleBitmapIntern(IntPtr hdc, int nWidth, int nHeight);

    [DllImport(UserDllName, EntryPoint="DeleteDC", SetLastError=true)]
    private static extern int DeleteDCIntern(IntPtr hdc);

    [DllImport(UserDllName, EntryPoint="SetBkMode", SetLastError=true)]
    private static extern int SetBkModeIntern(IntPtr hdc, int crColor);

    [DllImport(UserDllName, EntryPoint="GetBkMode", SetLastError=true)]
    private static extern int GetBkModeIntern(IntPtr hdc);

    [DllImport(UserDllName, EntryPoint="SetTextColor", SetLastError=true)]
    private static extern int SetTextColorIntern(IntPtr hdc, int crColor);

    [DllImport(UserDllName, EntryPoint="GetTextColor", SetLastError=true)]
    private static extern int GetTextColorIntern(IntPtr hdc);

    [DllImport(UserDllName, EntryPoint="FillRgn", SetLastError=true)]
    private static extern int FillRgnIntern(IntPtr hdc, int hrgn, int hbr);

    [DllImport(UserDllName, EntryPoint="GetTextExtentExPointW", SetLastError=true, CharSet=CharSet.Auto)]
    private static extern int GetTextExtentExPointIntern(IntPtr hdc, string String, int cbString,
       int nMaxExtent, ref int lpnFit, IntPtr lpnDX, ref GdiSize size);

    /// <summary>
    /// Takes the raw 92-byte LOGFONT buffer, whose face name is UTF-16 to match the W entry point.
    /// </summary>
    [DllImport(UserDllName, EntryPoint="CreateFontIndirectW", SetLastError=true, CharSet=CharSet.Unicode)]
    private static extern IntPtr CreateFontIntern(byte[] logfont);

    [DllImport(UserDllName, EntryPoint="Ellipse", SetLastError=true)]
    private static extern int EllipseIntern(IntPtr hdc, int x1, int y1, int x2, int y2);

    [DllImport(UserDllName, EntryPoint="GetPixel", SetLastError=true)]
    private static extern int GetPixelIntern(IntPtr hdc, int nXPos, int nYPos);

    [DllImport(UserDllName, EntryPoint="SetPixel", SetLastError=true)]
    private static extern int SetPixelIntern(IntPtr hdc, int nXPos, int nYPos, int crColor);

    [DllImport(UserDllName, EntryPoint="LoadImage", SetLastError=true)]
    private static extern int LoadImageIntern(int hinst, string lpszName, uint uType,
       int cxDesired, int cyDesired, uint fuLoad);
    #endregion

    #region Process
    [DllImport(KernelDllName, EntryPoint="CreateProcess", SetLastError=true)]
    internal static extern int CreateProcessIntern(string pszImageName, string pszCmdLine,
       IntPtr psaProcess, IntPtr psaThread, int fInheritHandles,
       int fdwCreate, IntPtr pvEnvironment, IntPtr pszCurDir,
       IntPtr psiStartInfo, PROCESS_INFORMATION pi);

    [DllImport(KernelDllName, SetLastError=true)]
    [return: MarshalAs(UnmanagedType.Bool)]
    public static extern bool GetExitCodeProcess(IntPtr hProcess, 
       ref uint lpExitCode);

    [DllImport(KernelDllName, SetLastError=true)]
    [return: MarshalAs(UnmanagedType.Bool)]
    public static extern bool TerminateProcess(IntPtr hProcess, 
       ref uint uExitCode);
    #endregion

    #region WinApi
    [DllImport(KernelDllName, SetLastError=true)]
    [return: MarshalAs(UnmanagedType.Bool)]
    private static extern bool SetSystemTime(ref SystemTime lpSystemTime);

    [DllImport(KernelDllName, SetLastError=true)]
    [return: MarshalAs(UnmanagedType.Bool)]
    private static extern bool SetLocalTime(ref SystemTime lpLocalTime);

    [DllImport(KernelDllName, SetLastError=true)]
    public static extern uint GetTickCount();

    [DllImport(KernelDllName, SetLastError=true)]
    public static extern int SystemParametersInfo(int uiAction, 
       int uiParam, byte[] pvParam, int fWinIni);

    /// <summary>
    /// fUpdate is taken as int; the public wrapper turns bool into 0 or 1.
    /// </summary>
    [DllImport(KernelDllName, EntryPoint="GetSystemPowerStatusEx", SetLastError=true)]
    [return: MarshalAs(UnmanagedType.Bool)]
    private static extern bool GetSystemPowerStatusExExtern(out SystemPowerStatus pStatus, int fUpdate);

    [DllImport(KernelDllName, EntryPoint="CreateMutex", SetLastError=true)]
    private static extern IntPtr CreateMutexIntern(IntPtr lpMutexAttributes, int initialOwner, string mutexName);

    /// <summary>
    /// structure containing information about system memory
    /// </summary>
    struct MemoryStatus
    {
      public UInt32 dwLength;
      /// <summary>
      /// percent of memory in use
      /// </summary>
      public UInt32 dwMemoryLoad;
      /// <summary>
      /// bytes of physical memory
      /// </summary>
      public UInt32 dwTotalPhys;
      /// <summary>
      /// free physical memory bytes 
      /// </summary>
      public UInt32 dwAvailPhys;
      /// <summary>
      /// bytes of paging file
      /// </summary>
      public UInt32 dwTotalPageFile;
      /// <summary>
      /// free bytes of paging file
      /// </summary>
      public UInt32 dwAvailPageFile;
      /// <summary>
      /// user bytes of address space
      /// </summary>
      public UInt32 dwTotalVirtual;
      /// <summary>
      /// free user bytes
      /// </summary>
      public UInt32 dwAvailVirtual;
    }

    /// <summary>
    /// Retrieves information about the system's current usage of both physical
    /// and virtual memory.
    /// </summary>
    /// <param name="memoryStatus">A reference to a valid MemoryStatus object.</param>
    [DllImport(KernelDllName, EntryPoint="GlobalMemoryStatus", SetLastError=true)]
    private static extern void GlobalMemoryStatusExtern(ref MemoryStatus memoryStatus);

    public static void Beep()
    {
      MessageBeep(BeepType.Default);
    }

    /// <summary>
    /// Funktion zum Aufruf von MessageBeep
    /// </summary>
    /// <param name="type">Typ des zu spielenden Musters</param>
    [DllImport(UserDllName, EntryPoint="MessageBeep",  SetLastError=true, CharSet=CharSet.Unicode)]
    private static extern void MessageBeepIntern(BeepType type);

    /// <summary>
    /// Funktion zum Aufruf von MessageBeep
    /// </summary>
    /// <param name="type">Typ des zu spielenden Musters</param>
    public static void MessageBeep(BeepType type)
    {
      MessageBeepIntern(type);
    }

    /// <summary>
    /// Converts update to the 0/1 the native call expects. powerStatus is only meaningful when the
    /// call returns true.
    /// </summary>
    public static bool GetSystemPowerStatusEx(out SystemPowerStatus powerStatus, bool update)
    {
      return GetSystemPowerStatusExExtern(out powerStatus, update ? 1 : 0);
    }

    public static IntPtr CreateMutex(IntPtr lpMutexAttributes, bool initialOwner, string mutexName)
    {
      // return handle value
      return CreateMutexIntern(lpMutexAttributes, (initialOwner ? 1 : 0), mutexName);
    }

    /// <summary>
    /// Prüft, ob eine andere Instanz des Programms läuft
    /// </summary>
    /// <param name="handleMutex">Mutex des Programms</param>
    /// <param name="programName">Sicherer Programmname</param>
    /// <returns>true, wenn das Program schon einmal läuft, sonst false</returns>
    public static bool IsInstanceRunning(out IntPtr handleMutex, string programName)
    {
      // The name is prefixed with "APPLOCK_", so only callers that use the same programName
      // compete for this mutex. The caller asks for initial ownership. The caller should keep
      // handleMutex open for the program's lifetime, because the lock lasts only while some handle
      // to the mutex stays open.
      handleMutex = CreateMutex(IntPtr.Zero, true, "APPLOCK_" + programName);
      // A later instance still gets a valid handle to the existing mutex; only the last error
      // tells the two apart. GetLastWin32Error is valid here because the import sets SetLastError
      // and nothing runs in between. A zero handle (creation failed) counts as not running.
      return (( handleMutex != IntPtr.Zero) && Marshal.GetLastWin32Error() == ERROR_ALREADY_EXISTS);
    }

    public static IntPtr CreateEvent(bool bManualReset, bool bInitialState, string name)
    {
      // dwReserved1 is always passed as 0; the bools become 0 or 1.
      return CreateEventIntern(0, (bManualReset ? 1 : 0), (bInitialState ? 1 : 0), name);
    }

    public static int WaitForMultipleObjects(IntPtr[] handles, bool fWaitAll, int dwMilliseconds)
    {
      try
      {
        // The handle count is taken from the array. A null array raises inside the try and comes
        // out as a WinAPIException with the original as the inner exception.
        return WaitForMultipleObjects(handles.Length, handles, (fWaitAll ? 1 : 0), dwMilliseconds);
      }
      catch (Exception e)
      {
        throw new WinAPIException("Unerwartete Ausnahme", "WinApi.WaitForMultipleObjects", e);
      }
    }

    public static int MsgWaitForMultipleObjects(IntPtr[] handles, int dwMilliseconds, int dwWakeMask)
    {
      try
      {
        // dwFlags is fixed at 0. The count comes from the array, and a null array ends up wrapped
        // like in WaitForMultipleObjects.
        return MsgWaitForMultipleObjectsEx(handles.Length, handles, dwMilliseconds, dwWakeMask, 0);
      }
      catch (Exception e)
      {
        throw new WinAPIException("Unerwartete Ausnahme", "WinApi.MsgWaitForMultipleObjects", e);
      }
    }

    public static bool SetEvent(IntPtr hEvent)
    {
      return SetEventExternal(hEvent);
    }

    public static bool ResetEvent(IntPtr hEvent)
    {
      return ResetEventExternal(hEvent);
    }

    public static bool BitBlt(IntPtr hdcDest, int nXDest, int nYDest,
       int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc,
       RasterOperations operation)
    {
      // The native call returns nonzero on success; that becomes true.
      return BitBltIntern(hdcDest, nXDest, nYDest, nWidth,
        nHeight, hdcSrc, nXSrc, nYSrc, (uint)operation) != 0;
    }

    public static int CreatePen(PenStyles penStyle, int nWidth, Drawing.Color color)
    {
      return CreatePenIntern((int)penStyle, nWidth, color.ToArgb());
    }

    public static int CreateSolidBrush(Drawing.Color color)
    {
      return CreateSolidBrushIntern(color.ToArgb());
    }

    public static bool DeleteObject(IntPtr hObject)
    {
      return DeleteObjectIntern(hObject) != 0;
    }

    public static int DrawText(IntPtr hDC, string lpString,
       int nCount, Drawing.Rectangle rect, DrawTextFormatFlags flags)
    {
      GdiRectangle gdiRect = new GdiRectangle(rect);
      return DrawTextIntern(hDC, lpString, nCount, ref gdiRect, (uint)flags);
    }

    public static bool FillRect(IntPtr hDC, Drawing.Rectangle rect, int hBrush)
    {
      GdiRectangle gdiRect = new GdiRectangle(rect);
      return FillRectIntern(hDC, ref gdiRect, hBrush) != 0;
    }

    public static bool LineTo(IntPtr hDC, int nXEnd, int nYEnd)
    {
      return LineToIntern(hDC, nXEnd, nYEnd) != 0;
    }

    public static bool DrawLine(IntPtr hDC, Drawing.Point ptStart, Drawing.Point ptEnde)
    {
      bool bResult = WinApi.MoveToEx(hDC, ptStart.X, ptStart.Y);
      bResult = WinApi.LineTo(hDC, ptEnde.X, ptEnde.Y);

      return bResult;
    }

    public static bool MoveToEx(IntPtr hDC, int nXEnd, int nYEnd)
    {
      // IntPtr.Zero asks for no previous position back. Use the out overload to get it.
      return MoveToExIntern(hDC, nXEnd, nYEnd, IntPtr.Zero) != 0;
    }

    public static bool MoveToEx(IntPtr hDC, int nXEnd, int nYEnd,
       out Drawing.Point point)
    {
      GdiPoint _point = new GdiPoint();

      // On failure the out point is set to (0,0), so it is always assigned; check the return
      // value.
      if (MoveToExIntern(hDC, nXEnd, nYEnd, ref _point) != 0)
      {
        point = new Drawing.Point(_point.X, _point.Y);
        return true;
      }
      else
      {
        point = new Drawing.Point(0, 0);
        return false;
      }
    }

    public static bool Polygon(IntPtr hDC, Drawing.Point[] points)
    {
      GdiPoint[] gdiPoints = Array.ConvertAll(points, point => new GdiPoint(point));

      return PolygonIntern(hDC, gdiPoints, gdiPoints.Length) != 0;
    }

    public static bool Polyline(IntPtr hDC, Drawing.Point[] points)
    {
      GdiPoint[] gdiPoints = Array.ConvertAll(points, point => new GdiPoint(point));

      return PolylineIntern(hDC, gdiPoints, gdiPoints.Length) != 0;
    }

    public static bool Rectangle(IntPtr hDC, int nLeftRect, int nTopRect,
       int nRightRect, int nBottomRect)
    {
      return RectangleIntern(hDC, nLeftRect, nTopRect, nRightRect, nBottomRect) != 0;
    }

    public static IntPtr SelectObject(IntPtr hDC, IntPtr hObject)
    {
      return SelectObjectIntern(hDC, hObject);
    }

    public static bool StretchBlt(IntPtr hdcDest, int nXDest, int nYDest,
       int nWidthDest, int nHeightDest, IntPtr hdcSrc, int nXSrc, int nYSrc,
       int nWidthSrc, int nHeightSrc, RasterOperations operation)
    {
      return StretchBltIntern(hdcDest, nXDest, nYDest, nWidthDest,
        nHeightDest, hdcSrc, nXSrc, nYSrc, nWidthSrc, nHeightSrc,
        (uint)operation) != 0;
    }

    public static IntPtr CreateCompatibleDC(IntPtr hDC)
    {
      return CreateCompatibleDCIntern(hDC);
    }


    public static IntPtr CreateCompatibleBitmap(IntPtr hdc, int nWidth, int nHeight)
    {
      return CreateCompatibleBitmapIntern(hdc, nWidth, nHeight);
    }

    public static int DeleteDC(IntPtr hdc)
    {
      return DeleteDCIntern(hdc);
    }

    public static int SetBkMode(IntPtr hdc, int cr)
    {
      return SetBkModeIntern(hdc, cr);
    }

    public static int GetBkMode(IntPtr hdc)
    {
      return GetBkModeIntern(hdc);
    }

    public static int SetTextColor(IntPtr hDC, int crColor)
    {
      return SetTextColorIntern(hDC, crColor);
    }

    public static int GetTextColor(IntPtr hDC)
    {
      return GetTextColorIntern(hDC);
    }

    public static int FillRgn(IntPtr hDC, int hrgn, int hbr)
    {
      return FillRgnIntern(hDC, hrgn, hbr);
    }

    public static int GetTextExtentPoint(IntPtr hdc, string String, int cbString,
       int nMaxExtent, ref int nFit, ref System.Drawing.Size size)
    {
      // size goes in as the initial value and the native result is copied back, because
      // System.Drawing.Size cannot be passed to the native call directly.
      GdiSize outSize = new GdiSize(size);
      int ret = GetTextExtentExPointIntern(hdc, String, cbString, nMaxExtent, ref nFit, IntPtr.Zero, ref outSize);

      size.Width = outSize.width;
      size.Height = outSize.height;
      return ret;
    }

    public static IntPtr CreateFont(int nHeight, int nWidth, int nEscapement,
       int nOrientation, int nWeight, byte bItalic, byte bUnderline,
       byte cStrikeOut, byte nCharSet, byte nOutPrecision, byte nClipPrecision,
       byte nQuality, byte nPitchAndFamily, string Facename)
    {
      // All fields start at 0 in the LOGFONT constructor. Each assignment writes into the shared
      // byte buffer that CreateFontIntern receives.
      LOGFONT logfont = new LOGFONT();
      logfont.lfHeight = nHeight;
      logfont.lfWidth = nWidth;
      logfont.lfEscapement = nEscapement;
      logfont.lfOrientation = nOrientation;
      logfont.lfWeight = nWeight;
      logfont.lfItalic = bItalic;
      logfont.lfUnderline = bUnderline;
      logfont.lfStrikeOut = cStrikeOut;
      logfont.lfCharSet = nCharSet;
      logfont.lfOutPrecision = nOutPrecision;
      logfont.lfClipPrecision = nClipPrecision;
      logfont.lfQuality = nQuality;
      logfont.lfPitchAndFamily = nPitchAndFamily;
      // Names longer than 32 chars are cut; a null or empty name leaves an empty face name.
      logfont.lfFaceName = Facename;
     
      return CreateFontIntern(logfont.Data);
    }
    
    public static int LoadImage(int hinst, string lpszName)
    {
      return LoadImageIntern(hinst, lpszName, IMAGE_BITMAP, 0, 0, 0);
    }

    public static int Ellipse(IntPtr hdc, Drawing.Point pt1, Drawing.Point pt2)
    {
      return EllipseIntern(hdc, pt1.X, pt1.Y, pt2.X, pt2.Y);
    }

    public static Drawing.Color GetPixel(IntPtr hdc, Drawing.Point pt)
    {
      return Drawing.ColorTranslator.FromWin32(GetPixelIntern(hdc, pt.X, pt.Y));
    }

    public static Drawing.Color SetPixel(IntPtr hdc, Drawing.Point pt, Drawing.Color crColor)
    {
      return Drawing.ColorTranslator.FromWin32(SetPixelIntern(hdc, pt.X, pt.Y, Drawing.ColorTranslator.ToWin32(crColor)));
    }

    public static bool FreeLibrary(IntPtr handle)
    {
      return FreeLibraryIntern(handle) != 0;
    }
        
    /// <summary>
    /// returns the handle of the opened event (explicit call). Additional handles
    /// can then be used with the CreateFilefile functions. When the program terminates, 
    /// all open handles should be closed with CloseHandle.
    /// The caller must have one of the following rights: Open, Modify, and Wait
    /// If the function fails, the return value is NULL.
    /// </summary>
    /// <param name="dwDesiredAccess">Specifies the desired access to the event.</param>
    /// <param name="bInheritHandle">Indicates whether the returned handle can be 
    /// inherited by child processes.</param>
    /// <param name="lpName">Pointer to a null-terminated string specifying the name of the open event to be opened.</param>
    /// <returns>Open Event Handle (0 if not successful)</returns>
    [System.Runtime.InteropServices.DllImport(KernelDllName, SetLastError=true, CharSet=CharSet.Unicode)]
    public static extern IntPtr OpenEvent( int dwDesiredAccess, bool bInheritHandle, string lpName);

    [System.Runtime.InteropServices.DllImport(UserDllName, SetLastError = true)]
    public static extern IntPtr CreateBitmap(int nWidth,
             int nHeight,
             uint cPlanes,
             uint cBitsPerPel,
             byte[] lpvBits);

    // DLL loading
    [System.Runtime.InteropServices.DllImport(KernelDllName, SetLastError = true)]
    public static extern IntPtr LoadLibrary(string lpLibFileName);

    [System.Runtime.InteropServices.DllImport(KernelDllName, EntryPoint="FreeLibrary", SetLastError = true)]
    private static extern int FreeLibraryIntern(IntPtr handle);

    [System.Runtime.InteropServices.DllImport(KernelDllName, SetLastError = true)]
    public static extern IntPtr GetProcAddress(IntPtr handle, string lpProcName);
    #endregion

    #region FileSystem
    #region Directory
    /// <summary>
    /// erzeugt ein neues Verzeichnis. Rückgabewert ist Null wenn Fehler auftritt.
    /// Sonst wird das Handle des Verzeichnisses zurückgegeben.
    /// </summary>
    [System.Runtime.InteropServices.DllImport(KernelDllName, SetLastError = true)]
    public static extern int CreateDirectory(string lpPathName,
                                             IntPtr lpSecurityAttributes);

    /// <summary>
    /// löscht ein Verzeichnis, welches leer sein muss
    /// </summary>
    [System.Runtime.InteropServices.DllImport(KernelDllName, SetLastError = true)]
    public static extern int RemoveDirectory(string lpPathName);

    // aktuelles Unterverzeichnis ermitteln
    [System.Runtime.InteropServices.DllImport(KernelDllName, SetLastError = true)]
    public static extern int GetCurrentDirectoryW(int nBufferLength,
                                                  char[] lpBuffer);

    // aktuelles Unterverzeichnis ändern
    [System.Runtime.InteropServices.DllImport(KernelDllName, SetLastError = true)]
    public static extern int SetCurrentDirectoryW(string lpPathName);
    
    /// <summary>
    /// sucht nach einer Datei / Unterverzeichnis in einem Verzeichnis
    /// </summary>
    [System.Runtime.InteropServices.DllImport(KernelDllName, SetLastError = true)]
    public static extern
    IntPtr FindFirstFileEx(
                               string lpFileName,					        // file name
                               FileInfoLevel fInfoLevelId,			  // information level
                               Byte[] lpFindFileData,			        // file Information
                               FileSearchOps fSearchOp,				    // search operation
                               Byte[] lpSearchFilter,				      // not implemented
                               int dwAdditionalFlags					      // additionsal search flags
                               );

    /// <summary>
    /// sucht ein weiteres Unterverzeichnis
    /// </summary>
    [System.Runtime.InteropServices.DllImport(KernelDllName, SetLastError = true)]
    public static extern
    Int32 FindNextFile(
                               IntPtr hFindFile,					        // handle
                               Byte[] lpFindFileData					        // file Information
                               );

    /// <summary>
    /// Suche beenden
    /// </summary>
    [System.Runtime.InteropServices.DllImport(KernelDllName, SetLastError = true)]
    public static extern
    Int32 FindClose(
                               IntPtr hFindFile						        // handle
                               );
    #endregion

    #region File
    [DllImport(KernelDllName, SetLastError=true)]
    public static extern int CreateFile(string lpFileName, DesiredAccess dwDesiredAccess, ShareModes dwShareMode,
                                        IntPtr lpSecurityAttributes, CreationDisposition dwCreationDisposition,
                                        uint dwFlagsAndAttributes, int hTemplateFile);

    [DllImport(KernelDllName, SetLastError=true)]
    public static extern int CloseHandle(IntPtr hFile);

    [DllImport(KernelDllName, SetLastError = true)]
    public static extern uint SetFilePointer(IntPtr hFile, uint lDistanceToMove, ref uint lpDistanceToMoveHigh, MoveMethodes dwMoveMethod);

    [DllImport(KernelDllName, SetLastError = true)]
    public static extern Int32 SetEndOfFile(IntPtr hFile);

    [DllImport(KernelDllName, SetLastError = true)]
    public static extern Int32 ReadFile(IntPtr hFile, Byte[] lpBuffer, Int32 nNumberOfBytesToRead, ref Int32 lpNumberOfBytesRead, IntPtr lpOverlapped);

    [DllImport(KernelDllName, SetLastError = true)]
    public static extern int DeleteFile(string lpFileName);

    [DllImport(KernelDllName, SetLastError = true)]
    public static extern int MoveFile(string lpExistingFileName, string lpNewFileName);

    [DllImport(KernelDllName, SetLastError = true)]
    public static extern uint GetFileAttributes(string lpFileName);

    [DllImport(KernelDllName, SetLastError = true)]
    public static extern int SetFileAttributes(string lpFileName, UInt32 dwFileAttributes);

    [DllImport(KernelDllName, SetLastError = true)]
    public static extern int GetFileAttributesEx(string lpFileName, Int32 fInfoLevelId, Byte[] lpFileInformation);

    [DllImport(KernelDllName, SetLastError = true)]
    public static extern int GetFileTime(IntPtr hFile, Byte[] lpCreationTime, Byte[] lpLastAccessTime, Byte[] lpLastWriteTime);

    [DllImport(KernelDllName, SetLastError = true)]
    public static extern int SetFileTime(IntPtr hFile, Byte[] lpCreationTime, Byte[] lpLastAccessTime, Byte[] lpLastWriteTime);

    [DllImport(KernelDllName, SetLastError = true)]
    public static extern UInt32 GetFileSize(IntPtr hFile, ref UInt32 lpFileSizeHigh);

    [DllImport(KernelDllName, SetLastError = true)]
    public static extern int FlushFileBuffers(IntPtr hFile);

    [DllImport(KernelDllName, SetLastError = true)]
    public static extern int LockFile(IntPtr hFile, UInt32 dwFileOffsetLow, UInt32 dwFileOffsetHigh, UInt32 nNumberOfBytesToLockLow, UInt32 nNumberOfBytesToLockHigh);

    [DllImport(KernelDllName, SetLastError = true)]
    public static extern int UnlockFile(IntPtr hFile, UInt32 dwFileOffsetLow, UInt32 dwFileOffsetHigh, UInt32 nNumberOfBytesToUnlockLow, UInt32 nNumberOfBytesToUnlockHigh);


    [DllImport(KernelDllName, SetLastError = true)]
    public static extern bool GetDiskFreeSpaceEx(string directory,
                                                  out UInt64 lpFreeBytesAvailableToCaller,
                                                  out UInt64 lpTotalNumberOfBytes,
                                                  out UInt64 lpTotalNumberOfFreeBytes);

    [DllImport(KernelDllName, SetLastError = true)]
    public static extern bool GetDiskFreeSpace(string directory,
                                               out UInt64 lpSectorsPerCluster,
                                               out UInt64 lpBytesPerSector,
                                               out UInt64 lpNumberOfFreeClusters,
                                               out UInt64 lpTotalNumberOfClusters);
    #endregion
    #endregion
    #endregion

    #region Transformation
    /// <summary>
    /// The return value is false and text is null when the native call copies no characters.
    /// </summary>
    public static bool GetWindowText(IntPtr hWnd, out string text)
    {
      // Bool für Encoding DEFAULT oder UNICODE
      bool isUnicode = System.Runtime.InteropServices.Marshal.SizeOf(typeof(Char)) == 2;

      // Array für Handling von Chars in Bytes abhängig von der CharLen (auf Win CE ist UNICODE immer 2)
      byte[] textBytes = new byte[WinApi.SPI_GETWAKEUPIDLETIMEOUT * (isUnicode ? 2 : 1)];

      // Zu übergebendes byte-Array kommt jetzt mit Content zurück
      if (WinApi.GetWindowTextIntern(hWnd, textBytes, WinApi.SPI_GETWAKEUPIDLETIMEOUT) != 0)
      {
        // String zusammenbauen, abhängig von Bitness (8/16) von Char
        string result = (isUnicode ? 
          System.Text.Encoding.Unicode.GetString(textBytes, 0, WinApi.SPI_GETWAKEUPIDLETIMEOUT) : 
          System.Text.Encoding.Default.GetString(textBytes, 0, WinApi.SPI_GETWAKEUPIDLETIMEOUT));

        // Prüfung, ob schon das Stringendesymbol enthalten ist, für Klarheit des Strings
        int endOfString = 0;
        // Stops at the first NUL so trailing buffer content does not appear in the result.
        for (; endOfString < WinApi.SPI_GETWAKEUPIDLETIMEOUT && result[endOfString] != 0; endOfString++);

        // Übergeben des bereinigten Strings an Parameter
        text = result.Substring(0, endOfString);
        return true;
      }
      else
      {
        text = null;
        return false;
      }
    }

    public static IntPtr CreateProcess(string fileName, string commandLine)
    {
      PROCESS_INFORMATION process_info = new PROCESS_INFORMATION();

      // Everything beyond the file name and command line is left at its default: no inherited
      // handles, no creation flags, no environment, no working directory, no startup info.
      int res = WinApi.CreateProcessIntern(fileName, commandLine, IntPtr.Zero, IntPtr.Zero, 0,
         0, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, process_info);

      // Only the process handle is handed back. A failed start gives IntPtr.Zero.
      if (res == 0)
        return IntPtr.Zero;
      else
        return process_info.hProcess;
    }

    public static bool SetSystemTime(DateTime dateTime)
    {
      // The DateTime fields are copied as they stand; Kind is not looked at. For SetSystemTime the
      // value must already be UTC.
      SystemTime time = new SystemTime(dateTime);
      return SetSystemTime(ref time);
    }

    public static bool SetLocalTime(DateTime dateTime)
    {
      // The fields are copied unchanged and are taken as local time.
      SystemTime time = new SystemTime(dateTime);
      return SetLocalTime(ref time);
    }

    /// <summary>
    /// Calls into the DLL function GlobalMemoryStatus. Makes it easier
    /// to interface with the rest of the managed code.
    /// </summary>
    /// <param name="totalPhysical"></param>
    /// <param name="availablePhysical"></param>
    /// <param name="totalPageFile"></param>
    /// <param name="availablePageFile"></param>
    /// <param name="totalVirtual"></param>
    /// <param name="availableVirtual"></param>
    public static void GlobalMemoryStatus(out UInt32 totalPhysical,
       out UInt32 availablePhysical, out UInt32 totalPageFile,
       out UInt32 availablePageFile, out UInt32 totalVirtual,
       out UInt32 availableVirtual)
    {
      // dwLength must be the marshaled size before the call: 8 UInt32 fields = 32 bytes.
      MemoryStatus status = new MemoryStatus();
      // Need to set the size of the object before
      // calling down into the DLL
      status.dwLength 
         = System.Convert.ToUInt32(
         System.Runtime.InteropServices.Marshal.SizeOf(status));
      // now call into the DLL
      GlobalMemoryStatusExtern(ref status);
      // fill in the out parameters
      totalPhysical = status.dwTotalPhys;
      availablePhysical = status.dwAvailPhys;
      totalPageFile = status.dwTotalPageFile;
      availablePageFile = status.dwAvailPageFile;
      totalVirtual = status.dwTotalVirtual;
      availableVirtual = status.dwAvailVirtual;
    }
    #endregion

    #region Konvertierung
    /// <summary>
    /// Konvertiert den .NET-Enum Fileaccess in ein für APIs verarbeitbares Format
    /// </summary>
    /// <param name="access">.NET-Enum FileAccess</param>
    /// <returns>API-Kompatible Bitmaske</returns>
    public static DesiredAccess FromFileAccess(FileAccess access)
    {
      switch (access)
      {
        // Only the three defined FileAccess values are accepted; anything else throws
        // ArgumentException.
        case FileAccess.Read: return DesiredAccess.GENERIC_READ;
        case FileAccess.Write: return DesiredAccess.GENERIC_WRITE;
        case FileAccess.ReadWrite: return DesiredAccess.GENERIC_READ | DesiredAccess.GENERIC_WRITE;
        default: throw new ArgumentException("Ungültiger FileAccess-Wert");
      }
    }

    /// <summary>
    /// Konvertiert den .NET-Enum FileShare in ein für APIs verarbeitbares Format
    /// </summary>
    /// <param name="share">.NET-Enum FileShare</param>
    /// <returns>API-Kompatible Bitmaske</returns>
    public static ShareModes FromFileShare(FileShare share)
    {
      // Only exact matches are accepted. Combinations with Delete or Inheritable fall through to
      // the exception.
      switch (share)
      {
        case FileShare.None: return ShareModes.NONE;
        case FileShare.Read : return ShareModes.FILE_SHARE_READ;
        case FileShare.Write : return ShareModes.FILE_SHARE_WRITE;
        case FileShare.ReadWrite : return ShareModes.FILE_SHARE_READ | ShareModes.FILE_SHARE_WRITE;
        default : throw new ArgumentException("Ungültiger FileShare-Wert");
      }
    }

    /// <summary>
    /// Konvertiert den .NET-Enum FileMode in ein für APIs verarbeitbares Format
    /// </summary>
    /// <param name="mode">.NET-Enum FileMode</param>
    /// <returns>API-Kompatible Bitmaske</returns>
    public static CreationDisposition FromFileMode(FileMode mode)
    {
      switch (mode)
      {
        case FileMode.Create : return CreationDisposition.CREATE_ALWAYS;
        case FileMode.CreateNew : return CreationDisposition.CREATE_NEW;
        case FileMode.Open : return CreationDisposition.OPEN_EXISTING;
        // OpenOrCreate and Append both map to OPEN_ALWAYS. Positioning at the end for Append is
        // not done here.
        case FileMode.OpenOrCreate :
        case FileMode.Append : return CreationDisposition.OPEN_ALWAYS;
        case FileMode.Truncate : return CreationDisposition.TRUNCATE_EXISTING;
        default : throw new ArgumentException("Ungültiger FileMode-Wert");
      }
    }

    /// <summary>
    /// Konvertiert den .NET-Enum SeekOrigin in ein für APIs verarbeitbares Format
    /// </summary>
    /// <param name="seekOrigin">.NET-Enum SeekOrigin</param>
    /// <returns>API-Kompatible Bitmaske</returns>
    public static MoveMethodes FromSeekOrigin(SeekOrigin seekOrigin)
    {
      switch (seekOrigin)
      {
        case SeekOrigin.Begin : return MoveMethodes.FILE_BEGIN;
        case SeekOrigin.Current : return MoveMethodes.FILE_CURRENT;
        case SeekOrigin.End : return MoveMethodes.FILE_END;
        default : throw new ArgumentException("Ungültiger SeekOrigin-Wert");
      }
    }

    /// <summary>
    /// Konvertiert den .NET-Enum FileAttributes in ein für APIs verarbeitbares Format
    /// </summary>
    /// <param name="attributes">.NET-FileAttributes-Enum</param>
    /// <returns>API-Kompatible Bitmaske</returns>
    public static WinApi.FileAttributes FromFileAttributes(System.IO.FileAttributes attributes)
    {
      // Each .NET flag is mapped on its own. Flags without a counterpart here are dropped.
      WinApi.FileAttributes newAttributes = 0;

      if ((attributes & System.IO.FileAttributes.ReadOnly) != 0)
      {
        newAttributes |= WinApi.FileAttributes.FILE_ATTRIBUTE_READONLY;
      }
      if ((attributes & System.IO.FileAttributes.Hidden) != 0)
      {
        newAttributes |= WinApi.FileAttributes.FILE_ATTRIBUTE_HIDDEN;
      }
      if ((attributes & System.IO.FileAttributes.System) != 0)
      {
        newAttributes |= WinApi.FileAttributes.FILE_ATTRIBUTE_SYSTEM;
      }
      if ((attributes & System.IO.FileAttributes.Directory) != 0)
      {
        newAttributes |= WinApi.FileAttributes.FILE_ATTRIBUTE_DIRECTORY;
      }
      if ((attributes & System.IO.FileAttributes.Archive) != 0)
      {
        newAttributes |= WinApi.FileAttributes.FILE_ATTRIBUTE_ARCHIVE;
      }
      // Encrypted maps to INROM, which has the same value (0x40) as FILE_ATTRIBUTE_ENCRYPTED.
      // ToFileAttributes maps it back, so the round trip is symmetric.
      if ((attributes & System.IO.FileAttributes.Encrypted) != 0)
      {
        newAttributes |= WinApi.FileAttributes.FILE_ATTRIBUTE_INROM;
      }
      if ((attributes & System.IO.FileAttributes.Normal) != 0)
      {
        newAttributes |= WinApi.FileAttributes.FILE_ATTRIBUTE_NORMAL;
      }
      if ((attributes & System.IO.FileAttributes.Temporary) != 0)
      {
        newAttributes |= WinApi.FileAttributes.FILE_ATTRIBUTE_TEMPORARY;
      }
      if ((attributes & System.IO.FileAttributes.SparseFile) != 0)
      {
        newAttributes |= WinApi.FileAttributes.FILE_ATTRIBUTE_SPARSE_FILE;
      }
      if ((attributes & System.IO.FileAttributes.ReparsePoint) != 0)
      {
        newAttributes |= WinApi.FileAttributes.FILE_ATTRIBUTE_REPARSE_POINT;
      }
      if ((attributes & System.IO.FileAttributes.Compressed) != 0)
      {
        newAttributes |= WinApi.FileAttributes.FILE_ATTRIBUTE_COMPRESSED;
      }
      if ((attributes & System.IO.FileAttributes.Offline) != 0)
      {
        newAttributes |= WinApi.FileAttributes.FILE_ATTRIBUTE_OFFLINE;
      }
      if ((attributes & System.IO.FileAttributes.NotContentIndexed) != 0)
      {
        newAttributes |= WinApi.FileAttributes.FILE_ATTRIBUTE_NOT_CONTENT_INDEXED;
      }

      return newAttributes;
    }

    /// <summary>
    /// Konvertiert den API-Enum FileAttributes in ein vom .NET-Framework verarbeitbares Format
    /// </summary>
    /// <param name="attributes">API-FileAttributes-Enum</param>
    /// <returns>.NET-Kompatible Bitmaske</returns>
    public static System.IO.FileAttributes ToFileAttributes(WinApi.FileAttributes attributes)
    {
      // The reverse of FromFileAttributes. Bits such as ROMSTATICREF and ROMMODULE share values
      // with OFFLINE and NOT_CONTENT_INDEXED, so they come out as those.
      System.IO.FileAttributes newAttributes = 0;
      
      if ((attributes & WinApi.FileAttributes.FILE_ATTRIBUTE_READONLY) != 0)
      {
        newAttributes |= System.IO.FileAttributes.ReadOnly;
      }
      if ((attributes & WinApi.FileAttributes.FILE_ATTRIBUTE_HIDDEN) != 0)
      {
        newAttributes |= System.IO.FileAttributes.Hidden;
      }
      if ((attributes & WinApi.FileAttributes.FILE_ATTRIBUTE_SYSTEM) != 0)
      {
        newAttributes |= System.IO.FileAttributes.System;
      }
      if ((attributes & WinApi.FileAttributes.FILE_ATTRIBUTE_DIRECTORY) != 0)
      {
        newAttributes |= System.IO.FileAttributes.Directory;
      }
      if ((attributes & WinApi.FileAttributes.FILE_ATTRIBUTE_ARCHIVE) != 0)
      {
        newAttributes |= System.IO.FileAttributes.Archive;
      }
      if ((attributes & WinApi.FileAttributes.FILE_ATTRIBUTE_INROM) != 0)
      {
        newAttributes |= System.IO.FileAttributes.Encrypted;
      }
      if ((attributes & WinApi.FileAttributes.FILE_ATTRIBUTE_NORMAL) != 0)
      {
        newAttributes |= System.IO.FileAttributes.Normal;
      }
      if ((attributes & WinApi.FileAttributes.FILE_ATTRIBUTE_TEMPORARY) != 0)
      {
        newAttributes |= System.IO.FileAttributes.Temporary;
      }
      if ((attributes & WinApi.FileAttributes.FILE_ATTRIBUTE_SPARSE_FILE) != 0)
      {
        newAttributes |= System.IO.FileAttributes.SparseFile;
      }
      if ((attributes & WinApi.FileAttributes.FILE_ATTRIBUTE_REPARSE_POINT) != 0)
      {
        newAttributes |= System.IO.FileAttributes.ReparsePoint;
      }
      if ((attributes & WinApi.FileAttributes.FILE_ATTRIBUTE_COMPRESSED) != 0)
      {
        newAttributes |= System.IO.FileAttributes.Compressed;
      }
      if ((attributes & WinApi.FileAttributes.FILE_ATTRIBUTE_OFFLINE) != 0)
      {
        newAttributes |= System.IO.FileAttributes.Offline;
      }
      if ((attributes & WinApi.FileAttributes.FILE_ATTRIBUTE_NOT_CONTENT_INDEXED) != 0)
      {
        newAttributes |= System.IO.FileAttributes.NotContentIndexed;
      }

      return newAttributes;
    }

    /// <summary>
    /// Konvertiert und extrahiert ein Array (Byte[]) in eine DateTime-Structur.
    /// </summary>
    /// <param name="fileTime">Quelle der Daten, Änderungen werden auch in das Array reflektiert.</param>
    /// <returns>Die daraus erstellte Instanz von DateTime.</returns>
    public static DateTime FromFileTime(byte[] fileTime)
    {
      return FromFileTime(fileTime, 0);
    }

    /// <summary>
    /// Konvertiert und extrahiert ein Array (Byte[]) in eine DateTime-Structur.
    /// </summary>
    /// <param name="fileTime">Quelle der Daten, Änderungen werden auch in das Array reflektiert.</param>
    /// <param name="offset">Zeiger auf Anfang der Daten in fileTime.</param>
    /// <returns>Die daraus erstellte Instanz von DateTime.</returns>
    public static DateTime FromFileTime(byte[] fileTime, int offset)
    {
      // Reads 8 bytes little-endian from offset as 100-ns ticks since 1601 UTC.
      // DateTime.FromFileTime returns local time. If fewer than 8 bytes remain after offset,
      // BitConverter throws.
      return DateTime.FromFileTime(BitConverter.ToInt64(fileTime, offset));
    }

    /// <summary>
    /// Konvertiert die DateTime-Structur in ein Byte[]Array.
    /// Dies dient der Kompatibilität mit den Win32-APIs.
    /// </summary>
    /// <param name="time">Die umzuwandelnde Zeit</param>
    /// <returns>Die resultierende Byte[]-Structur</returns>
    public static byte[] ToFileTime(DateTime time)
    {
      // Gives 8 bytes in the same layout that FromFileTime reads, so the two round-trip.
      return BitConverter.GetBytes(time.ToFileTime());
    }
    #endregion

    #region Structures

    [StructLayout(LayoutKind.Sequential)]
    private struct SystemTime
    {
      /// <summary>
      /// The field order and ushort width must match the native SYSTEMTIME: 8 × 2 = 16 bytes.
      /// </summary>
      ushort Year;
      ushort Month;
      ushort DayOfWeek;
      ushort Day;
      ushort Hour;
      ushort Minute;
      ushort Second;
      ushort Millisecond;

      public SystemTime(DateTime dateTime)
      {
        Year = (ushort)dateTime.Year;
        Month = (ushort)dateTime.Month;
        // DayOfWeek is set to 0. The native side does not need it when setting the time.
        DayOfWeek = 0;
        Day = (ushort)dateTime.Day;
        Hour = (ushort)dateTime.Hour;
        Minute = (ushort)dateTime.Minute;
        Second = (ushort)dateTime.Second;
        Millisecond = (ushort)dateTime.Millisecond;
      }

      public SystemTime(int year, int month, int day, int hour, int minute,
         int second, int milliSecond)
      {
        Year = (ushort)year;
        Month = (ushort)month;
        DayOfWeek = 0;
        Day = (ushort)day;
        Hour = (ushort)hour;
        Minute = (ushort)minute;
        Second = (ushort)second;
        Millisecond = (ushort)milliSecond;
      }

      public DateTime ToDateTime()
      {
        // Year, Month, Day and the time fields must form a valid date. Otherwise the DateTime
        // constructor throws ArgumentOutOfRangeException. DayOfWeek is ignored.
        return new DateTime((int)Year, (int)Month, (int)Day,
           (int)Hour, (int)Minute, (int)Second, (int)Millisecond);
      }

      public static implicit operator DateTime(SystemTime systemTime)
      {
        return systemTime.ToDateTime();
      }

     }
    #endregion
  }
}
