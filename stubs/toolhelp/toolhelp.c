/*
 * toolhelp.c: a plain replacement of the Windows CE toolhelp.dll functions that
 * Ralranor.Native.ToolHelp.WinApiToolHelp declares, for Ralranor.Diagnostics.MemoryUsageInfoCreater
 * (which SystemMemoryMonitor calls to log each process's heap usage once the memory load passes a
 * limit).
 *
 * Stand-in for toolhelp.dll under Mono on Linux. Built by the build (Ralranor.csproj) with gcc
 * into libtoolhelp.so next to Ralranor.dll; Ralranor.dll.config maps toolhelp.dll here.
 *
 * A snapshot is taken when it is created, from /proc:
 * - SNAPPROCESS: every process (/proc/<pid>), with its id, parent, thread count and name (comm);
 * - SNAPHEAPLIST: the heap of one process (0: this process) as Linux keeps it: one heap (id 1)
 *   whose blocks are the process's private writable anonymous mappings ("[heap]" and the
 *   mmap'ed ones, not the stacks), each block as large as its resident memory (Rss in smaps).
 *   A process without such mappings, or whose mappings this process may not read, has no heap
 *   (on Windows CE every process's heaps can be walked); a process that has gone gives no
 *   snapshot (INVALID_HANDLE_VALUE), as on Windows.
 * Structures in the Windows CE layout the C# side declares (PROCESSENTRY32 as a 564-byte buffer
 * with the name in UTF-16; HEAPLIST32, HEAPENTRY32 with a pointer-sized hHandle; dwAddress holds
 * the low 32 bits of a block's address). The last error goes to errno.
 */
#define _GNU_SOURCE
#include <ctype.h>
#include <dirent.h>
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

#define EXPORT __attribute__((visibility("default")))

typedef int32_t BOOL;
typedef uint32_t DWORD;

#define TH32CS_SNAPHEAPLIST   0x00000001u
#define TH32CS_SNAPPROCESS    0x00000002u
#define ERROR_INVALID_HANDLE    6
#define ERROR_NOT_ENOUGH_MEMORY 8
#define ERROR_NO_MORE_FILES     18
#define ERROR_INVALID_PARAMETER 87
#define INVALID_HANDLE_VALUE    ((void *)(intptr_t)-1)

#define PROCESSENTRY32_SIZE   564
#define MAX_PATH              260

typedef struct
{
	DWORD dwSize;
	DWORD th32ProcessID;
	DWORD th32HeapID;
	DWORD dwFlags;
} HEAPLIST32;

typedef struct
{
	DWORD dwSize;
	void *hHandle;
	DWORD dwAddress;
	DWORD dwBlockSize;
	DWORD dwFlags;
	DWORD dwLockCount;
	DWORD dwResvd;
	DWORD th32ProcessID;
	DWORD th32HeapID;
} HEAPENTRY32;

typedef struct
{
	DWORD pid, parent, threads;
	char name[MAX_PATH];
} Process;

typedef struct
{
	uint64_t address, size;
} Block;

#define SNAPSHOT_MAGIC 0x54484C50u

typedef struct
{
	DWORD magic;
	DWORD pid;
	Process *processes;
	int processCount, nextProcess;
	Block *blocks;
	int blockCount, nextBlock, heapListed;
} Snapshot;

static BOOL fail(int error) { errno = error; return 0; }
static BOOL ok(void) { errno = 0; return 1; }

static Snapshot *as_snapshot(void *handle)
{
	Snapshot *s = (Snapshot *)handle;
	return (s != NULL && s != INVALID_HANDLE_VALUE && s->magic == SNAPSHOT_MAGIC) ? s : NULL;
}

