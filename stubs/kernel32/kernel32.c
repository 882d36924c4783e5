/*
 * kernel32.c: a POSIX replacement of the Windows kernel32 functions that this program calls.
 *
 * Stand-in for kernel32.dll under Mono on Linux. Built by the build (Ralranor.csproj) with
 * gcc into libkernel32.so, which lies next to Ralranor.dll and ECoSCom.dll; their dllmaps
 * (Ralranor.dll.config, ECoSCom.dll.config) send [DllImport("kernel32.dll")] here.
 *
 * Only what the programs' paths call:
 * - events (Ralranor.Threading.NativeEvent, ECoSCom.WinApi): CreateEvent, OpenEvent, SetEvent,
 *   ResetEvent, PulseEvent, WaitForSingleObject, WaitForMultipleObjects, CloseHandle; really waited
 *   on across threads (one pthread mutex and condition variable for all events);
 * - files and directories (Ralranor.Io.FileIo under FileEx, FileStreamEx, DirectoryEx,
 *   IniReader, LogFile, LogRollingFile): CreateFile, ReadFile, WriteFile, SetFilePointerEx,
 *   GetFileSize, SetEndOfFile, FlushFileBuffers, SetFileTime, LockFile, UnlockFile (byte ranges
 *   locked per handle, as open file description locks), DeleteFile, MoveFile,
 *   GetFileAttributes, SetFileAttributes, GetFileAttributesEx, FindFirstFileEx, FindNextFile,
 *   FindClose, CreateDirectory, RemoveDirectory;
 * - memory figures (Ralranor.Diagnostics: SystemMemoryObserver, DiscreteSystemMemoryObserver,
 *   SystemMemoryMonitor): GlobalMemoryStatus, from /proc/meminfo and this process's address space;
 * - GetLastError (Ralranor.Native.WinAPIException.CreateWithLastErrorCode);
 * - Windows CE stream devices (Ralranor.PowerManagement.PowerOffManagerNetCF opens the power
 *   manager service "PMX0:"): CreateFile of a name "XXXn:" loads the device's driver libXXX.so
 *   from beside this library, as CE's device manager loads a stream driver, and DeviceIoControl
 *   and CloseHandle go to its XXX_Init/XXX_Open/XXX_IOControl/XXX_Close. A driver calls this
 *   library's functions (events) directly.
 *
 * Strings come in as the C# side declares them: without CharSet, Mono passes UTF-8 (char *).
 * Backslashes in paths are taken as '/'. Share modes are not enforced (POSIX has none).
 * The last error: Mono reads errno after a call declared with SetLastError=true, so every
 * function here leaves the Win32 error code in errno (0 on success).
 * Event handles point at memory that starts with a 32-bit 0 and is never freed: Mono's
 * WaitHandle keeps NativeEvent's handle and leaves such memory alone when it closes it.
 * As on Windows, a handle fits into 32 bits (callers pass handles on as 32-bit values): events
 * lie in memory mapped below 2 GB.
 */
#define _GNU_SOURCE
#include <dirent.h>
#include <dlfcn.h>
#include <errno.h>
#include <fcntl.h>
#include <fnmatch.h>
#include <limits.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/mman.h>
#include <sys/resource.h>
#include <sys/stat.h>
#include <sys/types.h>
#include <time.h>
#include <unistd.h>

#define EXPORT __attribute__((visibility("default")))

typedef int32_t BOOL;
typedef uint32_t DWORD;

#define ERROR_SUCCESS               0
#define ERROR_INVALID_FUNCTION      1
#define ERROR_FILE_NOT_FOUND        2
#define ERROR_PATH_NOT_FOUND        3
#define ERROR_TOO_MANY_OPEN_FILES   4
#define ERROR_ACCESS_DENIED         5
#define ERROR_INVALID_HANDLE        6
#define ERROR_NOT_ENOUGH_MEMORY     8
#define ERROR_NOT_SAME_DEVICE       17
#define ERROR_NO_MORE_FILES         18
#define ERROR_WRITE_PROTECT         19
#define ERROR_GEN_FAILURE           31
#define ERROR_LOCK_VIOLATION        33
#define ERROR_FILE_EXISTS           80
#define ERROR_INVALID_PARAMETER     87
#define ERROR_DISK_FULL             112
#define ERROR_NEGATIVE_SEEK         131
#define ERROR_DIR_NOT_EMPTY         145
#define ERROR_ALREADY_EXISTS        183
#define ERROR_FILENAME_EXCED_RANGE  206
#define ERROR_DIRECTORY             267

#define WAIT_OBJECT_0               0
#define WAIT_TIMEOUT                258
#define WAIT_FAILED                 (-1)
#define INFINITE                    0xFFFFFFFFu
#define MAXIMUM_WAIT_OBJECTS        64
#define INVALID_HANDLE_VALUE        ((void *)(intptr_t)-1)
#define INVALID_FILE_ATTRIBUTES     0xFFFFFFFFu

#define GENERIC_READ                0x80000000u
#define GENERIC_WRITE               0x40000000u
#define CREATE_NEW                  1
#define CREATE_ALWAYS               2
#define OPEN_EXISTING               3
#define OPEN_ALWAYS                 4
#define TRUNCATE_EXISTING           5
#define FILE_FLAG_BACKUP_SEMANTICS  0x02000000u

#define FILE_ATTRIBUTE_READONLY     0x01u
#define FILE_ATTRIBUTE_HIDDEN       0x02u
#define FILE_ATTRIBUTE_DIRECTORY    0x10u
#define FILE_ATTRIBUTE_NORMAL       0x80u

/* Seconds between 1601-01-01 (FILETIME) and 1970-01-01 (Unix). */
#define FILETIME_UNIX_EPOCH         11644473600LL

static BOOL fail(int win32Error)
{
	errno = win32Error;
	return 0;
}

static BOOL ok(void)
{
	errno = ERROR_SUCCESS;
	return 1;
}

/* ---------------------------------------------------------------------------------------
 * Paths and error codes
 * ------------------------------------------------------------------------------------- */

/* A copy of the Windows path with '\' turned into '/'; the caller frees it. */
static char *to_posix_path(const char *path)
{
	char *p, *copy;

	if (path == NULL) return NULL;
	copy = strdup(path);
	if (copy == NULL) return NULL;
	for (p = copy; *p; p++)
	{
		if (*p == '\\') *p = '/';
	}
	return copy;
}

