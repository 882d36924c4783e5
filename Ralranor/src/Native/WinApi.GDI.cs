/*
 * Wraps GDI drawing, device-context, bitmap and font calls behind one set of static methods that
 * work on both Windows CE and desktop Windows. Each native function is declared twice: once bound
 * to coredll.dll, and once to the desktop user32, gdi32 or Msimg32 library. Most public methods
 * test a platform flag, set once in the static constructor, and forward to one of the pair. Along
 * the way they convert between System.Drawing types (Color, Point, Rectangle, Size) and the GDI
 * structs, and turn nonzero native results into true where the return type is bool. Handles handed
 * out here (DCs, pens, brushes, bitmaps, fonts) are not tracked, so callers release them with
 * ReleaseDC, DeleteDC or DeleteObject.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;

namespace Ralranor.Native
{
	public class WinApiGDI
	{
		public const int CONTRASTCOMMAND = 0x1805;
		/// <summary>
		/// Image-type argument that LoadImage always passes, so it only ever asks for a bitmap.
		/// </summary>
		private const int IMAGE_BITMAP = 0;

		#region Marshal for Win32 CE
		/// <summary>
		/// Windows CE bindings. Every entry point lives in coredll.dll, and none of these is called
		/// directly; each is reached only through the public wrapper of the same name below.
		/// </summary>
		[DllImport(CECoreDLL, EntryPoint="GetSystemMetrics", SetLastError=true)]
		private static extern int
			CeGetSystemMetrics(GDI.SystemMetricsIndices nIndex);
		[DllImport(CECoreDLL, EntryPoint="GetDC", SetLastError=true)]
		private static extern IntPtr CeGetDC(IntPtr hWnd);
		[DllImport(CECoreDLL, EntryPoint="ReleaseDC", SetLastError=true)]
		private static extern int CeReleaseDC(IntPtr hWnd, IntPtr hdc);
		[DllImport(CECoreDLL, EntryPoint="GetDeviceCaps", SetLastError=true)]
		private static extern int CeGetDeviceCaps(IntPtr hdc, DeviceCapsIndices index);
		[DllImport (CECoreDLL, EntryPoint="AddFontResource", SetLastError=true)]
		static extern int CeAddFontResource (string lpszFilename);
		[DllImport (CECoreDLL, EntryPoint="ExtEscape", SetLastError=true)]
		private static  extern int CeExtEscape(IntPtr hdc, int nEscape, int cbInput, byte [] lpszInData, int cbOutput, byte [] lpszOutData);
		[DllImport(CECoreDLL, EntryPoint="BitBlt", SetLastError=true)]
		private static extern int CeBitBlt(
			IntPtr hdcDest, // handle to destination device context
			int nXDest,     // x-coordinate of destination rectangle's upper-left corner
			int nYDest,     // y-coordinate of destination rectangle's upper-left corner
			int nWidth,     // width of destination rectangle
			int nHeight,    // height of destination rectangle
			IntPtr hdcSrc,  // handle to source device context
			int nXSrc,      // x-coordinate of source rectangle's upper-left corner
			int nYSrc,      // y-coordinate of source rectangle's upper-left corner
			uint dwRop      // raster operation code
			);
		[DllImport(CECoreDLL, EntryPoint="CreatePen", SetLastError=true)]
		private static  extern int CeCreatePen(	int fnPenStyle,  int nWidth,   int crColor);
		[DllImport(CECoreDLL, EntryPoint="CreateSolidBrush", SetLastError=true)]
		private static  extern int CeCreateSolidBrush(GDI.RGB crColor);
		[DllImport(CECoreDLL, EntryPoint="DeleteObject", SetLastError=true)]
		private static  extern int CeDeleteObject(IntPtr hObject);
		[DllImport(CECoreDLL, EntryPoint="DrawTextW", CharSet=CharSet.Unicode,SetLastError=true)]
		private static extern int CEDrawText(IntPtr hDC, string lpString, int nCount, ref GDI.GdiRectangle lpRect, uint uFormat);
		[DllImport(CECoreDLL, EntryPoint="FillRect", SetLastError=true)]
		private static  extern int CeFillRect(IntPtr  hDC, ref GDI.GdiRectangle  lpRect, int hBrush);
		[DllImport(CECoreDLL, EntryPoint="LineTo", SetLastError=true)]
		private static extern int CeLineTo( IntPtr hDC, int nXEnd, int nYEnd);
		/// <summary>
		/// Two MoveToEx bindings share one entry point. The ref overload lets the caller receive
		/// the previous position, while the IntPtr overload lets IntPtr.Zero be passed when that
		/// position is not wanted.
		/// </summary>
		[DllImport(CECoreDLL, EntryPoint="MoveToEx", SetLastError=true)]
		private static extern int CeMoveToEx( IntPtr hDC, int nXEnd, int nYEnd, ref GDI.GdiPoint lpPoint);
		[DllImport(CECoreDLL, EntryPoint="MoveToEx", SetLastError=true)]
		private static extern int CeMoveToEx( IntPtr hDC, int nXEnd, int nYEnd, IntPtr lpPoint);
		[DllImport(CECoreDLL, EntryPoint="Polygon", SetLastError=true)]
		private static extern int CePolygon( IntPtr hDC, GDI.GdiPoint[] lpPoints, int nCount);
		[DllImport(CECoreDLL, EntryPoint="Polyline", SetLastError=true)]
		private static extern int CePolyline( IntPtr hDC, GDI.GdiPoint[] lpPoints, int nCount);
		[DllImport(CECoreDLL, EntryPoint="Rectangle", SetLastError=true)]
		private static extern int CeRectangle(  IntPtr hDC, int  nLeftRect, int nTopRect,int nRightRect,   int nBottomRect);
		[DllImport(CECoreDLL, EntryPoint="SelectObject", SetLastError=true)]
		private static extern IntPtr CeSelectObject( IntPtr hDC, IntPtr hObject);
		[DllImport(CECoreDLL, EntryPoint="StretchBlt", SetLastError=true)]
		private static extern int CeStretchBlt(	IntPtr hdcDest,  int nXDest,  int nYDest,  int nWidthDest,  int nHeightDest,  IntPtr hdcSrc,  int nXSrc,  int nYSrc,  int nWidthSrc,  int nHeightSrc,  uint dwRop);
		[DllImport(CECoreDLL, EntryPoint="CreateCompatibleDC", SetLastError=true)]
		private static extern IntPtr  CeCreateCompatibleDC( IntPtr hdc);
		[DllImport(CECoreDLL, EntryPoint="CreateCompatibleBitmap", SetLastError=true)]
		private static extern IntPtr CeCreateCompatibleBitmap( IntPtr hdc, int nWidth, int nHeight);
		[DllImport(CECoreDLL, EntryPoint="DeleteDC", SetLastError=true)]
		private static extern int CeDeleteDC( IntPtr hdc);
		[DllImport(CECoreDLL, EntryPoint="SetBkMode", SetLastError=true)]
		private static extern int CeSetBkMode( IntPtr hdc, int crColor);
		[DllImport(CECoreDLL, EntryPoint="GetBkMode", SetLastError=true)]
		private static extern int CeGetBkMode( IntPtr hdc);
		[DllImport(CECoreDLL, EntryPoint="SetTextColor", SetLastError=true)]
		private static extern int CeSetTextColor( IntPtr hdc, int crColor);
		[DllImport(CECoreDLL, EntryPoint="SetBkColor", SetLastError=true)]
		private static extern int CeSetBkColor( IntPtr hdc, int crColor);
		[DllImport(CECoreDLL, EntryPoint="GetTextColor", SetLastError=true)]
		private static extern int CeGetTextColor( IntPtr hdc  );
		[DllImport(CECoreDLL, EntryPoint="FillRgn", SetLastError=true)]
		private static extern int CeFillRgn( IntPtr hdc, int hrgn, int hbr );
		[DllImport(CECoreDLL, EntryPoint="GetTextExtentExPointW", CharSet=CharSet.Auto, SetLastError=true)]
		private static extern int CeGetTextExtentExPoint( IntPtr hdc, string String, int cbString, int nMaxExtent, ref int lpnFit, IntPtr lpnDX, ref GDI.GdiSize size);
		[DllImport(CECoreDLL, EntryPoint="CreateFontIndirectW", CharSet=CharSet.Unicode,SetLastError=true)]
		private static extern IntPtr  CeCreateFont(byte[] logfont);
		[DllImport(CECoreDLL, EntryPoint="CreateDIBSection", CharSet=CharSet.Unicode, SetLastError=true)]
		private static extern IntPtr  CeCreateDIBSection( IntPtr hdc, [In] ref GDI.BITMAPINFOHEADER pbmi,DibColorTableType pila, out IntPtr ppvBits,IntPtr hSection,uint dwOffset);
		[DllImport (CECoreDLL, EntryPoint="SetBitmapBits", CharSet=CharSet.Unicode, SetLastError=true)]
		private static extern int CeSetBitmapBits(IntPtr hBitmap, int length, byte[] data);
		[DllImport (CECoreDLL, EntryPoint="Ellipse", SetLastError=true)]
		private static extern int CeEllipse(IntPtr hdc, int x1, int y1, int x2, int y2);
		[DllImport(CECoreDLL, EntryPoint="GetPixel", SetLastError=true)]
		private static extern int CeGetPixel( IntPtr hdc, int nXPos,int nYPos);
		[DllImport(CECoreDLL, EntryPoint="SetPixel", SetLastError=true)]
		private static extern int CeSetPixel( IntPtr hdc, int nXPos,int nYPos, int crColor);
		[DllImport (CECoreDLL, EntryPoint="LoadImage", SetLastError=true)]
		private  static extern int CeLoadImage (int hinst, string lpszName, uint uType, int cxDesired, int cyDesired, uint fuLoad);
		[DllImport(CECoreDLL, EntryPoint="AlphaBlend", SetLastError=true)]
		private static extern int CeAlphaBlend(IntPtr hdcDest,  int xDest,  int yDest,  int cxDest,   int cyDest,  IntPtr hdcSrc,  int xSrc,  int ySrc,  int cxSrc,  int cySrc,  GDI.BlendFunction blendFunction);
		[DllImport(CECoreDLL, EntryPoint="GetDIBColorTable", SetLastError=true)]
		private static extern uint CeGetDIBColorTable(IntPtr hdc, uint uStartIndex, uint cEntries, [Out] GDI.RGBQUAD[] pColor);
		[DllImport(CECoreDLL, EntryPoint="SetDIBColorTable", SetLastError=true)]
		private static extern uint CeSetDIBColorTable(IntPtr hdc, uint uStartIndex, uint cEntries, GDI.RGBQUAD[] pColor);
		[DllImport(CECoreDLL, EntryPoint="CreateBitmap", SetLastError=true)]
		private static extern IntPtr CeCreateBitmap(int nWidth, int nHeight,uint cPlanes, uint cBitsPerPel,byte[] lpvBits);
		[DllImport("coredll.dll", EntryPoint="InvertRect", SetLastError=true)]
		private static extern bool CeInvertRect(	IntPtr hdc,	ref GDI.GdiRectangle rec );
		#endregion

		#region Marshal functions for standard Windows
		
		/// <summary>
		/// Desktop bindings, split by library: window and text helpers come from user32.dll,
		/// drawing and object calls from gdi32.dll, and AlphaBlend from Msimg32.dll. Signatures
		/// mirror the CE block one for one, so each wrapper can pass the same arguments to either
		/// side.
		/// </summary>
		[DllImport(Win32UserDll, EntryPoint="GetSystemMetrics", SetLastError=true)]
		private static extern int
			Win32GetSystemMetrics(GDI.SystemMetricsIndices nIndex);
		[DllImport("user32.dll", EntryPoint="GetDC", SetLastError=true)]
		private static extern IntPtr Win32GetDC(IntPtr hWnd);
		[DllImport("user32.dll", EntryPoint="ReleaseDC", SetLastError=true)]
		private static extern int Win32ReleaseDC(IntPtr hWnd, IntPtr hdc);
		[DllImport("gdi32.dll", EntryPoint="GetDeviceCaps", SetLastError=true)]
		private static extern int Win32GetDeviceCaps(IntPtr hdc, DeviceCapsIndices index);
		[DllImport ("gdi32.dll", EntryPoint="AddFontResource", SetLastError=true)]
		static extern int Win32AddFontResource (string lpszFilename);
		[DllImport ("gdi32.dll", EntryPoint="ExtEscape", SetLastError=true)]
		private static  extern int Win32ExtEscape(IntPtr hdc, int nEscape, int cbInput, byte [] lpszInData, int cbOutput, byte [] lpszOutData);
		[DllImport("gdi32.dll", EntryPoint="BitBlt", SetLastError=true)]
		private static extern int Win32BitBlt(
			IntPtr hdcDest, // handle to destination device context
			int nXDest,     // x-coordinate of destination rectangle's upper-left corner
			int nYDest,     // y-coordinate of destination rectangle's upper-left corner
			int nWidth,     // width of destination rectangle
			int nHeight,    // height of destination rectangle
			IntPtr hdcSrc,  // handle to source device context
			int nXSrc,      // x-coordinate of source rectangle's upper-left corner
			int nYSrc,      // y-coordinate of source rectangle's upper-left corner
			uint dwRop      // raster operation code
			);
		[DllImport("gdi32.dll", EntryPoint="CreatePen", SetLastError=true)]
		private static  extern int Win32CreatePen(	int fnPenStyle,  int nWidth,   int crColor);
		[DllImport("gdi32.dll", EntryPoint="CreateSolidBrush", SetLastError=true)]
		private static  extern int Win32CreateSolidBrush(GDI.RGB crColor);
		[DllImport("gdi32.dll", EntryPoint="DeleteObject", SetLastError=true)]
		private static  extern int Win32DeleteObject(IntPtr hObject);
		[DllImport("user32.dll", EntryPoint="DrawTextW", CharSet=CharSet.Unicode,SetLastError=true)]
		private static extern int Win32DrawText(IntPtr hDC, string lpString, int nCount, ref GDI.GdiRectangle lpRect, uint uFormat);
		[DllImport("user32.dll", EntryPoint="FillRect", SetLastError=true)]
		private static  extern int Win32FillRect(IntPtr  hDC, ref GDI.GdiRectangle  lpRect, int hBrush);
		[DllImport("gdi32.dll", EntryPoint="LineTo", SetLastError=true)]
		private static extern int Win32LineTo( IntPtr hDC, int nXEnd, int nYEnd);
		[DllImport("gdi32.dll", EntryPoint="MoveToEx", SetLastError=true)]
		private static extern int Win32MoveToEx( IntPtr hDC, int nXEnd, int nYEnd, IntPtr lpPoint);
		[DllImport("gdi32.dll", EntryPoint="MoveToEx", SetLastError=true)]
		private static extern int Win32MoveToEx( IntPtr hDC, int nXEnd, int nYEnd, ref GDI.GdiPoint lpPoint);
		[DllImport("gdi32.dll", EntryPoint="Polygon", SetLastError=true)]
		private static extern int Win32Polygon( IntPtr hDC, GDI.GdiPoint[] lpPoints, int nCount);
		[DllImport("gdi32.dll", EntryPoint="Polyline", SetLastError=true)]
		private static extern int Win32Polyline( IntPtr hDC, GDI.GdiPoint[] lpPoints, int nCount);
		[DllImport("gdi32.dll", EntryPoint="Rectangle", SetLastError=true)]
		private static extern int Win32Rectangle(  IntPtr hDC, int  nLeftRect, int nTopRect,int nRightRect,   int nBottomRect);
		[DllImport("gdi32.dll", EntryPoint="SelectObject", SetLastError=true)]
		private static extern IntPtr Win32SelectObject( IntPtr hDC, IntPtr hObject);
		[DllImport("gdi32.dll", EntryPoint="StretchBlt", SetLastError=true)]
		private static extern int Win32StretchBlt(	IntPtr hdcDest,  int nXDest,  int nYDest,  int nWidthDest,  int nHeightDest,  IntPtr hdcSrc,  int nXSrc,  int nYSrc,  int nWidthSrc,  int nHeightSrc,  uint dwRop);
		[DllImport("gdi32.dll", EntryPoint="CreateCompatibleDC", SetLastError=true)]
		private static extern IntPtr  Win32CreateCompatibleDC( IntPtr hdc);
		[DllImport("gdi32.dll", EntryPoint="CreateCompatibleBitmap", SetLastError=true)]
		private static extern IntPtr Win32CreateCompatibleBitmap( IntPtr hdc, int nWidth, int nHeight);
		[DllImport("gdi32.dll", EntryPoint="DeleteDC", SetLastError=true)]
		private static extern int Win32DeleteDC( IntPtr hdc);
		[DllImport("gdi32.dll", EntryPoint="SetBkMode", SetLastError=true)]
		private static extern int Win32SetBkMode( IntPtr hdc, int crColor);
		[DllImport("gdi32.dll", EntryPoint="GetBkMode", SetLastError=true)]
		private static extern int Win32GetBkMode( IntPtr hdc);
		[DllImport("gdi32.dll", EntryPoint="SetTextColor", SetLastError=true)]
		private static extern int Win32SetTextColor( IntPtr hdc, int crColor);
		[DllImport("gdi32.dll", EntryPoint="SetBkColor", SetLastError=true)]
		private static extern int Win32SetBkColor( IntPtr hdc, int crColor);
		[DllImport("gdi32.dll", EntryPoint="GetTextColor", SetLastError=true)]
		private static extern int Win32GetTextColor( IntPtr hdc  );
		[DllImport("gdi32.dll", EntryPoint="FillRgn", SetLastError=true)]
		private static extern int Win32FillRgn( IntPtr hdc, int hrgn, int hbr );
		[DllImport("gdi32.dll", EntryPoint="GetTextExtentExPointW", CharSet=CharSet.Auto, SetLastError=true)]
		private static extern int Win32GetTextExtentExPoint( IntPtr hdc, string String, int cbString, int nMaxExtent, ref int lpnFit, IntPtr lpnDX, ref GDI.GdiSize size);
		[DllImport("gdi32.dll", EntryPoint="CreateFontIndirectW", CharSet=CharSet.Unicode,SetLastError=true)]
		private static extern IntPtr  Win32CreateFont(byte[] logfont);
		[DllImport("gdi32.dll", EntryPoint="CreateDIBSection", CharSet=CharSet.Unicode, SetLastError=true)]
		private static extern IntPtr  Win32CreateDIBSection( IntPtr hdc, [In] ref GDI.BITMAPINFOHEADER pbmi,DibColorTableType pila, out IntPtr ppvBits,IntPtr hSection,uint dwOffset);
		[DllImport ("gdi32.dll", EntryPoint="SetBitmapBits", CharSet=CharSet.Unicode, SetLastError=true)]
		private static extern int Win32SetBitmapBits(IntPtr hBitmap, int length, byte[] data);
		[DllImport ("gdi32.dll", EntryPoint="Ellipse", SetLastError=true)]
		private static extern int Win32Ellipse(IntPtr hdc, int x1, int y1, int x2, int y2);
		[DllImport("gdi32.dll", EntryPoint="GetPixel", SetLastError=true)]
		private static extern int Win32GetPixel( IntPtr hdc, int nXPos,int nYPos);
		[DllImport("gdi32.dll", EntryPoint="SetPixel", SetLastError=true)]
		private static extern int Win32SetPixel( IntPtr hdc, int nXPos,int nYPos, int crColor);
		[DllImport("user32.dll", EntryPoint="LoadImage", SetLastError=true)]
		private  static extern int Win32LoadImage (int hinst, string lpszName, uint uType, int cxDesired, int cyDesired, uint fuLoad);
		/// <summary>
		/// On the desktop, AlphaBlend is exported by Msimg32.dll rather than gdi32.dll, which is
		/// why it is bound separately here.
		/// </summary>
		[DllImport("Msimg32.dll", EntryPoint="AlphaBlend", SetLastError=true)]
		private static extern int Win32AlphaBlend
			(
			IntPtr hdcDest,
			int xDest,
			int yDest,
			int cxDest,
			int cyDest,
			IntPtr hdcSrc,
			int xSrc,
			int ySrc,
			int cxSrc,
			int cySrc,
			GDI.BlendFunction blendFunction
			);

		[DllImport("gdi32.dll", EntryPoint="GetDIBColorTable", SetLastError=true)]
		private static extern uint Win32GetDIBColorTable(IntPtr hdc, uint uStartIndex, uint cEntries, [Out] GDI.RGBQUAD[] pColor);
		[DllImport("gdi32.dll", EntryPoint="SetDIBColorTable", SetLastError=true)]
		private static extern uint Win32SetDIBColorTable(IntPtr hdc, uint uStartIndex, uint cEntries, GDI.RGBQUAD[] pColor);
		[DllImport ("gdi32.dll", EntryPoint="CreateBitmap", SetLastError=true)]
		private static extern IntPtr Win32CreateBitmap(int nWidth, int nHeight,uint cPlanes, uint cBitsPerPel,byte[] lpvBits);
		[DllImport("user32.dll", EntryPoint="InvertRect", SetLastError=true)]
		private static extern bool Win32InvertRect(	IntPtr hdc,	ref GDI.GdiRectangle rec );

		#endregion 

		/// <summary>
		/// Library name used in the CE DllImport attributes above. Attributes may refer to a const
		/// declared later in the class.
		/// </summary>
		private const string CECoreDLL		= "coredll.dll";
		private const string Win32UserDll	= "user32.dll";
		private const string Win32GdiDll	= "gdi32.dll";
		private const string Win32MsimgDll	= "Msimg32.dll";

		/// <summary>
		/// Chooses the CE or desktop binding in every wrapper. It is written only by the static
		/// constructor, so the platform check happens once per process.
		/// </summary>
		private static bool m_UnderWindowsCE=false;

		/// <summary>
		/// Runs before any static member is used, so the flag is set before the first native call
		/// is routed.
		/// </summary>
		static WinApiGDI()
		{
			m_UnderWindowsCE = 
				(Environment.OSVersion.Platform == PlatformID.WinCE);
		}
		/// <summary>
		/// Converts a .NET ARGB value into a GDI COLORREF, which stores red in the low byte and
		/// blue in the third byte. The alpha byte is dropped. Example: 0xFF112233 gives 0x11 from
		/// the &gt;&gt;16 term, 0x2200 from the middle mask, and 0x330000 from the &lt;&lt;16 term,
		/// so the result is 0x00332211. The &gt;&gt;16 shift is arithmetic, but the 0xFF mask
		/// removes the sign bits for negative (opaque) inputs.
		/// </summary>
		public static int ArgbToColorRef(int argb)
		{
			return (((argb >> 16) 
				& 0xFF) | ((argb) & 0xFF00) | 
				((argb) & 0xFF) << 16);
		}
		/// <summary>
		/// Inverse of ArgbToColorRef, apart from alpha: the low byte becomes red, the next green
		/// and the third blue, and Color.FromArgb(r,g,b) makes the result fully opaque. Example:
		/// 0x00332211 gives R=0x11, G=0x22, B=0x33.
		/// </summary>
		private static Color ColorRefToColor(int colorRef)
		{
			return Color.FromArgb(colorRef & 0xFF, (colorRef >> 8) & 0xFF, (colorRef >> 16) & 0xFF);
		}
		public static int GetSystemMetrics(GDI.SystemMetricsIndices nIndex)
		{
			if(m_UnderWindowsCE)
			{
				return CeGetSystemMetrics(nIndex);
			}
			else
			{
				return Win32GetSystemMetrics(nIndex);
			}
		}
		/// <summary>
		/// Each DC obtained here should be handed back with ReleaseDC using the same window handle.
		/// </summary>
		public static IntPtr GetDC(IntPtr hWnd)
		{
			if(m_UnderWindowsCE)
			{
				return CeGetDC(hWnd);
			}
			else
			{
				return Win32GetDC(hWnd);
			}
		}
		public static int ReleaseDC(IntPtr hWnd, IntPtr hdc)
		{
			if(m_UnderWindowsCE)
			{
				return CeReleaseDC(hWnd,hdc);
			}
			else
			{
				return Win32ReleaseDC(hWnd,hdc);
			}
		}
		public static int GetDeviceCaps(IntPtr hdc, DeviceCapsIndices index)
		{
			if(m_UnderWindowsCE)
			{
				return CeGetDeviceCaps(hdc, index);
			}
			else
			{
				return Win32GetDeviceCaps(hdc, index);
			}
		}
		public static int AddFontResource(string lpszFilename)
		{
			if(m_UnderWindowsCE)
			{
				return CeAddFontResource(lpszFilename);
			}
			else
			{
				return Win32AddFontResource(lpszFilename);
			}
		}
		public static int ExtEscape(IntPtr hdc, int nEscape, int cbInput, byte [] lpszInData, int cbOutput, byte [] lpszOutData)
		{
			if(m_UnderWindowsCE)
			{
				return CeExtEscape(hdc,nEscape,cbInput,lpszInData,cbOutput,lpszOutData);
			}
				// Now PInvoke the appropriate DLL function
			else
			{
				return Win32ExtEscape(hdc,nEscape,cbInput,lpszInData,cbOutput,lpszOutData);
			}
		}
		/// <summary>
		/// Returns true when the native BitBlt returns nonzero. The RasterOperations enum value is
		/// passed on unchanged as the raw raster-operation code.
		/// </summary>
		public static bool BitBlt(IntPtr hdcDest, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, GDI.RasterOperations operation)
		{
			if(m_UnderWindowsCE)
			{
				return (CeBitBlt(hdcDest, nXDest, nYDest, nWidth, nHeight, hdcSrc, nXSrc, nYSrc, (uint)operation)!=0);
			}
			else
			{
                return (Win32BitBlt(hdcDest, nXDest, nYDest, nWidth, nHeight, hdcSrc, nXSrc, nYSrc, (uint)operation) != 0);
			}
		}
		/// <summary>
		/// The pen colour goes through ArgbToColorRef, so Color.A is ignored. The returned int is
		/// the pen handle, which callers must free with DeleteObject.
		/// </summary>
		public static int CreatePen(GDI.PenStyles penStyle, int nWidth, Color color)
		{
			if(m_UnderWindowsCE)
			{
				return CeCreatePen((int)penStyle, nWidth, ArgbToColorRef(color.ToArgb()));
			}
			else
			{
				return Win32CreatePen((int)penStyle, nWidth, ArgbToColorRef(color.ToArgb()));
			}
		}
		/// <summary>
		/// Only R, G and B are copied, so a transparent Color still gives an opaque brush.
		/// </summary>
		public static int  CreateSolidBrush(Color color)
		{
			GDI.RGB rgb = new GDI.RGB();
			rgb.Red = color.R;
			rgb.Green = color.G;
			rgb.Blue = color.B;
			if(m_UnderWindowsCE)
			{
				return CeCreateSolidBrush(rgb);
			}
			else
			{
				return Win32CreateSolidBrush(rgb);
			}
		}
		public static bool DeleteObject(IntPtr hObject)
		{
			if(m_UnderWindowsCE)
			{
				return CeDeleteObject(hObject)!=0;
			}
			else
			{
				return Win32DeleteObject(hObject)!=0;
			}
		}
		/// <summary>
		/// The rectangle is copied into a local GDI rectangle, so any change the native DrawText
		/// makes to it (for example when only measuring) is thrown away. Use the ref overload to
		/// get that change back. Returns the native result unchanged.
		/// </summary>
		public static int DrawText(IntPtr hDC, string lpString, int nCount, Rectangle rect, GDI.DrawTextFormatFlags flags)
		{
			GDI.GdiRectangle gdiRec = new GDI.GdiRectangle(rect);

			if(m_UnderWindowsCE)
			{
				return CEDrawText(hDC, lpString, nCount, ref gdiRec, (uint)flags);
			}
			else
			{
				return Win32DrawText(hDC, lpString, nCount, ref gdiRec, (uint)flags);
			}
		}
		/// <summary>
		/// Like the overload above, but after the call it rebuilds rect from the possibly updated
		/// left/top/right/bottom. Width is right minus left, and height is bottom minus top.
		/// </summary>
		public static int DrawText(IntPtr hDC, string lpString, int nCount, ref Rectangle rect, GDI.DrawTextFormatFlags flags)
		{
			GDI.GdiRectangle gdiRec = new GDI.GdiRectangle(rect);
			int pxHeigh = 0;
			if(m_UnderWindowsCE)
			{
				pxHeigh = CEDrawText(hDC, lpString, nCount, ref gdiRec, (uint)flags);
			}
			else
			{
				pxHeigh = Win32DrawText(hDC, lpString, nCount, ref gdiRec, (uint)flags);
			}
			rect = new Rectangle(gdiRec.Left,gdiRec.Top,gdiRec.Right-gdiRec.Left,gdiRec.Bottom-gdiRec.Top);
			return pxHeigh;
		}
		/// <summary>
		/// hBrush is an int handle, so a value from CreateSolidBrush can be passed directly.
		/// </summary>
		public static bool FillRect(IntPtr  hDC, Rectangle  rect, int hBrush)
		{
			GDI.GdiRectangle gdiRect = new GDI.GdiRectangle(rect);
			if(m_UnderWindowsCE)
			{
				return CeFillRect(hDC, ref gdiRect, hBrush)!=0;
			}
			else
			{
				return Win32FillRect(hDC, ref gdiRect, hBrush)!=0;
			}
		}
		public static bool LineTo( IntPtr hDC, int nXEnd, int nYEnd)
		{
			if(m_UnderWindowsCE)
			{
				return CeLineTo(hDC, nXEnd, nYEnd)!=0;
			}
			else
			{
				return Win32LineTo(hDC, nXEnd, nYEnd)!=0;
			}
		}
		/// <summary>
		/// Sets the current position to ptStart, then draws to ptEnde. Because of &amp;&amp;,
		/// LineTo is skipped when MoveToEx fails. On success the DC's current position is left at
		/// ptEnde.
		/// </summary>
		public static bool DrawLine(IntPtr hDC, Point ptStart, Point ptEnde)
		{
			return (MoveToEx(hDC, ptStart.X, ptStart.Y) && LineTo(hDC, ptEnde.X, ptEnde.Y));
		}
		/// <summary>
		/// Passes IntPtr.Zero for the previous-position pointer, so the old position is not
		/// returned.
		/// </summary>
		public static bool MoveToEx( IntPtr hDC, int nXEnd, int nYEnd)
		{
			if(m_UnderWindowsCE)
			{
				return CeMoveToEx(hDC, nXEnd, nYEnd, IntPtr.Zero)!=0;
			}
			else
			{
				return Win32MoveToEx(hDC, nXEnd, nYEnd, IntPtr.Zero)!=0;
			}
		}
		/// <summary>
		/// point starts as (0,0) so the out value is defined even when the native call fails. On
		/// success it holds the current position from before the move, not the new one.
		/// </summary>
		public static bool MoveToEx(IntPtr hDC, int nXEnd, int nYEnd, out Point point)
		{
			GDI.GdiPoint gdiPoint = new GDI.GdiPoint();
			point = new Point(0,0);

			if(m_UnderWindowsCE)
			{
				if(CeMoveToEx(hDC, nXEnd, nYEnd, ref gdiPoint)!=0)
				{
					point = new Point(gdiPoint.X, gdiPoint.Y);
					return true;
				}
				return false;
			}
			else
			{
				if(Win32MoveToEx(hDC, nXEnd, nYEnd, ref gdiPoint)!=0)
				{
					point = new Point(gdiPoint.X, gdiPoint.Y);
					return true;
				}
				return false;
			}
		}
		/// <summary>
		/// Array.ConvertAll throws on a null array. The vertex count comes from the converted
		/// array, so it always matches the points passed. Polygon closes the shape from the last
		/// point back to the first.
		/// </summary>
		public static bool Polygon(IntPtr hDC, Point[] points  )
		{
			GDI.GdiPoint[] gdiPoints = Array.ConvertAll(points, point => new GDI.GdiPoint(point));

			if(m_UnderWindowsCE)
			{
				return CePolygon(hDC, gdiPoints,gdiPoints.Length)!=0;
			}
			else
			{
				return Win32Polygon(hDC, gdiPoints, gdiPoints.Length)!=0;
			}
		}
		/// <summary>
		/// Same conversion as Polygon, but the figure is left open: the last point is not joined to
		/// the first.
		/// </summary>
		public static bool Polyline(IntPtr hDC, Point[] points) 
		{
			GDI.GdiPoint[] gdiPoints = Array.ConvertAll(points, point => new GDI.GdiPoint(point));

			if(m_UnderWindowsCE)
			{
				return CePolyline(hDC, gdiPoints, gdiPoints.Length)!=0;
			}
			else
			{
				return Win32Polyline(hDC, gdiPoints, gdiPoints.Length)!=0;
			}
		}
		/// <summary>
		/// Takes corner coordinates (right and bottom), not width and height.
		/// </summary>
		public static bool Rectangle(IntPtr hDC, int  nLeftRect, int nTopRect, int nRightRect, int nBottomRect)
		{
			if(m_UnderWindowsCE)
			{
				return CeRectangle(hDC, nLeftRect, nTopRect, nRightRect, nBottomRect)!=0;
			}
			else
			{
				return Win32Rectangle(hDC, nLeftRect, nTopRect, nRightRect, nBottomRect)!=0;
			}
		}
		/// <summary>
		/// Returns the object that was previously selected in the DC. Callers usually select it
		/// back before deleting the object they selected.
		/// </summary>
		public static IntPtr SelectObject(IntPtr hDC, IntPtr hObject)
		{
			if(m_UnderWindowsCE)
			{
				return CeSelectObject(hDC, hObject);
			}
			else
			{
				return Win32SelectObject(hDC, hObject);
			}
		}
		public static bool StretchBlt(IntPtr hdcDest, int nXDest, int nYDest, int nWidthDest, int nHeightDest, IntPtr hdcSrc, int nXSrc, int nYSrc, int nWidthSrc, int nHeightSrc, GDI.RasterOperations operation)
		{
			if(m_UnderWindowsCE)
			{
				return (CeStretchBlt(hdcDest, nXDest, nYDest, nWidthDest, nHeightDest, hdcSrc, nXSrc, nYSrc, nWidthSrc, nHeightSrc, (uint)operation)!=0);
			}
			else
			{
				return (Win32StretchBlt(hdcDest, nXDest, nYDest, nWidthDest, nHeightDest, hdcSrc, nXSrc, nYSrc, nWidthSrc, nHeightSrc, (uint)operation)!=0);
			}
		}
		/// <summary>
		/// The new memory DC must later be freed with DeleteDC, not ReleaseDC.
		/// </summary>
		public static IntPtr CreateCompatibleDC( IntPtr hDC)
		{
			if(m_UnderWindowsCE)
			{
				return CeCreateCompatibleDC(hDC);
			}
			else
			{
				return Win32CreateCompatibleDC(hDC);
			}
		}
		/// <summary>
		/// The bitmap takes its format from hdc. Passing a freshly created memory DC yields a
		/// monochrome bitmap.
		/// </summary>
		public static IntPtr CreateCompatibleBitmap( IntPtr hdc, int nWidth, int nHeight)
		{
			if(m_UnderWindowsCE)
			{
				return CeCreateCompatibleBitmap(hdc, nWidth, nHeight);
			}
			else
			{
				return Win32CreateCompatibleBitmap(hdc, nWidth, nHeight);
			}
		}
		public static int DeleteDC( IntPtr hdc)
		{
			if(m_UnderWindowsCE)
			{
				return CeDeleteDC(hdc);
			}
			else
			{
				return Win32DeleteDC(hdc);
			}
		}
		/// <summary>
		/// On success, ppvBits receives a pointer to the pixel memory of the new DIB section. That
		/// memory stays valid only until the bitmap is deleted with DeleteObject.
		/// </summary>
		public static IntPtr CreateDIBSection( IntPtr hdc, ref GDI.BITMAPINFOHEADER pbmi,DibColorTableType pila, out IntPtr ppvBits,IntPtr hSection,uint dwOffset)
		{
			if(m_UnderWindowsCE)
			{
				return CeCreateDIBSection(hdc, ref pbmi,pila, out ppvBits,hSection,dwOffset);
			}
			else
			{
				return Win32CreateDIBSection(hdc, ref pbmi,pila, out ppvBits,hSection,dwOffset);
			}
		}		
		/// <summary>
		/// length is the number of bytes the native call copies from data into the bitmap, so data
		/// must hold at least that many.
		/// </summary>
		public static int SetBitmapBits(IntPtr hBitmap, int length, ref byte[] data)
		{
			if(m_UnderWindowsCE)
			{
				return CeSetBitmapBits(hBitmap, length, data);
			}
			else
			{
				return Win32SetBitmapBits(hBitmap, length, data);
			}
		}
		public static int SetBkMode( IntPtr hdc, GDI.BKMode cr)
		{
			if(m_UnderWindowsCE)
			{
				return CeSetBkMode(hdc,(int)cr);
			}
			else
			{
				return Win32SetBkMode(hdc,(int)cr);
			}
		}
		public static int GetBkMode( IntPtr hdc)
		{
			if(m_UnderWindowsCE)
			{
				return CeGetBkMode(hdc);
			}
			else
			{
				return Win32GetBkMode(hdc);
			}
		}
		/// <summary>
		/// Unlike CreatePen, this takes a raw COLORREF int, so a Color must first pass through
		/// ArgbToColorRef. Returns the previous text colour as a COLORREF.
		/// </summary>
		public static int SetTextColor( IntPtr hdc, int crColor)
		{
			if(m_UnderWindowsCE)
			{
				return CeSetTextColor(hdc, crColor);
			}
			else
			{
				return Win32SetTextColor(hdc, crColor);
			}
		}
		/// <summary>
		/// Returns a COLORREF int; ColorRefToColor is private, so callers convert it themselves.
		/// </summary>
		public static int GetTextColor( IntPtr hdc  )
		{
			if(m_UnderWindowsCE)
			{
				return CeGetTextColor(hdc);
			}
			else
			{
				return Win32GetTextColor(hdc);
			}
		}
		/// <summary>
		/// cr is a COLORREF, like in SetTextColor. Returns the previous background colour.
		/// </summary>
		public static int SetBkColor( IntPtr hdc, int cr)
		{
			if(m_UnderWindowsCE)
			{
				return CeSetBkColor(hdc, cr);
			}
			else
			{
				return Win32SetBkColor(hdc, cr);
			}
		}
		public static int FillRgn( IntPtr hdc, int hrgn, int hbr )
		{
			if(m_UnderWindowsCE)
			{
				return CeFillRgn(hdc,hrgn,hbr);
			}
			else
			{
				return Win32FillRgn(hdc,hrgn,hbr);
			}
		}
		/// <summary>
		/// nFit receives how many characters fit within nMaxExtent, and size is overwritten with
		/// the extent the native call writes. The incoming size only seeds the struct and is not an
		/// input to GDI. Per-character extents are not requested (IntPtr.Zero). Returns the native
		/// success value.
		/// </summary>
		public static int GetTextExtentPoint( IntPtr hdc, string String, int cbString, int nMaxExtent,  ref int nFit,	 ref Size size)
		{
			GDI.GdiSize gdiSize = new GDI.GdiSize(size);
			int result = 0;
			if(m_UnderWindowsCE)
			{
				result=CeGetTextExtentExPoint(hdc, String, cbString, nMaxExtent, ref nFit, IntPtr.Zero, ref gdiSize);
			}
			else
			{
				result=Win32GetTextExtentExPoint(hdc, String, cbString, nMaxExtent, ref nFit, IntPtr.Zero, ref gdiSize);
			}
			size.Width=gdiSize.width;
			size.Height=gdiSize.height;
			
			return result;
		}
		/// <summary>
		/// Copies each argument into a GDI.LOGFONT and passes its Data byte form to
		/// CreateFontIndirectW. The returned font handle must be freed with DeleteObject once it is
		/// no longer selected in any DC.
		/// </summary>
		public static IntPtr CreateFont(int nHeight,int nWidth,int nEscapement,int nOrientation,int nWeight,byte bItalic,byte bUnderline,byte cStrikeOut,byte nCharSet,byte nOutPrecision,byte nClipPrecision,byte nQuality,byte nPitchAndFamily,string Facename)
		{
			GDI.LOGFONT lf = new GDI.LOGFONT();
			lf.lfHeight=nHeight;
			lf.lfWidth=nWidth;
			lf.lfEscapement=nEscapement;
			lf.lfOrientation=nOrientation;
			lf.lfWeight=nWeight;
			lf.lfItalic=bItalic;
			lf.lfUnderline=bUnderline;
			lf.lfStrikeOut=cStrikeOut;
			lf.lfCharSet=nCharSet;
			lf.lfOutPrecision=nOutPrecision;
			lf.lfClipPrecision=nClipPrecision;
			lf.lfQuality=nQuality;
			lf.lfPitchAndFamily=nPitchAndFamily;
			lf.lfFaceName=Facename;
			if(m_UnderWindowsCE)
			{
				return CeCreateFont(lf.Data);
			}
			else
			{
				return Win32CreateFont(lf.Data);
			}
		}
		/// <summary>
		/// Requests a bitmap with desired width and height 0 and no load flags, so the image loads
		/// at its own size. The handle comes back as an int.
		/// </summary>
		public static int LoadImage( int hinst, string lpszName)
		{
			if(m_UnderWindowsCE)
			{
				return CeLoadImage(hinst, lpszName, IMAGE_BITMAP,0,0,0);
			}
			else
			{
				return Win32LoadImage(hinst, lpszName, IMAGE_BITMAP,0,0,0);
			}
		}
		/// <summary>
		/// pt1 and pt2 are opposite corners of the bounding rectangle the ellipse is inscribed in.
		/// </summary>
		public static int Ellipse (IntPtr hdc, Point pt1, Point pt2)
		{
			if(m_UnderWindowsCE)
			{
				return CeEllipse(hdc, pt1.X, pt1.Y, pt2.X, pt2.Y);
			}
			else
			{
				return Win32Ellipse(hdc, pt1.X, pt1.Y, pt2.X, pt2.Y);
			}
		}
		/// <summary>
		/// The native COLORREF is turned into an opaque Color. Example: 0x0000FF00 becomes R=0,
		/// G=255, B=0.
		/// </summary>
		public static Color GetPixel( IntPtr hdc, Point pt)
		{
			if(m_UnderWindowsCE)
			{
				return ColorRefToColor(CeGetPixel( hdc, pt.X,pt.Y));
			}
			else
			{
				return ColorRefToColor( Win32GetPixel( hdc, pt.X,pt.Y));
			}
		}
		/// <summary>
		/// The colour is sent as a COLORREF without alpha. The return value is the colour GDI
		/// actually wrote, which may be the nearest the device supports, converted back to an
		/// opaque Color.
		/// </summary>
		public static Color SetPixel( IntPtr hdc, Point pt, Color crColor)
		{
			if(m_UnderWindowsCE)
			{
				return ColorRefToColor( CeSetPixel( hdc, pt.X,pt.Y, ArgbToColorRef(crColor.ToArgb())));
			}
			else
			{
				return ColorRefToColor( Win32SetPixel( hdc, pt.X,pt.Y, ArgbToColorRef(crColor.ToArgb())));
			}
		}
		/// <summary>
		/// BlendFunction is passed by value, as both bindings declare it. Returns the native result
		/// unchanged.
		/// </summary>
		public static int  AlphaBlend(IntPtr  hdcDest,int xDest,int yDest,int cxDest,int cyDest,IntPtr  hdcSrc,int xSrc,int ySrc,int cxSrc,int cySrc,GDI.BlendFunction blendFunction)
		{
			if(m_UnderWindowsCE)
			{
				return CeAlphaBlend(hdcDest,xDest,yDest,cxDest,cyDest,hdcSrc,xSrc,ySrc,cxSrc,cySrc,blendFunction);
			}
			else
			{
				return Win32AlphaBlend(hdcDest,xDest,yDest,cxDest,cyDest,hdcSrc,xSrc,ySrc,cxSrc,cySrc,blendFunction);
			}
		}

		/// <summary>
		/// The out array is allocated with cEntries slots before the call so the native function
		/// can fill it in place. The return value is how many entries were actually copied, which
		/// may be fewer than cEntries. Example: asking for 256 from a 16-colour DIB leaves entries
		/// 16 to 255 at their default value. With cEntries 0, an empty array is returned.
		/// </summary>
		public static uint GetDIBColorTable(IntPtr hdc, uint uStartIndex, uint cEntries, out GDI.RGBQUAD[] pColor)
		{
			pColor = new GDI.RGBQUAD[cEntries];
			if(m_UnderWindowsCE)
			{
				return CeGetDIBColorTable(hdc, uStartIndex, cEntries, pColor);
			}
			else
			{
				return Win32GetDIBColorTable(hdc, uStartIndex, cEntries, pColor);
			}
		}
		/// <summary>
		/// Writes cEntries colours from pColor into the colour table of the DIB selected into hdc,
		/// starting at uStartIndex. Returns the number of entries set.
		/// </summary>
		public static uint SetDIBColorTable(IntPtr hdc, uint uStartIndex, uint cEntries, GDI.RGBQUAD[] pColor)
		{
			if(m_UnderWindowsCE)
			{
				return CeSetDIBColorTable(hdc, uStartIndex, cEntries, pColor);
			}
			else
			{
				return Win32SetDIBColorTable(hdc, uStartIndex, cEntries, pColor);
			}
		}
		/// <summary>
		/// lpvBits supplies the initial pixel data. Its size must match the width, height, planes
		/// and bits per pixel.
		/// </summary>
		public static IntPtr CreateBitmap(int nWidth, int nHeight,uint cPlanes, uint cBitsPerPel,byte[] lpvBits)
		{
			if(m_UnderWindowsCE)
			{
				return CeCreateBitmap(nWidth, nHeight, cPlanes, cBitsPerPel, lpvBits);
			}
			else
			{
				return Win32CreateBitmap(nWidth, nHeight, cPlanes, cBitsPerPel, lpvBits);
			}
		}
		/// <summary>
		/// The Rectangle is converted to a GDI rectangle first. Inverting the same area twice
		/// restores the original pixels.
		/// </summary>
		public static bool InvertRect(IntPtr hdc, Rectangle rec)
		{
			GDI.GdiRectangle gdiRec = new GDI.GdiRectangle(rec);
			if(m_UnderWindowsCE)
			{
				return CeInvertRect(hdc, ref gdiRec);
			}
			else
			{
				return Win32InvertRect(hdc, ref gdiRec);
			}
		}
	}
}