static int read_process(DWORD pid, Process *p)
{
	char path[64], line[512];
	FILE *f;

	memset(p, 0, sizeof(*p));
	p->pid = pid;
	snprintf(path, sizeof(path), "/proc/%u/status", pid);
	f = fopen(path, "r");
	if (f == NULL) return 0;
	while (fgets(line, sizeof(line), f) != NULL)
	{
		if (strncmp(line, "Name:", 5) == 0)
		{
			char *name = line + 5;
			while (*name == ' ' || *name == '\t') name++;
			name[strcspn(name, "\n")] = 0;
			snprintf(p->name, sizeof(p->name), "%.259s", name);
		}
		else if (strncmp(line, "PPid:", 5) == 0) p->parent = (DWORD)strtoul(line + 5, NULL, 10);
		else if (strncmp(line, "Threads:", 8) == 0) p->threads = (DWORD)strtoul(line + 8, NULL, 10);
	}
	fclose(f);
	return 1;
}

static int take_processes(Snapshot *s)
{
	DIR *dir = opendir("/proc");
	struct dirent *entry;
	int capacity = 0;

	if (dir == NULL) return 0;
	while ((entry = readdir(dir)) != NULL)
	{
		if (!isdigit((unsigned char)entry->d_name[0])) continue;
		if (s->processCount == capacity)
		{
			Process *more = (Process *)realloc(s->processes, sizeof(Process) * (capacity = capacity * 2 + 64));
			if (more == NULL) { closedir(dir); return 0; }
			s->processes = more;
		}
		if (read_process((DWORD)strtoul(entry->d_name, NULL, 10), &s->processes[s->processCount])) s->processCount++;
	}
	closedir(dir);
	return 1;
}

/* The private writable anonymous mappings of smaps, each with its Rss. */
static int take_heap(Snapshot *s)
{
	char path[64], line[512], perms[8], rest[256];
	unsigned long long start, end;
	int capacity = 0, counting = 0;
	FILE *f;

	snprintf(path, sizeof(path), "/proc/%u/smaps", s->pid);
	f = fopen(path, "r");
	if (f == NULL && (errno == EACCES || errno == EPERM)) return ok();
	if (f == NULL) return fail(ERROR_INVALID_PARAMETER);
	while (fgets(line, sizeof(line), f) != NULL)
	{
		rest[0] = 0;
		if (sscanf(line, "%llx-%llx %7s %*s %*s %*s %255[^\n]", &start, &end, perms, rest) >= 3 && strchr(line, '-') < strchr(line, ' '))
		{
			char *name = rest;
			while (*name == ' ') name++;
			counting = strcmp(perms, "rw-p") == 0 && (*name == 0 || strcmp(name, "[heap]") == 0);
			if (counting)
			{
				if (s->blockCount == capacity)
				{
					Block *more = (Block *)realloc(s->blocks, sizeof(Block) * (capacity = capacity * 2 + 64));
					if (more == NULL) { fclose(f); return fail(ERROR_NOT_ENOUGH_MEMORY); }
					s->blocks = more;
				}
				s->blocks[s->blockCount].address = start;
				s->blocks[s->blockCount].size = 0;
				s->blockCount++;
			}
		}
		else if (counting && strncmp(line, "Rss:", 4) == 0)
		{
			s->blocks[s->blockCount - 1].size = strtoull(line + 4, NULL, 10) * 1024;
		}
	}
	fclose(f);
	return 1;
}

EXPORT void *CreateToolhelp32Snapshot(DWORD flags, DWORD processId)
{
	Snapshot *s = (Snapshot *)calloc(1, sizeof(Snapshot));
	if (s == NULL) { fail(ERROR_NOT_ENOUGH_MEMORY); return INVALID_HANDLE_VALUE; }
	s->magic = SNAPSHOT_MAGIC;
	s->pid = processId != 0 ? processId : (DWORD)getpid();
	if (((flags & TH32CS_SNAPPROCESS) && !take_processes(s)) || ((flags & TH32CS_SNAPHEAPLIST) && !take_heap(s)))
	{
		int error = errno != 0 ? errno : ERROR_NOT_ENOUGH_MEMORY;
		free(s->processes);
		free(s->blocks);
		free(s);
		fail(error);
		return INVALID_HANDLE_VALUE;
	}
	ok();
	return s;
}