/* Whether the folder that holds the path exists: tells FILE_NOT_FOUND from PATH_NOT_FOUND. */
static int parent_exists(const char *posixPath)
{
	struct stat st;
	char *copy = strdup(posixPath);
	char *slash;
	int result;

	if (copy == NULL) return 0;
	/* trailing slashes belong to the name itself */
	while (strlen(copy) > 1 && copy[strlen(copy) - 1] == '/') copy[strlen(copy) - 1] = '\0';
	slash = strrchr(copy, '/');
	if (slash == NULL)
	{
		free(copy);
		return 1;
	}
	if (slash == copy) slash[1] = '\0';
	else *slash = '\0';
	result = (stat(copy, &st) == 0) && S_ISDIR(st.st_mode);
	free(copy);
	return result;
}

static int win32_error_from_errno(int err, const char *posixPath)
{
	switch (err)
	{
		case 0: return ERROR_SUCCESS;
		case ENOENT:
			return (posixPath != NULL && !parent_exists(posixPath)) ? ERROR_PATH_NOT_FOUND : ERROR_FILE_NOT_FOUND;
		case ENOTDIR: return ERROR_PATH_NOT_FOUND;
		case EACCES:
		case EPERM:
		case EISDIR: return ERROR_ACCESS_DENIED;
		case EROFS: return ERROR_WRITE_PROTECT;
		case EEXIST: return ERROR_FILE_EXISTS;
		case ENOTEMPTY: return ERROR_DIR_NOT_EMPTY;
		case ENAMETOOLONG: return ERROR_FILENAME_EXCED_RANGE;
		case ENOSPC:
		case EDQUOT: return ERROR_DISK_FULL;
		case EBADF: return ERROR_INVALID_HANDLE;
		case EINVAL: return ERROR_INVALID_PARAMETER;
		case EMFILE:
		case ENFILE: return ERROR_TOO_MANY_OPEN_FILES;
		case ENOMEM: return ERROR_NOT_ENOUGH_MEMORY;
		case EXDEV: return ERROR_NOT_SAME_DEVICE;
		case EIO: return ERROR_GEN_FAILURE;
		default: return ERROR_INVALID_FUNCTION;
	}
}

static BOOL fail_errno(const char *posixPath)
{
	return fail(win32_error_from_errno(errno, posixPath));
}

/* FILETIME: 100 ns ticks since 1601 (UTC), stored little-endian as 8 bytes. */
static void put_filetime(unsigned char *dest, const struct timespec *ts)
{
	int64_t ticks = ((int64_t)ts->tv_sec + FILETIME_UNIX_EPOCH) * 10000000LL + ts->tv_nsec / 100;
	memcpy(dest, &ticks, 8);
}

static void get_filetime(const unsigned char *src, struct timespec *ts)
{
	int64_t ticks;
	memcpy(&ticks, src, 8);
	ts->tv_sec = (time_t)(ticks / 10000000LL - FILETIME_UNIX_EPOCH);
	ts->tv_nsec = (long)(ticks % 10000000LL) * 100;
}

static DWORD attributes_from_stat(const char *name, const struct stat *st)
{
	DWORD attrs = 0;
	const char *base = strrchr(name, '/');

	base = (base != NULL) ? base + 1 : name;
	if (S_ISDIR(st->st_mode)) attrs |= FILE_ATTRIBUTE_DIRECTORY;
	if ((st->st_mode & (S_IWUSR | S_IWGRP | S_IWOTH)) == 0) attrs |= FILE_ATTRIBUTE_READONLY;
	if (base[0] == '.' && strcmp(base, ".") != 0 && strcmp(base, "..") != 0) attrs |= FILE_ATTRIBUTE_HIDDEN;
	return (attrs != 0) ? attrs : FILE_ATTRIBUTE_NORMAL;
}

/* WIN32_FILE_ATTRIBUTE_DATA and the head of WIN32_FIND_DATAA share this 36-byte layout:
 * attributes, creation, last access, last write time, size high, size low. */
static void put_attribute_data(unsigned char *dest, const char *name, const struct stat *st)
{
	DWORD attrs = attributes_from_stat(name, st);
	uint64_t size = S_ISDIR(st->st_mode) ? 0 : (uint64_t)st->st_size;
	DWORD high = (DWORD)(size >> 32), low = (DWORD)size;

	memcpy(dest, &attrs, 4);
	put_filetime(dest + 4, &st->st_ctim);
	put_filetime(dest + 12, &st->st_atim);
	put_filetime(dest + 20, &st->st_mtim);
	memcpy(dest + 28, &high, 4);
	memcpy(dest + 32, &low, 4);
}

/* ---------------------------------------------------------------------------------------
 * Events
 * ------------------------------------------------------------------------------------- */

typedef struct Event
{
	int32_t zero;           /* stays 0: Mono leaves a handle alone whose memory starts so */
	int32_t manualReset;
	int32_t signaled;
	int32_t closed;
	int32_t waiters;        /* threads waiting on it now */
	uint32_t pulses;        /* PulseEvent calls that found waiters */
	int32_t pulseWakes;     /* auto-reset: waiters a pulse may still wake */
	char *name;
	struct Event *next;
} Event;

static pthread_mutex_t g_eventLock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t g_eventChanged;
static pthread_once_t g_eventOnce = PTHREAD_ONCE_INIT;
static Event *g_events;     /* every event ever created; never freed */

static void init_events(void)
{
	pthread_condattr_t attr;
	pthread_condattr_init(&attr);
	pthread_condattr_setclock(&attr, CLOCK_MONOTONIC);
	pthread_cond_init(&g_eventChanged, &attr);
	pthread_condattr_destroy(&attr);
}

/* Called with g_eventLock held. */
static Event *find_event(void *handle)
{
	Event *e;
	for (e = g_events; e != NULL; e = e->next)
	{
		if ((void *)e == handle && !e->closed) return e;
	}
	return NULL;
}

/* Called with g_eventLock held. */
static int is_event_memory(void *handle)
{
	Event *e;
	for (e = g_events; e != NULL; e = e->next)
	{
		if ((void *)e == handle) return 1;
	}
	return 0;
}

