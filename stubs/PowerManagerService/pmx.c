/*
 * pmx.c: stand-in for the device's power manager service, the Windows CE stream driver "PMX0:"
 * that Ralranor.PowerManagement.PowerOffManagerNetCF talks to (a part of the device's system
 * software, not of this program, that can't be had here).
 *
 * Built by the build (Ralranor.csproj) with gcc into libPMX.so beside libkernel32.so; the
 * kernel32 stand-in loads it when "PMX0:" is opened (CreateFile) and hands DeviceIoControl and
 * CloseHandle to PMX_IOControl and PMX_Close. Its events are the kernel32 stand-in's.
 *
 * What it does, for the IOCTLs the manager sends (buffers as PowerManagement/Structs lay them
 * out: an access-handle struct, then the request's struct):
 * - applications register (an access handle per registration) and may register a power-on and
 *   an inactivity event of their own;
 * - inactivity: once the idle timeout (seconds) has passed since it was set or last reset
 *   (SET/RESET_IDLE_TIMEOUT) while the service is enabled, it signals the global event
 *   "POWER_WATCHER_EVENT_INACTIVITY" and each application's inactivity event, once per idle
 *   period;
 * - power off (POWER_OFF), refused while an application forbids it (SET_PERMIT_POWER_OFF;
 *   FORCE_PERMIT_POWER_OFF lifts every ban): once the worker of every registered power-off
 *   notification waits on "POWER_WATCHER_EVENT_POWER_DOWN", pulses it once, so that each
 *   notification is handled once, and waits, up to the longest timeout the notifications gave,
 *   until the notifications' handled events (named by the service at registration) have all
 *   answered. This machine is not switched off: the sequence ends as a resume does, with
 *   "POWER_WATCHER_EVENT_POWER_ON" and each application's power-on event signalled.
 * The power-down event is manual-reset (a pulse wakes every waiter), the other global events are
 * auto-reset (one signal wakes one waiter). Configuration, device lock and auto power off are not
 * served (ERROR_NOT_SUPPORTED).
 */
#define _GNU_SOURCE
#include <errno.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <unistd.h>

#define EXPORT __attribute__((visibility("default")))

typedef int32_t BOOL;
typedef uint32_t DWORD;

/* The kernel32 stand-in's events. */
extern void *CreateEvent(int reserved, BOOL manualReset, BOOL initialState, const char *name);
extern BOOL SetEvent(void *handle);
extern BOOL PulseEvent(void *handle);
extern int EventWaiters(void *handle);
extern int WaitForMultipleObjects(int count, void **handles, BOOL waitAll, DWORD milliseconds);

#define ERROR_INVALID_HANDLE    6
#define ERROR_ACCESS_DENIED     5
#define ERROR_NOT_SUPPORTED     50
#define ERROR_INVALID_PARAMETER 87
#define ERROR_BUSY              170
#define WAIT_TIMEOUT            258

#define PMX_IOCTL(function)     (0x80000000u | ((function) << 2))
#define IOCTL_PMX_ENABLE                          PMX_IOCTL(0x802)
#define IOCTL_PMX_DISABLE                         PMX_IOCTL(0x803)
#define IOCTL_PMX_SET_IDLE_TIMEOUT                PMX_IOCTL(0x804)
#define IOCTL_PMX_RESET_IDLE_TIMEOUT              PMX_IOCTL(0x805)
#define IOCTL_PMX_POWER_OFF                       PMX_IOCTL(0x806)
#define IOCTL_PMX_GET_PERMIT_POWER_OFF            PMX_IOCTL(0x80A)
#define IOCTL_PMX_SET_PERMIT_POWER_OFF            PMX_IOCTL(0x80B)
#define IOCTL_PMX_FORCE_PERMIT_POWER_OFF          PMX_IOCTL(0x80C)
#define IOCTL_PMX_REGISTER_POWER_OFF_NOTIFICATION PMX_IOCTL(0x80D)
#define IOCTL_PMX_DEREGISTER_POWER_OFF_NOTIFICATION PMX_IOCTL(0x80E)
#define IOCTL_PMX_REGISTER_APPLICATION            PMX_IOCTL(0x80F)
#define IOCTL_PMX_DEREGISTER_APPLICATION          PMX_IOCTL(0x810)
#define IOCLT_PMX_REGISTER_NOTIFICATIONEVENTS     PMX_IOCTL(0x816)
#define IOCLT_PMX_UNREGISTER_NOTIFICATIONEVENTS   PMX_IOCTL(0x817)

