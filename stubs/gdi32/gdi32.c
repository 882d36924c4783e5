/*
 * gdi32.c: a plain replacement of the few gdi32.dll and user32.dll functions that
 * Ralranor.Native.WinApiGDI's desktop path is run against under Mono on Linux.
 *
 * Stand-in for gdi32.dll and user32.dll. Built by the build (Ralranor.csproj) with gcc into
 * libgdi32.so next to Ralranor.dll; Ralranor.dll.config maps both DLL names here (Mono's own
 * config maps gdi32.dll to libgdiplus, which has none of these entry points).
 *
 * It draws nothing: a device context keeps what GDI keeps for these calls (current position,
 * selected font), a font keeps the height, width and face name of the LOGFONTW it was made from,
 * and text is measured in cells of the font's width and height (the stock font: 8 x 16).
 * Only: GetDC, ReleaseDC, DrawTextW (user32); CreateFontIndirectW, SelectObject, DeleteObject,
 * MoveToEx, LineTo, GetTextExtentExPointW (gdi32).
 * Strings come in as the C# side declares them: CharSet.Unicode as UTF-16, CharSet.Auto as
 * UTF-8 (Mono on Linux). The last error goes to errno (Mono reads it for SetLastError=true).
 */
#include <errno.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

#define EXPORT __attribute__((visibility("default")))

typedef int32_t BOOL;
typedef uint32_t UINT;

#define ERROR_INVALID_HANDLE    6
#define ERROR_NOT_ENOUGH_MEMORY 8
#define DT_CALCRECT             0x00000400u

typedef struct { int32_t left, top, right, bottom; } RECT;
typedef struct { int32_t x, y; } POINT;
typedef struct { int32_t cx, cy; } SIZE;

#define OBJ_DC   0x4443u
#define OBJ_FONT 0x464Fu

typedef struct
{
	uint32_t kind;
	int32_t height;
	int32_t width;
	uint16_t faceName[32];
} Font;

typedef struct
{
	uint32_t kind;
	POINT position;
	Font *font;
} DC;

static Font g_stockFont = { OBJ_FONT, 16, 8, { 'S', 'y', 's', 't', 'e', 'm', 0 } };

static int fail(int error) { errno = error; return 0; }

static DC *as_dc(void *handle)
{
	DC *dc = (DC *)handle;
	return (dc != NULL && dc->kind == OBJ_DC) ? dc : NULL;
}

/* A LOGFONT whose width is 0 takes the stock aspect: half the height. */
static int cell_width(const Font *font)
{
	if (font->width != 0) return abs(font->width);
	return abs(font->height) / 2;
}

/* ----- user32 ----- */

EXPORT void *GetDC(void *hWnd)
{
	DC *dc = (DC *)calloc(1, sizeof(DC));
	(void)hWnd;
	if (dc == NULL) { fail(ERROR_NOT_ENOUGH_MEMORY); return NULL; }
	dc->kind = OBJ_DC;
	dc->font = &g_stockFont;
	errno = 0;
	return dc;
}

EXPORT int ReleaseDC(void *hWnd, void *hdc)
{
	DC *dc = as_dc(hdc);
	(void)hWnd;
	if (dc == NULL) return fail(ERROR_INVALID_HANDLE);
	dc->kind = 0;
	free(dc);
	errno = 0;
	return 1;
}

/* One line of text; DT_CALCRECT only sets the rectangle's right and bottom to the text's extent.
 * Returns the height of the text. */
EXPORT int DrawTextW(void *hdc, const uint16_t *text, int count, RECT *rect, UINT format)
{
	DC *dc = as_dc(hdc);
	int height;
	if (dc == NULL || rect == NULL) return fail(ERROR_INVALID_HANDLE);
	if (count < 0)
	{
		count = 0;
		while (text != NULL && text[count] != 0) count++;
	}
	height = abs(dc->font->height);
	if (format & DT_CALCRECT)
	{
		rect->right = rect->left + count * cell_width(dc->font);
		rect->bottom = rect->top + height;
	}
	errno = 0;
	return height;
}

/* ----- gdi32 ----- */

/* logFont: LOGFONTW, 92 bytes: lfHeight at 0, lfWidth at 4, lfFaceName (UTF-16) at 28. */
EXPORT void *CreateFontIndirectW(const unsigned char *logFont)
{
	Font *font = (Font *)calloc(1, sizeof(Font));
	if (font == NULL) { fail(ERROR_NOT_ENOUGH_MEMORY); return NULL; }
	font->kind = OBJ_FONT;
	memcpy(&font->height, logFont, 4);
	memcpy(&font->width, logFont + 4, 4);
	memcpy(font->faceName, logFont + 28, sizeof(font->faceName));
	font->faceName[31] = 0;
	errno = 0;
	return font;
}

EXPORT void *SelectObject(void *hdc, void *object)
{
	DC *dc = as_dc(hdc);
	Font *font = (Font *)object;
	Font *previous;
	if (dc == NULL || font == NULL || font->kind != OBJ_FONT) { fail(ERROR_INVALID_HANDLE); return NULL; }
	previous = dc->font;
	dc->font = font;
	errno = 0;
	return previous;
}

EXPORT int DeleteObject(void *object)
{
	Font *font = (Font *)object;
	if (font == NULL || font->kind != OBJ_FONT || font == &g_stockFont) return fail(ERROR_INVALID_HANDLE);
	font->kind = 0;
	free(font);
	errno = 0;
	return 1;
}

EXPORT int MoveToEx(void *hdc, int x, int y, POINT *previous)
{
	DC *dc = as_dc(hdc);
	if (dc == NULL) return fail(ERROR_INVALID_HANDLE);
	if (previous != NULL) *previous = dc->position;
	dc->position.x = x;
	dc->position.y = y;
	errno = 0;
	return 1;
}

EXPORT int LineTo(void *hdc, int x, int y)
{
	DC *dc = as_dc(hdc);
	if (dc == NULL) return fail(ERROR_INVALID_HANDLE);
	dc->position.x = x;
	dc->position.y = y;
	errno = 0;
	return 1;
}

/* text: UTF-8 (CharSet.Auto under Mono); count: characters. fit: how many characters fit into
 * maxExtent; the partial extents (dx) are not given. */
EXPORT int GetTextExtentExPointW(void *hdc, const char *text, int count, int maxExtent, int *fit, int *dx, SIZE *size)
{
	DC *dc = as_dc(hdc);
	int cell, characters = 0;
	const unsigned char *p = (const unsigned char *)text;
	(void)dx;
	if (dc == NULL || size == NULL) return fail(ERROR_INVALID_HANDLE);
	while (p != NULL && *p != 0 && characters < count)
	{
		if ((*p & 0xC0) != 0x80) characters++;
		p++;
	}
	cell = cell_width(dc->font);
	size->cx = characters * cell;
	size->cy = abs(dc->font->height);
	if (fit != NULL) *fit = cell == 0 ? characters : (maxExtent / cell < characters ? maxExtent / cell : characters);
	errno = 0;
	return 1;
}