/* Called with g_eventLock held: zeroed memory for an event, below 2 GB (MAP_32BIT), so that its
 * address fits into the 32 bits of a Windows handle. */
static Event *alloc_event(void)
{
	static unsigned char *arena;
	static size_t used, size;
	Event *e;

	if (arena == NULL || used + sizeof(Event) > size)
	{
		size = 64 * 1024;
		arena = (unsigned char *)mmap(NULL, size, PROT_READ | PROT_WRITE, MAP_PRIVATE | MAP_ANONYMOUS | MAP_32BIT, -1, 0);
		used = 0;
		if (arena == MAP_FAILED)
		{
			arena = NULL;
			return NULL;
		}
	}
	e = (Event *)(arena + used);
	used += (sizeof(Event) + 15) & ~(size_t)15;
	return e;
}

/* The first parameter stands where Windows takes the security attributes; the C# side passes 0. */
EXPORT void *CreateEvent(int reserved, BOOL manualReset, BOOL initialState, const char *name)
{
	Event *e;

	(void)reserved;
	pthread_once(&g_eventOnce, init_events);
	pthread_mutex_lock(&g_eventLock);
	if (name != NULL)
	{
		for (e = g_events; e != NULL; e = e->next)
		{
			if (!e->closed && e->name != NULL && strcmp(e->name, name) == 0)
			{
				pthread_mutex_unlock(&g_eventLock);
				errno = ERROR_ALREADY_EXISTS;
				return e;
			}
		}
	}
	e = alloc_event();
	if (e == NULL)
	{
		pthread_mutex_unlock(&g_eventLock);
		fail(ERROR_NOT_ENOUGH_MEMORY);
		return NULL;
	}
	e->manualReset = (manualReset != 0);
	e->signaled = (initialState != 0);
	e->name = (name != NULL) ? strdup(name) : NULL;
	e->next = g_events;
	g_events = e;
	pthread_mutex_unlock(&g_eventLock);
	ok();
	return e;
}

/* The name comes as UTF-16 (the C# side declares CharSet.Unicode); events keep UTF-8 names. */
EXPORT void *OpenEvent(DWORD desiredAccess, BOOL inheritHandle, const uint16_t *name)
{
	char utf8[1024];
	size_t n = 0;
	Event *e;

	(void)desiredAccess; (void)inheritHandle;
	if (name == NULL)
	{
		fail(ERROR_INVALID_PARAMETER);
		return NULL;
	}
	for (; *name != 0 && n + 4 < sizeof(utf8); name++)
	{
		uint32_t c = *name;
		if (c >= 0xD800 && c < 0xDC00 && name[1] >= 0xDC00 && name[1] < 0xE000)
		{
			c = 0x10000 + ((c - 0xD800) << 10) + (name[1] - 0xDC00);
			name++;
		}
		if (c < 0x80) utf8[n++] = (char)c;
		else if (c < 0x800) { utf8[n++] = (char)(0xC0 | (c >> 6)); utf8[n++] = (char)(0x80 | (c & 0x3F)); }
		else if (c < 0x10000) { utf8[n++] = (char)(0xE0 | (c >> 12)); utf8[n++] = (char)(0x80 | ((c >> 6) & 0x3F)); utf8[n++] = (char)(0x80 | (c & 0x3F)); }
		else { utf8[n++] = (char)(0xF0 | (c >> 18)); utf8[n++] = (char)(0x80 | ((c >> 12) & 0x3F)); utf8[n++] = (char)(0x80 | ((c >> 6) & 0x3F)); utf8[n++] = (char)(0x80 | (c & 0x3F)); }
	}
	utf8[n] = 0;

	pthread_once(&g_eventOnce, init_events);
	pthread_mutex_lock(&g_eventLock);
	for (e = g_events; e != NULL; e = e->next)
	{
		if (!e->closed && e->name != NULL && strcmp(e->name, utf8) == 0)
		{
			pthread_mutex_unlock(&g_eventLock);
			ok();
			return e;
		}
	}
	pthread_mutex_unlock(&g_eventLock);
	fail(ERROR_FILE_NOT_FOUND);
	return NULL;
}

EXPORT BOOL SetEvent(void *handle)
{
	Event *e;

	pthread_once(&g_eventOnce, init_events);
	pthread_mutex_lock(&g_eventLock);
	e = find_event(handle);
	if (e == NULL)
	{
		pthread_mutex_unlock(&g_eventLock);
		return fail(ERROR_INVALID_HANDLE);
	}
	e->signaled = 1;
	pthread_cond_broadcast(&g_eventChanged);
	pthread_mutex_unlock(&g_eventLock);
	return ok();
}

EXPORT BOOL ResetEvent(void *handle)
{
	Event *e;

	pthread_once(&g_eventOnce, init_events);
	pthread_mutex_lock(&g_eventLock);
	e = find_event(handle);
	if (e == NULL)
	{
		pthread_mutex_unlock(&g_eventLock);
		return fail(ERROR_INVALID_HANDLE);
	}
	e->signaled = 0;
	pthread_mutex_unlock(&g_eventLock);
	return ok();
}

EXPORT BOOL PulseEvent(void *handle)
{
	Event *e;

	pthread_once(&g_eventOnce, init_events);
	pthread_mutex_lock(&g_eventLock);
	e = find_event(handle);
	if (e == NULL)
	{
		pthread_mutex_unlock(&g_eventLock);
		return fail(ERROR_INVALID_HANDLE);
	}
	if (e->waiters > 0)
	{
		e->pulses++;
		if (!e->manualReset && e->pulseWakes < e->waiters) e->pulseWakes++;
		pthread_cond_broadcast(&g_eventChanged);
	}
	e->signaled = 0;
	pthread_mutex_unlock(&g_eventLock);
	return ok();
}

/* Not a Windows function: the number of threads waiting on an event now, for the stand-in drivers
 * (the power manager waits until every power-off notification waits before it pulses). */
EXPORT int EventWaiters(void *handle)
{
	Event *e;
	int waiters;

	pthread_once(&g_eventOnce, init_events);
	pthread_mutex_lock(&g_eventLock);
	e = find_event(handle);
	waiters = (e != NULL) ? e->waiters : 0;
	pthread_mutex_unlock(&g_eventLock);
	return waiters;
}