#define ACCESS_SIZE        12   /* dwSize, dwAccessHandle, dwProcessId */
#define TIMEOUT_SIZE       8    /* dwSize, dwTimeout */
#define PERMIT_SIZE        8    /* dwSize, bPermit */
#define EVENTS_SIZE        20   /* dwSize, bPowerOnUsed, hPowerOn, bInactivityUsed, hInactivity */
#define NOTIFICATION_SIZE  534  /* dwSize, dwProcessId, dwTimeout, 260 UTF-16 characters of name */
#define MAX_NOTIFICATIONS  32

typedef struct Application
{
	int32_t accessHandle;
	int32_t processId;
	int permitPowerOff;
	void *powerOnEvent;
	void *inactivityEvent;
	struct Application *next;
} Application;

typedef struct Notification
{
	int32_t accessHandle;
	int32_t timeoutMs;
	char name[64];
	void *handled;
	struct Notification *next;
} Notification;

static pthread_mutex_t g_lock = PTHREAD_MUTEX_INITIALIZER;
static Application *g_applications;
static Notification *g_notifications;
static int32_t g_nextAccessHandle = 1;
static int g_nextNotification = 1;
static int g_enabled = 1;
static int32_t g_idleSeconds;
static struct timespec g_idleSince;
static int g_inactivitySignalled;
static int g_poweringOff;
static void *g_inactivityEvent, *g_powerOnEvent, *g_powerDownEvent;

static BOOL fail(int error) { errno = error; return 0; }
static int32_t get32(const unsigned char *p) { int32_t v; memcpy(&v, p, 4); return v; }
static void put32(unsigned char *p, int32_t v) { memcpy(p, &v, 4); }

static double seconds_since(const struct timespec *since)
{
	struct timespec now;
	clock_gettime(CLOCK_MONOTONIC, &now);
	return (double)(now.tv_sec - since->tv_sec) + (now.tv_nsec - since->tv_nsec) / 1e9;
}

/* Called with g_lock held. */
static Application *find_application(const unsigned char *access)
{
	Application *a;
	for (a = g_applications; a != NULL; a = a->next)
	{
		if (a->accessHandle == get32(access + 4) && a->processId == get32(access + 8)) return a;
	}
	return NULL;
}

/* The idle timer: every 50 ms. */
static void *watch_idle(void *unused)
{
	Application *a;
	(void)unused;
	for (;;)
	{
		usleep(50 * 1000);
		pthread_mutex_lock(&g_lock);
		if (g_enabled && g_idleSeconds > 0 && !g_inactivitySignalled && seconds_since(&g_idleSince) >= g_idleSeconds)
		{
			g_inactivitySignalled = 1;
			for (a = g_applications; a != NULL; a = a->next)
			{
				if (a->inactivityEvent != NULL) SetEvent(a->inactivityEvent);
			}
			SetEvent(g_inactivityEvent);
		}
		pthread_mutex_unlock(&g_lock);
	}
	return NULL;
}

/* The power-off sequence (its own thread: POWER_OFF returns at once). */
static void *power_off(void *unused)
{
	void *handled[MAX_NOTIFICATIONS];
	int count = 0, i, index;
	int32_t longest = 0;
	struct timespec start;
	Notification *n;
	Application *a;
	(void)unused;

	pthread_mutex_lock(&g_lock);
	for (n = g_notifications; n != NULL && count < MAX_NOTIFICATIONS; n = n->next)
	{
		handled[count++] = n->handled;
		if (n->timeoutMs > longest) longest = n->timeoutMs;
	}
	pthread_mutex_unlock(&g_lock);

	clock_gettime(CLOCK_MONOTONIC, &start);
	while (count > 0 && EventWaiters(g_powerDownEvent) < count && seconds_since(&start) < longest / 1000.0)
		usleep(5 * 1000);
	if (count > 0) PulseEvent(g_powerDownEvent);
	while (count > 0)
	{
		double left = longest / 1000.0 - seconds_since(&start);
		if (left <= 0) break;
		index = WaitForMultipleObjects(count, handled, 0, (DWORD)(left * 1000));
		if (index < 0 || index >= count) break;
		for (i = index; i + 1 < count; i++) handled[i] = handled[i + 1];
		count--;
	}

	pthread_mutex_lock(&g_lock);
	clock_gettime(CLOCK_MONOTONIC, &g_idleSince);
	g_inactivitySignalled = 0;
	for (a = g_applications; a != NULL; a = a->next)
	{
		if (a->powerOnEvent != NULL) SetEvent(a->powerOnEvent);
	}
	SetEvent(g_powerOnEvent);
	g_poweringOff = 0;
	pthread_mutex_unlock(&g_lock);
	return NULL;
}

