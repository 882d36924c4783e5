using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Ralranor.Native
{
	/// <summary>
	/// Strukturen und Konstanten der GDI- und USER-Aufrufe von <see cref="WinApiGDI"/>.
	/// </summary>
	public class GDI
	{
		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
		public struct GdiSize
		{
			public int width;
			public int height;

			public GdiSize(System.Drawing.Size size)
			{
				width = size.Width;
				height = size.Height;
			}

			public GdiSize(int width, int height)
			{
				this.width = width;
				this.height = height;
			}
		}

		public struct GdiPoint
		{
			public int X;
			public int Y;

			public GdiPoint(System.Drawing.Point point)
			{
				X = point.X;
				Y = point.Y;
			}

			public GdiPoint(int x, int y)
			{
				X = x;
				Y = y;
			}
		}

		public struct GdiRectangle
		{
			public int Left;
			public int Top;
			public int Right;
			public int Bottom;

			public GdiRectangle(System.Drawing.Rectangle rect)
			{
				Left = rect.Left;
				Top = rect.Top;
				Right = rect.Right;
				Bottom = rect.Bottom;
			}

			public GdiRectangle(int left, int top, int right, int bottom)
			{
				Left = left;
				Top = top;
				Right = right;
				Bottom = bottom;
			}
		}

		/// <summary>
		/// Enthält Informationen über einen Zeichensatz. Die Felder liegen bewusst
		/// in Byteform vor, damit beim Zugriff über den DLL-Wrapper der Typ korrekt
		/// übergeben wird 
		/// (ansonsten würde der char[] exoprtiert als ref char[] werden was 
		///  nicht korrekt in den Win32-Typ LPCSTR gewandelt würde,
		///  es müsste ref String sein aber dann wäre der Typ LPTCSTR)
		/// </summary>
		public class LOGFONT
		{
			/// <summary>
			/// 92 bytes = five 4-byte ints (20) + eight single-byte fields (8) + 32 face-name chars × 2
			/// bytes (64). Every offset below depends on this layout.
			/// </summary>
			private const int sizeOfStructur = 92;
			private byte[] m_data;

			public byte[] Data
			{
				get { return m_data; }
			}

			public int lfHeight
			{
				get { return BitConverter.ToInt32(m_data, 0); }
				set { BitConverter.GetBytes(value).CopyTo(m_data, 0); }
			}
			public int lfWidth
			{
				get { return BitConverter.ToInt32(m_data, 4); }
				set { BitConverter.GetBytes(value).CopyTo(m_data, 4); }
			}
			public int lfEscapement
			{
				get { return BitConverter.ToInt32(m_data, 8); }
				set { BitConverter.GetBytes(value).CopyTo(m_data, 8); }
			}
			public int lfOrientation
			{
				get { return BitConverter.ToInt32(m_data, 12); }
				set { BitConverter.GetBytes(value).CopyTo(m_data, 12); }
			}
			public int lfWeight
			{
				get { return BitConverter.ToInt32(m_data, 16); }
				set { BitConverter.GetBytes(value).CopyTo(m_data, 16); }
			}
			public byte lfItalic
			{
				get { return (byte)BitConverter.ToInt32(m_data, 20); }
				set { BitConverter.GetBytes((short) value).CopyTo(m_data, 20); }
			}
			public byte lfUnderline
			{
				get { return (byte)BitConverter.ToInt32(m_data, 21); }
				set { BitConverter.GetBytes((short) value).CopyTo(m_data, 21); }
			}
			public byte lfStrikeOut
			{
				get { return (byte)BitConverter.ToInt32(m_data, 22); }
				set { BitConverter.GetBytes((short) value).CopyTo(m_data, 22); }
			}
			public byte lfCharSet
			{
				get { return (byte)BitConverter.ToInt32(m_data, 23); }
				set { BitConverter.GetBytes((short) value).CopyTo(m_data, 23); }
			}
			public byte lfOutPrecision
			{
				get { return (byte)BitConverter.ToInt32(m_data, 24); }
				set { BitConverter.GetBytes((short) value).CopyTo(m_data, 24); }
			}
			public byte lfClipPrecision
			{
				get { return (byte)BitConverter.ToInt32(m_data, 25); }
				set { BitConverter.GetBytes((short) value).CopyTo(m_data, 25); }
			}
			public byte lfQuality
			{
				get { return (byte)BitConverter.ToInt32(m_data, 26); }
				set { BitConverter.GetBytes((short) value).CopyTo(m_data, 26); }
			}
			public byte lfPitchAndFamily
			{
				get { return (byte)BitConverter.ToInt32(m_data, 27); }
				set { BitConverter.GetBytes((short) value).CopyTo(m_data, 27); }
			}
			public string lfFaceName
			{
				get { return BitConverter.ToString(m_data, 28); }
				set
				{
					// A null or empty name writes one zero byte at offset 28, so the face name starts with a
					// terminator.
					if (value == null || value.Length <= 0)
					{
						Buffer.BlockCopy("\0".ToCharArray(), 0, m_data, 28, 1);
						return;
					}
					else
					{
						string s = value;
						// The cap is 32 chars because 32 × 2 Unicode bytes = 64 bytes, which ends exactly at
						// byte 92. A longer name would make CopyTo throw, since the buffer has no room past
						// 92.
						if (s.Length > 32)
						{
							s = s.Substring(0, 32);
						}

						// The buffer is handed to CreateFontIndirectW, which expects UTF-16, so the name is
						// encoded as Unicode. An 8-bit encoding would misplace every character.
						Encoding enc = Encoding.Unicode;
						char[] c = s.ToCharArray();

						enc.GetBytes(c).CopyTo(m_data, 28);
					}
				}
			}

			/// <summary>
			/// A new byte array is zero-filled, so any field that is never set stays 0.
			/// </summary>
			public LOGFONT()
			{
				// Speicher für Felder anfordern
				m_data = new byte[sizeOfStructur];
			}
		}

		/// <summary>
		/// Eine Farbe als COLORREF (0x00BBGGRR): Rot im niedrigsten Byte, das vierte Byte bleibt 0.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Size=4)]
		public struct RGB
		{
			public byte Red;
			public byte Green;
			public byte Blue;
		}

		/// <summary>
		/// Ein Eintrag der Farbtabelle einer DIB.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct RGBQUAD
		{
			public byte rgbBlue;
			public byte rgbGreen;
			public byte rgbRed;
			public byte rgbReserved;
		}

		/// <summary>
		/// Kopf einer geräteunabhängigen Bitmap (BITMAPINFOHEADER, 40 Bytes).
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct BITMAPINFOHEADER
		{
			public uint biSize;
			public int biWidth;
			public int biHeight;
			public ushort biPlanes;
			public ushort biBitCount;
			public uint biCompression;
			public uint biSizeImage;
			public int biXPelsPerMeter;
			public int biYPelsPerMeter;
			public uint biClrUsed;
			public uint biClrImportant;
		}

		/// <summary>
		/// Mischregel für AlphaBlend (BLENDFUNCTION, 4 Bytes, als Wert übergeben).
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct BlendFunction
		{
			public byte BlendOp;
			public byte BlendFlags;
			public byte SourceConstantAlpha;
			public byte AlphaFormat;
		}

		public enum RasterOperations : uint
		{
			SrcCopy      = 0x00CC0020, /* dest = source                   */
			SrcPaint     = 0x00EE0086, /* dest = source OR dest           */
			SrcAnd       = 0x008800C6, /* dest = source AND dest          */
			SrcInvert    = 0x00660046, /* dest = source XOR dest          */
			SrcErase     = 0x00440328, /* dest = source AND (NOT dest )   */
			NotSrcCopy   = 0x00330008, /* dest = (NOT source)             */
			NotSrcErase  = 0x001100A6, /* dest = (NOT src) AND (NOT dest) */
			MergeCopy    = 0x00C000CA, /* dest = (source AND pattern)     */
			MergePaint   = 0x00BB0226, /* dest = (NOT source) OR dest     */
			PatCopy      = 0x00F00021, /* dest = pattern                  */
			PatInvert    = 0x005A0049, /* dest = pattern XOR dest         */
			DstInvert    = 0x00550009, /* dest = (NOT dest)               */
			Blackness    = 0x00000042, /* dest = BLACK                    */
			Whiteness    = 0x00FF0062  /* dest = WHITE                    */
		}

		/// <summary>
		/// Top and Left are both 0, so they are what you get when no vertical or horizontal flag is
		/// set. Testing for them with &amp; always yields 0.
		/// </summary>
		[Flags]
		public enum DrawTextFormatFlags : uint
		{
			Top = 0x00000000,
			Left = 0x00000000,
			Center = 0x00000001,
			Right = 0x00000002,
			VerticalCenter = 0x00000004,
			Bottom = 0x00000008,
			WordBreak = 0x00000010,
			SingleLine = 0x00000020,
			NoClip = 0x00000100,
			CalcRect = 0x00000400,
			NoPrefix = 0x00000800
		}

		public enum PenStyles : int
		{
			Solid = 0,
			Dash = 1,
			Null = 5
		}

		/// <summary>
		/// Indizes für GetSystemMetrics.
		/// </summary>
		public enum SystemMetricsIndices : int
		{
			CXScreen = 0,
			CYScreen = 1
		}

		/// <summary>
		/// Hintergrundmodus für SetBkMode; die Werte sind die GDI-Konstanten.
		/// </summary>
		public enum BKMode : int
		{
			Transparent = 1,
			Opaque = 2
		}
	}

	public enum DeviceCapsIndices : int
	{
		HorzRes = 8,
		VertRes = 10,
		LOGPIXELSX = 88,
		LOGPIXELSY = 90
	}

	/// <summary>
	/// Art der Farbtabelle, die CreateDIBSection übergeben wird.
	/// </summary>
	public enum DibColorTableType : uint
	{
		DIB_RGB_COLORS = 0,
		DIB_PAL_COLORS = 1
	}
}