/* Called with g_eventLock held: the index of the satisfied wait, consuming auto-reset
 * signals, or -1 while the condition does not hold. A pulse since the wait began (entered)
 * satisfies a wait for any one event: every waiter of a manual-reset event, one of an
 * auto-reset event. */
static int try_satisfy(Event **events, const uint32_t *entered, int count, int waitAll)
{
	int i;

	if (waitAll)
	{
		for (i = 0; i < count; i++)
		{
			if (!events[i]->signaled) return -1;
		}
		for (i = 0; i < count; i++)
		{
			if (!events[i]->manualReset) events[i]->signaled = 0;
		}
		return 0;
	}
	for (i = 0; i < count; i++)
	{
		if (events[i]->signaled)
		{
			if (!events[i]->manualReset) events[i]->signaled = 0;
			return i;
		}
		if (events[i]->pulses != entered[i])
		{
			if (events[i]->manualReset) return i;
			if (events[i]->pulseWakes > 0)
			{
				events[i]->pulseWakes--;
				return i;
			}
		}
	}
	return -1;
}

static int wait_events(int count, void **handles, int waitAll, DWORD milliseconds)
{
	Event *events[MAXIMUM_WAIT_OBJECTS];
	uint32_t entered[MAXIMUM_WAIT_OBJECTS];
	struct timespec deadline;
	int i, index;

	if (count < 1 || count > MAXIMUM_WAIT_OBJECTS || handles == NULL)
	{
		fail(ERROR_INVALID_PARAMETER);
		return WAIT_FAILED;
	}
	pthread_once(&g_eventOnce, init_events);
	if (milliseconds != INFINITE)
	{
		clock_gettime(CLOCK_MONOTONIC, &deadline);
		deadline.tv_sec += milliseconds / 1000;
		deadline.tv_nsec += (long)(milliseconds % 1000) * 1000000L;
		if (deadline.tv_nsec >= 1000000000L)
		{
			deadline.tv_sec++;
			deadline.tv_nsec -= 1000000000L;
		}
	}
	pthread_mutex_lock(&g_eventLock);
	for (i = 0; i < count; i++)
	{
		events[i] = find_event(handles[i]);
		if (events[i] == NULL)
		{
			pthread_mutex_unlock(&g_eventLock);
			fail(ERROR_INVALID_HANDLE);
			return WAIT_FAILED;
		}
	}
	for (i = 0; i < count; i++)
	{
		entered[i] = events[i]->pulses;
		events[i]->waiters++;
	}
	for (;;)
	{
		index = try_satisfy(events, entered, count, waitAll);
		if (index >= 0) break;
		if (milliseconds == 0)
		{
			index = WAIT_TIMEOUT;
			break;
		}
		if (milliseconds == INFINITE)
		{
			pthread_cond_wait(&g_eventChanged, &g_eventLock);
		}
		else if (pthread_cond_timedwait(&g_eventChanged, &g_eventLock, &deadline) == ETIMEDOUT)
		{
			index = try_satisfy(events, entered, count, waitAll);
			if (index < 0) index = WAIT_TIMEOUT;
			break;
		}
	}
	for (i = 0; i < count; i++)
	{
		events[i]->waiters--;
		if (events[i]->pulseWakes > events[i]->waiters) events[i]->pulseWakes = events[i]->waiters;
	}
	pthread_mutex_unlock(&g_eventLock);
	errno = ERROR_SUCCESS;
	return (index == WAIT_TIMEOUT) ? WAIT_TIMEOUT : WAIT_OBJECT_0 + index;
}

EXPORT int WaitForSingleObject(void *handle, DWORD milliseconds)
{
	return wait_events(1, &handle, 0, milliseconds);
}

EXPORT int WaitForMultipleObjects(int count, void **handles, BOOL waitAll, DWORD milliseconds)
{
	return wait_events(count, handles, waitAll != 0, milliseconds);
}

static int close_device_handle(void *handle);

/* Events and files share CloseHandle: an event is known by its address, a file handle is
 * the descriptor that CreateFile returned. */
EXPORT BOOL CloseHandle(void *handle)
{
	intptr_t fd = (intptr_t)handle;

	pthread_mutex_lock(&g_eventLock);
	if (is_event_memory(handle))
	{
		Event *e = (Event *)handle;
		int wasOpen = !e->closed;
		e->closed = 1;
		free(e->name);
		e->name = NULL;
		pthread_mutex_unlock(&g_eventLock);
		return wasOpen ? ok() : fail(ERROR_INVALID_HANDLE);
	}
	pthread_mutex_unlock(&g_eventLock);

	if (close_device_handle(handle)) return ok();
	if (fd <= 0 || fd > INT_MAX) return fail(ERROR_INVALID_HANDLE);
	if (close((int)fd) != 0) return fail_errno(NULL);
	return ok();
}

/* ---------------------------------------------------------------------------------------
 * Windows CE stream devices
 * ------------------------------------------------------------------------------------- */

/* A loaded driver: one per device name ("PMX0:"), initialised once. */
typedef struct Device
{
	char name[8];
	void *deviceContext;
	void *(*open)(void *deviceContext, DWORD access, DWORD shareMode);
	BOOL (*ioControl)(void *openContext, DWORD code, unsigned char *in, DWORD inSize,
		unsigned char *out, DWORD outSize, DWORD *actualOut);
	BOOL (*close)(void *openContext);
	struct Device *next;
} Device;

/* An open device: the handle is a descriptor of /dev/null, so that it is unique among files. */
typedef struct DeviceHandle
{
	int fd;
	Device *device;
	void *openContext;
	struct DeviceHandle *next;
} DeviceHandle;

static pthread_mutex_t g_deviceLock = PTHREAD_MUTEX_INITIALIZER;
static Device *g_devices;
static DeviceHandle *g_deviceHandles;

/* "XXXn:": three capital letters, a digit, a colon. */
static int is_device_name(const char *name)
{
	return name != NULL && strlen(name) == 5 && name[0] >= 'A' && name[0] <= 'Z' && name[1] >= 'A' && name[1] <= 'Z'
		&& name[2] >= 'A' && name[2] <= 'Z' && name[3] >= '0' && name[3] <= '9' && name[4] == ':';
}