/* Called with g_lock held. */
static BOOL control(DWORD code, unsigned char *in, DWORD inSize, unsigned char *out, DWORD outSize, DWORD *actualOut)
{
	Application *a, **link;
	Notification *n, **nlink;
	pthread_t thread;
	char name[64];
	int i;

	if (in == NULL || inSize < ACCESS_SIZE) return fail(ERROR_INVALID_PARAMETER);
	if (code == IOCTL_PMX_REGISTER_APPLICATION)
	{
		if (out == NULL || outSize < ACCESS_SIZE) return fail(ERROR_INVALID_PARAMETER);
		a = (Application *)calloc(1, sizeof(Application));
		if (a == NULL) return fail(ERROR_BUSY);
		a->accessHandle = g_nextAccessHandle++;
		a->processId = get32(in + 8);
		a->permitPowerOff = 1;
		a->next = g_applications;
		g_applications = a;
		put32(out, ACCESS_SIZE);
		put32(out + 4, a->accessHandle);
		put32(out + 8, a->processId);
		*actualOut = ACCESS_SIZE;
		return 1;
	}
	a = find_application(in);
	if (a == NULL) return fail(ERROR_INVALID_HANDLE);
	switch (code)
	{
		case IOCTL_PMX_DEREGISTER_APPLICATION:
			for (nlink = &g_notifications; *nlink != NULL;)
			{
				n = *nlink;
				if (n->accessHandle == a->accessHandle) { *nlink = n->next; free(n); }
				else nlink = &n->next;
			}
			for (link = &g_applications; *link != a; link = &(*link)->next) { }
			*link = a->next;
			free(a);
			return 1;
		case IOCLT_PMX_REGISTER_NOTIFICATIONEVENTS:
		case IOCLT_PMX_UNREGISTER_NOTIFICATIONEVENTS:
			if (inSize < ACCESS_SIZE + EVENTS_SIZE) return fail(ERROR_INVALID_PARAMETER);
			/* The handles come as 32-bit values (Windows handles fit into 32 bits). */
			if (get32(in + ACCESS_SIZE + 4)) a->powerOnEvent = (void *)(uintptr_t)(uint32_t)get32(in + ACCESS_SIZE + 8);
			if (get32(in + ACCESS_SIZE + 12)) a->inactivityEvent = (void *)(uintptr_t)(uint32_t)get32(in + ACCESS_SIZE + 16);
			return 1;
		case IOCTL_PMX_ENABLE:
		case IOCTL_PMX_DISABLE:
			g_enabled = (code == IOCTL_PMX_ENABLE);
			return 1;
		case IOCTL_PMX_SET_IDLE_TIMEOUT:
			if (inSize < ACCESS_SIZE + TIMEOUT_SIZE || get32(in + ACCESS_SIZE + 4) < 0) return fail(ERROR_INVALID_PARAMETER);
			g_idleSeconds = get32(in + ACCESS_SIZE + 4);
			/* fall through: a new timeout starts a new idle period */
		case IOCTL_PMX_RESET_IDLE_TIMEOUT:
			clock_gettime(CLOCK_MONOTONIC, &g_idleSince);
			g_inactivitySignalled = 0;
			return 1;
		case IOCTL_PMX_SET_PERMIT_POWER_OFF:
			if (inSize < ACCESS_SIZE + PERMIT_SIZE) return fail(ERROR_INVALID_PARAMETER);
			a->permitPowerOff = get32(in + ACCESS_SIZE + 4) != 0;
			return 1;
		case IOCTL_PMX_FORCE_PERMIT_POWER_OFF:
			for (a = g_applications; a != NULL; a = a->next) a->permitPowerOff = 1;
			return 1;
		case IOCTL_PMX_GET_PERMIT_POWER_OFF:
			if (out == NULL || outSize < PERMIT_SIZE) return fail(ERROR_INVALID_PARAMETER);
			i = 1;
			for (a = g_applications; a != NULL; a = a->next) i = i && a->permitPowerOff;
			put32(out, PERMIT_SIZE);
			put32(out + 4, i);
			*actualOut = PERMIT_SIZE;
			return 1;
		case IOCTL_PMX_POWER_OFF:
			for (a = g_applications; a != NULL; a = a->next)
			{
				if (!a->permitPowerOff) return fail(ERROR_ACCESS_DENIED);
			}
			if (g_poweringOff) return fail(ERROR_BUSY);
			g_poweringOff = 1;
			if (pthread_create(&thread, NULL, power_off, NULL) != 0)
			{
				g_poweringOff = 0;
				return fail(ERROR_BUSY);
			}
			pthread_detach(thread);
			return 1;
		case IOCTL_PMX_REGISTER_POWER_OFF_NOTIFICATION:
			if (inSize < ACCESS_SIZE + NOTIFICATION_SIZE || out == NULL || outSize < NOTIFICATION_SIZE) return fail(ERROR_INVALID_PARAMETER);
			n = (Notification *)calloc(1, sizeof(Notification));
			if (n == NULL) return fail(ERROR_BUSY);
			snprintf(n->name, sizeof(n->name), "PMX_POWER_DOWN_HANDLED_%d_%d", (int)a->processId, g_nextNotification++);
			n->handled = CreateEvent(0, 0, 0, n->name);
			if (n->handled == NULL) { free(n); return fail(ERROR_BUSY); }
			n->accessHandle = a->accessHandle;
			n->timeoutMs = get32(in + ACCESS_SIZE + 8);
			n->next = g_notifications;
			g_notifications = n;
			memset(out, 0, NOTIFICATION_SIZE);
			memcpy(out, in + ACCESS_SIZE, 12);
			for (i = 0; n->name[i] != 0; i++) out[12 + 2 * i] = (unsigned char)n->name[i];
			*actualOut = NOTIFICATION_SIZE;
			return 1;
		case IOCTL_PMX_DEREGISTER_POWER_OFF_NOTIFICATION:
			if (inSize < ACCESS_SIZE + NOTIFICATION_SIZE) return fail(ERROR_INVALID_PARAMETER);
			for (i = 0; i < 63 && in[ACCESS_SIZE + 12 + 2 * i] != 0; i++) name[i] = (char)in[ACCESS_SIZE + 12 + 2 * i];
			name[i] = 0;
			for (nlink = &g_notifications; *nlink != NULL; nlink = &(*nlink)->next)
			{
				n = *nlink;
				if (n->accessHandle == a->accessHandle && strcmp(n->name, name) == 0)
				{
					*nlink = n->next;
					free(n);
					return 1;
				}
			}
			return fail(ERROR_INVALID_PARAMETER);
		default:
			return fail(ERROR_NOT_SUPPORTED);
	}
}

