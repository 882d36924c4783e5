/*
 * Tests that the GDI wrapper converts rectangles and fonts correctly when it calls the desktop
 * user32/gdi32 entry points. Each test gets a screen DC with GetDC(IntPtr.Zero) and releases it in
 * finally, so a failed assertion never leaks the DC. The expected sizes come from fixed character
 * cells: each character takes the font's cell width, and the height is the cell height.
 */
using System;
using System.Drawing;
using Ralranor.Native;
using Xunit;

namespace Ralranor.Platform.Tests
{
    /// <summary>
    /// WinApiGDI off Windows CE takes the desktop entry points (user32/gdi32, here the stand-in
    /// stubs/gdi32, which measures text in cells of the selected font: stock font 8 x 16).
    /// </summary>
    public class WinApiGDITests
    {
        [Fact]
        public void DrawTextHandsTheRectangleAsEdgesAndTakesBackTheCalculatedOne()
        {
            IntPtr dc = WinApiGDI.GetDC(IntPtr.Zero);
            try
            {
                var rect = new Rectangle(10, 20, 100, 25);
                // CalcRect only measures the text and writes the result back into rect, which is
                // passed by ref. SingleLine keeps the height to one line.
                int height = WinApiGDI.DrawText(dc, "Weiche", -1, ref rect,
                    GDI.DrawTextFormatFlags.CalcRect | GDI.DrawTextFormatFlags.SingleLine);

                Assert.Equal(16, height);
                // The left and top edges stay at 10,20. "Weiche" is 6 characters, so the width
                // becomes 6 * 8 = 48, and the height shrinks from 25 to the 16 of one line.
                Assert.Equal(new Rectangle(10, 20, 6 * 8, 16), rect);
            }
            finally
            {
                WinApiGDI.ReleaseDC(IntPtr.Zero, dc);
            }
        }

        [Fact]
        public void AFontFromCreateFontMeasuresTextByItsLogfontAndMoveToExGivesThePreviousPosition()
        {
            IntPtr dc = WinApiGDI.GetDC(IntPtr.Zero);
            // The text is measured in cells of this font: 7 pixels wide and 20 high, from the
            // logfont's width and height.
            IntPtr font = WinApiGDI.CreateFont(20, 7, 0, 0, 400, 0, 0, 0, 0, 0, 0, 0, 0, "DejaVu Sans");
            IntPtr stock = WinApiGDI.SelectObject(dc, font);
            try
            {
                int fit = 0;
                // The size starts at 1,1 so the assertions show that the call overwrites it.
                var size = new Size(1, 1);
                // The maximum extent is 30. Four characters fit, since 4 * 7 = 28 and a fifth
                // would reach 35. The returned size still covers all 6 characters, so it is 42 x
                // 20.
                WinApiGDI.GetTextExtentPoint(dc, "Lok 12", 6, 30, ref fit, ref size);
                Assert.Equal(new Size(6 * 7, 20), size);
                Assert.Equal(4, fit);

                // DrawLine leaves the current position at its end point, and MoveToEx then reports
                // that point as the previous position.
                Assert.True(WinApiGDI.DrawLine(dc, new Point(1, 2), new Point(30, 40)));
                Point previous;
                Assert.True(WinApiGDI.MoveToEx(dc, 5, 6, out previous));
                Assert.Equal(new Point(30, 40), previous);
            }
            finally
            {
                // The stock font is selected back first, so the created font is no longer selected
                // into the DC when DeleteObject is called.
                WinApiGDI.SelectObject(dc, stock);
                Assert.True(WinApiGDI.DeleteObject(font));
                WinApiGDI.ReleaseDC(IntPtr.Zero, dc);
            }
        }
    }
}