/* Called with g_deviceLock held: the device, its driver loaded and initialised on first use. */
static Device *load_device(const char *name)
{
	Dl_info self;
	char path[PATH_MAX], symbol[32];
	const char *slash;
	void *library;
	void *(*init)(const char *);
	Device *d;

	for (d = g_devices; d != NULL; d = d->next)
	{
		if (strcmp(d->name, name) == 0) return d;
	}
	if (dladdr((void *)load_device, &self) == 0 || self.dli_fname == NULL) return NULL;
	/* The driver calls this library's functions: make them visible to it. */
	dlopen(self.dli_fname, RTLD_NOW | RTLD_NOLOAD | RTLD_GLOBAL);
	slash = strrchr(self.dli_fname, '/');
	snprintf(path, sizeof(path), "%.*slib%.3s.so", slash != NULL ? (int)(slash - self.dli_fname + 1) : 0, self.dli_fname, name);
	library = dlopen(path, RTLD_NOW);
	if (library == NULL) return NULL;
	d = (Device *)calloc(1, sizeof(Device));
	if (d == NULL) return NULL;
	snprintf(symbol, sizeof(symbol), "%.3s_Init", name);
	init = (void *(*)(const char *))dlsym(library, symbol);
	snprintf(symbol, sizeof(symbol), "%.3s_Open", name);
	d->open = (void *(*)(void *, DWORD, DWORD))dlsym(library, symbol);
	snprintf(symbol, sizeof(symbol), "%.3s_IOControl", name);
	d->ioControl = (BOOL (*)(void *, DWORD, unsigned char *, DWORD, unsigned char *, DWORD, DWORD *))dlsym(library, symbol);
	snprintf(symbol, sizeof(symbol), "%.3s_Close", name);
	d->close = (BOOL (*)(void *))dlsym(library, symbol);
	if (init == NULL || d->open == NULL || d->ioControl == NULL || d->close == NULL
		|| (d->deviceContext = init(name)) == NULL)
	{
		free(d);
		return NULL;
	}
	strcpy(d->name, name);
	d->next = g_devices;
	g_devices = d;
	return d;
}

static int open_device(const char *name, DWORD desiredAccess, DWORD shareMode)
{
	Device *d;
	DeviceHandle *h;
	void *openContext;
	int fd;

	pthread_mutex_lock(&g_deviceLock);
	d = load_device(name);
	if (d == NULL)
	{
		pthread_mutex_unlock(&g_deviceLock);
		fail(ERROR_FILE_NOT_FOUND);
		return -1;
	}
	openContext = d->open(d->deviceContext, desiredAccess, shareMode);
	h = (DeviceHandle *)calloc(1, sizeof(DeviceHandle));
	fd = (openContext != NULL && h != NULL) ? open("/dev/null", O_RDONLY | O_CLOEXEC) : -1;
	if (fd < 0)
	{
		if (openContext != NULL) d->close(openContext);
		free(h);
		pthread_mutex_unlock(&g_deviceLock);
		fail(ERROR_GEN_FAILURE);
		return -1;
	}
	h->fd = fd;
	h->device = d;
	h->openContext = openContext;
	h->next = g_deviceHandles;
	g_deviceHandles = h;
	pthread_mutex_unlock(&g_deviceLock);
	ok();
	return fd;
}

/* Called with g_deviceLock held. */
static DeviceHandle *find_device_handle(void *handle)
{
	DeviceHandle *h;
	for (h = g_deviceHandles; h != NULL; h = h->next)
	{
		if ((intptr_t)h->fd == (intptr_t)handle) return h;
	}
	return NULL;
}

/* Closes an open device (its driver's XXX_Close); 0 if the handle is none. */
static int close_device_handle(void *handle)
{
	DeviceHandle **link, *h;

	pthread_mutex_lock(&g_deviceLock);
	for (link = &g_deviceHandles; *link != NULL; link = &(*link)->next)
	{
		if ((intptr_t)(*link)->fd == (intptr_t)handle)
		{
			h = *link;
			*link = h->next;
			pthread_mutex_unlock(&g_deviceLock);
			h->device->close(h->openContext);
			close(h->fd);
			free(h);
			return 1;
		}
	}
	pthread_mutex_unlock(&g_deviceLock);
	return 0;
}

/* The driver does the work (and leaves its error in errno); a handle of no device fails. */
EXPORT int DeviceIoControl(void *handle, int ioControlCode, unsigned char *inBuffer, int inSize,
	unsigned char *outBuffer, int outSize, int *bytesReturned, void *overlapped)
{
	DeviceHandle *h;
	DWORD actual = 0;
	BOOL result;

	(void)overlapped;
	pthread_mutex_lock(&g_deviceLock);
	h = find_device_handle(handle);
	pthread_mutex_unlock(&g_deviceLock);
	if (h == NULL) return fail(ERROR_INVALID_HANDLE);
	errno = 0;
	result = h->device->ioControl(h->openContext, (DWORD)ioControlCode, inBuffer, (DWORD)inSize,
		outBuffer, (DWORD)outSize, &actual);
	if (bytesReturned != NULL) *bytesReturned = (int)actual;
	if (result) ok();
	else if (errno == 0) errno = ERROR_GEN_FAILURE;
	return result ? 1 : 0;
}

/* ---------------------------------------------------------------------------------------
 * Files
 * ------------------------------------------------------------------------------------- */