/* ----- the stream driver interface ----- */

EXPORT void *PMX_Init(const char *name)
{
	static int started;
	pthread_t thread;
	(void)name;
	if (!started)
	{
		g_inactivityEvent = CreateEvent(0, 0, 0, "POWER_WATCHER_EVENT_INACTIVITY");
		g_powerOnEvent = CreateEvent(0, 0, 0, "POWER_WATCHER_EVENT_POWER_ON");
		g_powerDownEvent = CreateEvent(0, 1, 0, "POWER_WATCHER_EVENT_POWER_DOWN");
		clock_gettime(CLOCK_MONOTONIC, &g_idleSince);
		if (pthread_create(&thread, NULL, watch_idle, NULL) != 0) return NULL;
		pthread_detach(thread);
		started = 1;
	}
	return &g_lock;
}

EXPORT void *PMX_Open(void *deviceContext, DWORD access, DWORD shareMode)
{
	(void)access; (void)shareMode;
	return deviceContext;
}

EXPORT BOOL PMX_IOControl(void *openContext, DWORD code, unsigned char *in, DWORD inSize,
	unsigned char *out, DWORD outSize, DWORD *actualOut)
{
	BOOL result;
	(void)openContext;
	pthread_mutex_lock(&g_lock);
	result = control(code, in, inSize, out, outSize, actualOut);
	pthread_mutex_unlock(&g_lock);
	return result;
}

EXPORT BOOL PMX_Close(void *openContext)
{
	(void)openContext;
	return 1;
}