EXPORT BOOL CloseToolhelp32Snapshot(void *handle)
{
	Snapshot *s = as_snapshot(handle);
	if (s == NULL) return fail(ERROR_INVALID_HANDLE);
	s->magic = 0;
	free(s->processes);
	free(s->blocks);
	free(s);
	return ok();
}

static int put_process(Snapshot *s, unsigned char *entry)
{
	Process *p;
	DWORD size = PROCESSENTRY32_SIZE;
	int i;

	if (s->nextProcess >= s->processCount) return fail(ERROR_NO_MORE_FILES);
	p = &s->processes[s->nextProcess++];
	memset(entry, 0, PROCESSENTRY32_SIZE);
	memcpy(entry, &size, 4);
	memcpy(entry + 8, &p->pid, 4);
	memcpy(entry + 20, &p->threads, 4);
	memcpy(entry + 24, &p->parent, 4);
	for (i = 0; p->name[i] != 0 && i < MAX_PATH - 1; i++) entry[36 + 2 * i] = (unsigned char)p->name[i];
	return ok();
}

EXPORT int Process32First(void *handle, unsigned char *entry)
{
	Snapshot *s = as_snapshot(handle);
	if (s == NULL || entry == NULL) return fail(ERROR_INVALID_HANDLE);
	s->nextProcess = 0;
	return put_process(s, entry);
}

EXPORT int Process32Next(void *handle, unsigned char *entry)
{
	Snapshot *s = as_snapshot(handle);
	if (s == NULL || entry == NULL) return fail(ERROR_INVALID_HANDLE);
	return put_process(s, entry);
}

EXPORT BOOL Heap32ListFirst(void *handle, HEAPLIST32 *list)
{
	Snapshot *s = as_snapshot(handle);
	if (s == NULL || list == NULL) return fail(ERROR_INVALID_HANDLE);
	if (s->blockCount == 0) return fail(ERROR_NO_MORE_FILES);
	s->heapListed = 1;
	list->th32ProcessID = s->pid;
	list->th32HeapID = 1;
	list->dwFlags = 1;   /* HF32_DEFAULT: the process's default heap */
	return ok();
}

EXPORT BOOL Heap32ListNext(void *handle, HEAPLIST32 *list)
{
	Snapshot *s = as_snapshot(handle);
	(void)list;
	if (s == NULL) return fail(ERROR_INVALID_HANDLE);
	return fail(ERROR_NO_MORE_FILES);
}

static BOOL put_block(Snapshot *s, HEAPENTRY32 *entry)
{
	Block *b;
	if (s->nextBlock >= s->blockCount) return fail(ERROR_NO_MORE_FILES);
	b = &s->blocks[s->nextBlock++];
	entry->hHandle = (void *)(uintptr_t)b->address;
	entry->dwAddress = (DWORD)b->address;
	entry->dwBlockSize = b->size > 0xFFFFFFFFu ? 0xFFFFFFFFu : (DWORD)b->size;
	entry->dwFlags = 2;  /* LF32_FIXED */
	entry->dwLockCount = 0;
	entry->dwResvd = 0;
	entry->th32ProcessID = s->pid;
	entry->th32HeapID = 1;
	return ok();
}

EXPORT BOOL Heap32First(void *handle, HEAPENTRY32 *entry, DWORD processId, DWORD heapId)
{
	Snapshot *s = as_snapshot(handle);
	if (s == NULL || entry == NULL) return fail(ERROR_INVALID_HANDLE);
	if ((processId != 0 && processId != s->pid) || heapId != 1) return fail(ERROR_INVALID_PARAMETER);
	s->nextBlock = 0;
	return put_block(s, entry);
}

EXPORT BOOL Heap32Next(void *handle, HEAPENTRY32 *entry)
{
	Snapshot *s = as_snapshot(handle);
	if (s == NULL || entry == NULL) return fail(ERROR_INVALID_HANDLE);
	return put_block(s, entry);
}