EXPORT int CreateFile(const char *fileName, DWORD desiredAccess, DWORD shareMode, void *securityAttributes,
	DWORD creationDisposition, DWORD flagsAndAttributes, int templateFile)
{
	char *path;
	struct stat st;
	int flags, fd;

	(void)securityAttributes; (void)templateFile;
	if (is_device_name(fileName)) return open_device(fileName, desiredAccess, shareMode);
	path = to_posix_path(fileName);
	if (path == NULL)
	{
		fail(ERROR_INVALID_PARAMETER);
		return -1;
	}

	if ((desiredAccess & GENERIC_READ) && (desiredAccess & GENERIC_WRITE)) flags = O_RDWR;
	else if (desiredAccess & GENERIC_WRITE) flags = O_WRONLY;
	else flags = O_RDONLY;

	switch (creationDisposition)
	{
		case CREATE_NEW: flags |= O_CREAT | O_EXCL; break;
		case CREATE_ALWAYS: flags |= O_CREAT | O_TRUNC; break;
		case OPEN_EXISTING: break;
		case OPEN_ALWAYS: flags |= O_CREAT; break;
		case TRUNCATE_EXISTING: flags |= O_TRUNC; break;
		default:
			free(path);
			fail(ERROR_INVALID_PARAMETER);
			return -1;
	}

	/* A folder opens only with FILE_FLAG_BACKUP_SEMANTICS (to set its times), and then read-only. */
	if (stat(path, &st) == 0 && S_ISDIR(st.st_mode))
	{
		if ((flagsAndAttributes & FILE_FLAG_BACKUP_SEMANTICS) == 0)
		{
			free(path);
			fail(ERROR_ACCESS_DENIED);
			return -1;
		}
		flags = O_RDONLY | O_DIRECTORY;
	}

	fd = open(path, flags | O_CLOEXEC, 0666);
	if (fd < 0)
	{
		fail_errno(path);
		free(path);
		return -1;
	}
	free(path);
	ok();
	return fd;
}

EXPORT BOOL ReadFile(void *handle, unsigned char *buffer, int count, int *bytesRead, void *overlapped)
{
	int fd = (int)(intptr_t)handle;
	int total = 0;

	(void)overlapped;
	if (bytesRead != NULL) *bytesRead = 0;
	if (count < 0) return fail(ERROR_INVALID_PARAMETER);
	while (total < count)
	{
		ssize_t n = read(fd, buffer + total, (size_t)(count - total));
		if (n < 0)
		{
			if (errno == EINTR) continue;
			return fail_errno(NULL);
		}
		if (n == 0) break;  /* end of file: success with fewer bytes */
		total += (int)n;
	}
	if (bytesRead != NULL) *bytesRead = total;
	return ok();
}

EXPORT BOOL WriteFile(void *handle, const unsigned char *buffer, int count, int *bytesWritten, void *overlapped)
{
	int fd = (int)(intptr_t)handle;
	int total = 0;

	(void)overlapped;
	if (bytesWritten != NULL) *bytesWritten = 0;
	if (count < 0) return fail(ERROR_INVALID_PARAMETER);
	while (total < count)
	{
		ssize_t n = write(fd, buffer + total, (size_t)(count - total));
		if (n < 0)
		{
			if (errno == EINTR) continue;
			if (bytesWritten != NULL) *bytesWritten = total;
			return fail_errno(NULL);
		}
		total += (int)n;
	}
	if (bytesWritten != NULL) *bytesWritten = total;
	return ok();
}

EXPORT BOOL SetFilePointerEx(void *handle, int64_t distance, int64_t *newPosition, int moveMethod)
{
	int whence;
	off_t result;

	switch (moveMethod)
	{
		case 0: whence = SEEK_SET; break;
		case 1: whence = SEEK_CUR; break;
		case 2: whence = SEEK_END; break;
		default: return fail(ERROR_INVALID_PARAMETER);
	}
	result = lseek((int)(intptr_t)handle, (off_t)distance, whence);
	if (result < 0) return (errno == EINVAL) ? fail(ERROR_NEGATIVE_SEEK) : fail_errno(NULL);
	if (newPosition != NULL) *newPosition = (int64_t)result;
	return ok();
}

EXPORT DWORD GetFileSize(void *handle, DWORD *fileSizeHigh)
{
	struct stat st;

	if (fstat((int)(intptr_t)handle, &st) != 0)
	{
		fail_errno(NULL);
		return 0xFFFFFFFFu;
	}
	if (fileSizeHigh != NULL) *fileSizeHigh = (DWORD)((uint64_t)st.st_size >> 32);
	ok();
	return (DWORD)st.st_size;
}

EXPORT BOOL SetEndOfFile(void *handle)
{
	int fd = (int)(intptr_t)handle;
	off_t position = lseek(fd, 0, SEEK_CUR);

	if (position < 0 || ftruncate(fd, position) != 0) return fail_errno(NULL);
	return ok();
}

EXPORT BOOL FlushFileBuffers(void *handle)
{
	if (fsync((int)(intptr_t)handle) != 0) return fail_errno(NULL);
	return ok();
}

/* A byte range locked through one handle refuses an overlapping lock through any other handle
 * (open file description locks: per handle, as on Windows) until it is unlocked. */
static BOOL lock_range(void *handle, short type, DWORD offsetLow, DWORD offsetHigh, DWORD lengthLow, DWORD lengthHigh)
{
	struct flock range;

	memset(&range, 0, sizeof(range));
	range.l_type = type;
	range.l_whence = SEEK_SET;
	range.l_start = (off_t)(((uint64_t)offsetHigh << 32) | offsetLow);
	range.l_len = (off_t)(((uint64_t)lengthHigh << 32) | lengthLow);
	if (range.l_len == 0) return ok();  /* no byte locked, as on Windows */
	if (fcntl((int)(intptr_t)handle, F_OFD_SETLK, &range) == 0) return ok();
	return (errno == EACCES || errno == EAGAIN) ? fail(ERROR_LOCK_VIOLATION) : fail_errno(NULL);
}

/* A handle opened for reading only takes a read lock (POSIX writes no lock through it): a write
 * lock refuses it and it refuses a write lock, but two such handles don't refuse each other. */
EXPORT BOOL LockFile(void *handle, DWORD offsetLow, DWORD offsetHigh, DWORD lengthLow, DWORD lengthHigh)
{
	int mode = fcntl((int)(intptr_t)handle, F_GETFL);

	if (mode < 0) return fail(ERROR_INVALID_HANDLE);
	return lock_range(handle, (mode & O_ACCMODE) == O_RDONLY ? F_RDLCK : F_WRLCK, offsetLow, offsetHigh, lengthLow, lengthHigh);
}

EXPORT BOOL UnlockFile(void *handle, DWORD offsetLow, DWORD offsetHigh, DWORD lengthLow, DWORD lengthHigh)
{
	return lock_range(handle, F_UNLCK, offsetLow, offsetHigh, lengthLow, lengthHigh);
}

/* Each time may be NULL: that one stays as it is. The creation time has no POSIX match. */
EXPORT BOOL SetFileTime(void *handle, const unsigned char *creationTime, const unsigned char *lastAccessTime,
	const unsigned char *lastWriteTime)
{
	struct timespec times[2];

	(void)creationTime;
	times[0].tv_sec = 0;
	times[0].tv_nsec = UTIME_OMIT;
	times[1] = times[0];
	if (lastAccessTime != NULL) get_filetime(lastAccessTime, &times[0]);
	if (lastWriteTime != NULL) get_filetime(lastWriteTime, &times[1]);
	if (futimens((int)(intptr_t)handle, times) != 0) return fail_errno(NULL);
	return ok();
}

EXPORT BOOL DeleteFile(const char *fileName)
{
	char *path = to_posix_path(fileName);
	BOOL result;

	if (path == NULL) return fail(ERROR_INVALID_PARAMETER);
	result = (unlink(path) == 0) ? ok() : fail_errno(path);
	free(path);
	return result;
}

/* Like Windows, MoveFile does not replace an existing target. */
EXPORT BOOL MoveFile(const char *existingFileName, const char *newFileName)
{
	char *from = to_posix_path(existingFileName);
	char *to = to_posix_path(newFileName);
	struct stat st;
	BOOL result;

	if (from == NULL || to == NULL) result = fail(ERROR_INVALID_PARAMETER);
	else if (lstat(from, &st) != 0) result = fail_errno(from);
	else if (lstat(to, &st) == 0) result = fail(ERROR_ALREADY_EXISTS);
	else result = (rename(from, to) == 0) ? ok() : fail_errno(to);
	free(from);
	free(to);
	return result;
}

EXPORT DWORD GetFileAttributes(const char *fileName)
{
	char *path = to_posix_path(fileName);
	struct stat st;
	DWORD attrs;

	if (path == NULL)
	{
		fail(ERROR_INVALID_PARAMETER);
		return INVALID_FILE_ATTRIBUTES;
	}
	if (stat(path, &st) != 0)
	{
		fail_errno(path);
		free(path);
		return INVALID_FILE_ATTRIBUTES;
	}
	attrs = attributes_from_stat(path, &st);
	free(path);
	ok();
	return attrs;
}

/* Only the read-only attribute has a POSIX match: it takes away or gives back write access. */
EXPORT BOOL SetFileAttributes(const char *fileName, DWORD attributes)
{
	char *path = to_posix_path(fileName);
	struct stat st;
	mode_t mode;
	BOOL result;

	if (path == NULL) return fail(ERROR_INVALID_PARAMETER);
	if (stat(path, &st) != 0)
	{
		result = fail_errno(path);
	}
	else
	{
		mode = st.st_mode & 07777;
		if (attributes & FILE_ATTRIBUTE_READONLY) mode &= ~(mode_t)(S_IWUSR | S_IWGRP | S_IWOTH);
		else mode |= S_IWUSR;
		result = (chmod(path, mode) == 0) ? ok() : fail_errno(path);
	}
	free(path);
	return result;
}

EXPORT BOOL GetFileAttributesEx(const char *fileName, int infoLevel, unsigned char *fileInformation)
{
	char *path = to_posix_path(fileName);
	struct stat st;
	BOOL result;

	if (path == NULL || infoLevel != 0 || fileInformation == NULL)
	{
		free(path);
		return fail(ERROR_INVALID_PARAMETER);
	}
	if (stat(path, &st) != 0)
	{
		result = fail_errno(path);
	}
	else
	{
		put_attribute_data(fileInformation, path, &st);
		result = ok();
	}
	free(path);
	return result;
}

/* ---------------------------------------------------------------------------------------
 * Directory search and folders
 * ------------------------------------------------------------------------------------- */

/* WIN32_FIND_DATAA as Ralranor reads it: the 36-byte head, 8 reserved bytes, then the name
 * (260 bytes) and the short name (14 bytes): 318 bytes. */
#define FIND_DATA_NAME_OFFSET   44
#define FIND_DATA_NAME_LENGTH   260
#define FIND_DATA_LENGTH        318

typedef struct Search
{
	int32_t zero;
	DIR *dir;
	char *pattern;
} Search;

/* Fills the find data with the next entry that matches, or returns 0 at the end. */
static int next_match(Search *search, unsigned char *findData)
{
	struct dirent *entry;
	struct stat st;

	while ((entry = readdir(search->dir)) != NULL)
	{
		if (fnmatch(search->pattern, entry->d_name, FNM_CASEFOLD) != 0) continue;
		if (fstatat(dirfd(search->dir), entry->d_name, &st, 0) != 0) continue;
		memset(findData, 0, FIND_DATA_LENGTH);
		put_attribute_data(findData, entry->d_name, &st);
		strncpy((char *)findData + FIND_DATA_NAME_OFFSET, entry->d_name, FIND_DATA_NAME_LENGTH - 1);
		return 1;
	}
	return 0;
}

EXPORT void *FindFirstFileEx(const char *fileName, int infoLevel, unsigned char *findData, int searchOp,
	void *searchFilter, int additionalFlags)
{
	char *path = to_posix_path(fileName);
	char *slash, *directory;
	const char *pattern;
	Search *search;

	(void)infoLevel; (void)searchOp; (void)searchFilter; (void)additionalFlags;
	if (path == NULL || findData == NULL)
	{
		free(path);
		fail(ERROR_INVALID_PARAMETER);
		return INVALID_HANDLE_VALUE;
	}
	slash = strrchr(path, '/');
	if (slash == NULL)
	{
		directory = strdup(".");
		pattern = path;
	}
	else
	{
		*slash = '\0';
		directory = strdup(slash == path ? "/" : path);
		pattern = slash + 1;
	}
	if (*pattern == '\0')
	{
		free(directory);
		free(path);
		fail(ERROR_FILE_NOT_FOUND);
		return INVALID_HANDLE_VALUE;
	}

	search = (Search *)calloc(1, sizeof(Search));
	if (search == NULL || directory == NULL)
	{
		free(search);
		free(directory);
		free(path);
		fail(ERROR_NOT_ENOUGH_MEMORY);
		return INVALID_HANDLE_VALUE;
	}
	/* "*.*" matches every name on Windows, also names without a dot */
	search->pattern = strdup(strcmp(pattern, "*.*") == 0 ? "*" : pattern);
	search->dir = opendir(directory);
	if (search->dir == NULL)
	{
		int err = errno;
		fail((err == ENOENT || err == ENOTDIR) ? ERROR_PATH_NOT_FOUND : win32_error_from_errno(err, directory));
		free(search->pattern);
		free(search);
		free(directory);
		free(path);
		return INVALID_HANDLE_VALUE;
	}
	free(directory);
	free(path);
	if (!next_match(search, findData))
	{
		closedir(search->dir);
		free(search->pattern);
		free(search);
		fail(ERROR_FILE_NOT_FOUND);
		return INVALID_HANDLE_VALUE;
	}
	ok();
	return search;
}

EXPORT BOOL FindNextFile(void *handle, unsigned char *findData)
{
	Search *search = (Search *)handle;

	if (search == NULL || handle == INVALID_HANDLE_VALUE || findData == NULL) return fail(ERROR_INVALID_HANDLE);
	if (!next_match(search, findData)) return fail(ERROR_NO_MORE_FILES);
	return ok();
}

EXPORT BOOL FindClose(void *handle)
{
	Search *search = (Search *)handle;

	if (search == NULL || handle == INVALID_HANDLE_VALUE) return fail(ERROR_INVALID_HANDLE);
	closedir(search->dir);
	free(search->pattern);
	free(search);
	return ok();
}

EXPORT BOOL CreateDirectory(const char *pathName, void *securityAttributes)
{
	char *path = to_posix_path(pathName);
	BOOL result;

	(void)securityAttributes;
	if (path == NULL) return fail(ERROR_INVALID_PARAMETER);
	if (mkdir(path, 0777) == 0) result = ok();
	else if (errno == EEXIST) result = fail(ERROR_ALREADY_EXISTS);
	else if (errno == ENOENT) result = fail(ERROR_PATH_NOT_FOUND);
	else result = fail_errno(path);
	free(path);
	return result;
}

EXPORT BOOL RemoveDirectory(const char *pathName)
{
	char *path = to_posix_path(pathName);
	BOOL result;

	if (path == NULL) return fail(ERROR_INVALID_PARAMETER);
	if (rmdir(path) == 0) result = ok();
	else if (errno == EEXIST || errno == ENOTEMPTY) result = fail(ERROR_DIR_NOT_EMPTY);
	else if (errno == ENOTDIR && parent_exists(path)) result = fail(ERROR_DIRECTORY);
	else result = fail_errno(path);
	free(path);
	return result;
}

/* ---------------------------------------------------------------------------------------
 * Last error
 * ------------------------------------------------------------------------------------- */

/* The calling thread's last error: errno, where every function of this library (and of the
 * other stand-ins) leaves it. */
EXPORT DWORD GetLastError(void)
{
	return (DWORD)errno;
}

/* ---------------------------------------------------------------------------------------
 * Memory
 * ------------------------------------------------------------------------------------- */

/* MEMORYSTATUS as the C# side declares it: eight 32-bit fields. */
typedef struct
{
	DWORD dwLength;
	DWORD dwMemoryLoad;
	DWORD dwTotalPhys;
	DWORD dwAvailPhys;
	DWORD dwTotalPageFile;
	DWORD dwAvailPageFile;
	DWORD dwTotalVirtual;
	DWORD dwAvailVirtual;
} MEMORYSTATUS;

/* A value of /proc/meminfo or /proc/self/status in bytes (the files give kB); 0 if missing. */
static uint64_t proc_kb_value(const char *file, const char *key)
{
	char line[256];
	size_t keyLength = strlen(key);
	uint64_t value = 0;
	FILE *f = fopen(file, "r");

	if (f == NULL) return 0;
	while (fgets(line, sizeof(line), f) != NULL)
	{
		if (strncmp(line, key, keyLength) == 0 && line[keyLength] == ':')
		{
			value = strtoull(line + keyLength + 1, NULL, 10) * 1024;
			break;
		}
	}
	fclose(f);
	return value;
}

/* Like GlobalMemoryStatus with 32-bit fields: a figure above 4 GB is reported as 0xFFFFFFFF. */
static DWORD clamp_dword(uint64_t value)
{
	return value > 0xFFFFFFFFu ? 0xFFFFFFFFu : (DWORD)value;
}

/* Physical memory: MemTotal and MemAvailable; the page file is RAM plus swap, as Windows'
 * commit limit; the virtual figures are this process's address space (its RLIMIT_AS, else
 * the 47-bit user space of x86-64) and what its VmSize leaves of it. */
EXPORT void GlobalMemoryStatus(MEMORYSTATUS *status)
{
	uint64_t totalPhys = proc_kb_value("/proc/meminfo", "MemTotal");
	uint64_t availPhys = proc_kb_value("/proc/meminfo", "MemAvailable");
	uint64_t totalSwap = proc_kb_value("/proc/meminfo", "SwapTotal");
	uint64_t freeSwap = proc_kb_value("/proc/meminfo", "SwapFree");
	uint64_t usedVirtual = proc_kb_value("/proc/self/status", "VmSize");
	uint64_t totalVirtual = (uint64_t)1 << 47;
	struct rlimit limit;

	if (getrlimit(RLIMIT_AS, &limit) == 0 && limit.rlim_cur != RLIM_INFINITY) totalVirtual = limit.rlim_cur;

	status->dwLength = sizeof(MEMORYSTATUS);
	status->dwMemoryLoad = totalPhys == 0 ? 0 : (DWORD)((totalPhys - availPhys) * 100 / totalPhys);
	status->dwTotalPhys = clamp_dword(totalPhys);
	status->dwAvailPhys = clamp_dword(availPhys);
	status->dwTotalPageFile = clamp_dword(totalPhys + totalSwap);
	status->dwAvailPageFile = clamp_dword(availPhys + freeSwap);
	status->dwTotalVirtual = clamp_dword(totalVirtual);
	status->dwAvailVirtual = clamp_dword(totalVirtual > usedVirtual ? totalVirtual - usedVirtual : 0);
	ok();
}
