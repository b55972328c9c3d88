/*
 * Stand-in for the browser's cookie store (not part of the program): a tiny native library that
 * answers the WinINet URL-cache calls the library makes (FindFirstUrlCacheEntry,
 * FindNextUrlCacheEntry, FindCloseUrlCache, ANSI struct layout) and the two kernel32 time
 * conversions TimeHelper makes on the times it reads (FileTimeToSystemTime,
 * SystemTimeToTzSpecificLocalTime). The cache's cookie entries are the IE-format cookie files
 * (*.txt) in the folder named by the environment variable BROWSER_COOKIE_DIR.
 * Built by build.sh; Mono reaches it through the dllmap in WebServiceClient.dll.config.
 */
#define _GNU_SOURCE
#include <dirent.h>
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>
#include <time.h>

#define ERROR_INVALID_PARAMETER 87
#define ERROR_INSUFFICIENT_BUFFER 122
#define ERROR_NO_MORE_ITEMS 259
#define COOKIE_CACHE_ENTRY 0x00100000u
#define NORMAL_CACHE_ENTRY 0x00000001u

typedef int BOOL;
typedef uint32_t DWORD;
typedef uint16_t WORD;

typedef struct { DWORD dwLowDateTime; DWORD dwHighDateTime; } FILETIME;

typedef struct {
	WORD wYear, wMonth, wDayOfWeek, wDay, wHour, wMinute, wSecond, wMilliseconds;
} SYSTEMTIME;

typedef struct {
	DWORD dwStructSize;
	char *lpszSourceUrlName;
	char *lpszLocalFileName;
	DWORD CacheEntryType;
	DWORD dwUseCount;
	DWORD dwHitRate;
	DWORD dwSizeLow;
	DWORD dwSizeHigh;
	FILETIME LastModifiedTime;
	FILETIME ExpireTime;
	FILETIME LastAccessTime;
	FILETIME LastSyncTime;
	void *lpHeaderInfo;
	DWORD dwHeaderInfoSize;
	char *lpszFileExtension;
	DWORD dwExemptDelta;
} INTERNET_CACHE_ENTRY_INFOA;

typedef struct {
	char **paths;
	int count;
	int next;
} FIND_STATE;

#define EPOCH_DIFF 11644473600LL

static FILETIME unix_to_filetime(time_t t)
{
	uint64_t v = ((uint64_t) t + EPOCH_DIFF) * 10000000ULL;
	FILETIME ft = { (DWORD) (v & 0xFFFFFFFFu), (DWORD) (v >> 32) };
	return ft;
}

static int compare_names(const void *a, const void *b)
{
	return strcmp(*(char *const *) a, *(char *const *) b);
}

static int ends_with_txt(const char *name)
{
	size_t n = strlen(name);
	return n > 4 && strcasecmp(name + n - 4, ".txt") == 0;
}

/* "Cookie:user@" + the host/path line of the file's first record, as the cache names it. */
static char *source_url(const char *path)
{
	char line[1024] = "";
	FILE *f = fopen(path, "r");
	int i;
	char *url;
	if (f != NULL) {
		for (i = 0; i < 3; i++) {
			if (fgets(line, sizeof line, f) == NULL) {
				line[0] = '\0';
				break;
			}
		}
		fclose(f);
	}
	line[strcspn(line, "\r\n")] = '\0';
	url = malloc(strlen(line) + 16);
	sprintf(url, "Cookie:user@%s", line);
	return url;
}

/* Fills buf with the entry for path, or reports the size needed. */
static BOOL fill_entry(const char *path, INTERNET_CACHE_ENTRY_INFOA *buf, DWORD *size)
{
	char *url = source_url(path);
	const char *ext = "txt";
	size_t need = sizeof(INTERNET_CACHE_ENTRY_INFOA) + strlen(url) + 1 + strlen(path) + 1 + strlen(ext) + 1;
	struct stat st;
	char *p;
	if (buf == NULL || *size < need) {
		*size = (DWORD) need;
		free(url);
		errno = ERROR_INSUFFICIENT_BUFFER;
		return 0;
	}
	memset(buf, 0, sizeof *buf);
	p = (char *) (buf + 1);
	buf->dwStructSize = sizeof(INTERNET_CACHE_ENTRY_INFOA);
	buf->lpszSourceUrlName = strcpy(p, url);
	p += strlen(url) + 1;
	buf->lpszLocalFileName = strcpy(p, path);
	p += strlen(path) + 1;
	buf->lpszFileExtension = strcpy(p, ext);
	buf->CacheEntryType = COOKIE_CACHE_ENTRY | NORMAL_CACHE_ENTRY;
	if (stat(path, &st) == 0) {
		buf->dwSizeLow = (DWORD) st.st_size;
		buf->LastModifiedTime = unix_to_filetime(st.st_mtime);
		buf->LastAccessTime = unix_to_filetime(st.st_atime);
		buf->LastSyncTime = buf->LastModifiedTime;
	}
	*size = (DWORD) need;
	free(url);
	return 1;
}

static void free_state(FIND_STATE *s)
{
	int i;
	for (i = 0; i < s->count; i++)
		free(s->paths[i]);
	free(s->paths);
	free(s);
}

/* Only the cookie entries exist here: a NULL pattern or one starting with "cookie:". */
static FIND_STATE *open_state(const char *pattern)
{
	const char *dir = getenv("BROWSER_COOKIE_DIR");
	FIND_STATE *s = calloc(1, sizeof *s);
	DIR *d;
	struct dirent *e;
	if (pattern != NULL && strncasecmp(pattern, "cookie:", 7) != 0)
		return s;
	if (dir == NULL || (d = opendir(dir)) == NULL)
		return s;
	while ((e = readdir(d)) != NULL) {
		if (!ends_with_txt(e->d_name))
			continue;
		s->paths = realloc(s->paths, sizeof(char *) * (s->count + 1));
		s->paths[s->count] = malloc(strlen(dir) + strlen(e->d_name) + 2);
		sprintf(s->paths[s->count], "%s/%s", dir, e->d_name);
		s->count++;
	}
	closedir(d);
	if (s->count > 1)
		qsort(s->paths, s->count, sizeof(char *), compare_names);
	return s;
}

void *FindFirstUrlCacheEntryA(const char *pattern, INTERNET_CACHE_ENTRY_INFOA *buf, DWORD *size)
{
	FIND_STATE *s;
	if (size == NULL) {
		errno = ERROR_INVALID_PARAMETER;
		return NULL;
	}
	s = open_state(pattern);
	if (s->count == 0) {
		free_state(s);
		errno = ERROR_NO_MORE_ITEMS;
		return NULL;
	}
	if (!fill_entry(s->paths[0], buf, size)) {
		free_state(s);
		return NULL;
	}
	s->next = 1;
	return s;
}

BOOL FindNextUrlCacheEntryA(void *handle, INTERNET_CACHE_ENTRY_INFOA *buf, DWORD *size)
{
	FIND_STATE *s = handle;
	if (s == NULL || size == NULL) {
		errno = ERROR_INVALID_PARAMETER;
		return 0;
	}
	if (s->next >= s->count) {
		errno = ERROR_NO_MORE_ITEMS;
		return 0;
	}
	if (!fill_entry(s->paths[s->next], buf, size))
		return 0;
	s->next++;
	return 1;
}

BOOL FindCloseUrlCache(void *handle)
{
	if (handle == NULL) {
		errno = ERROR_INVALID_PARAMETER;
		return 0;
	}
	free_state(handle);
	return 1;
}

static void tm_to_systemtime(const struct tm *tm, SYSTEMTIME *st, WORD ms)
{
	st->wYear = (WORD) (tm->tm_year + 1900);
	st->wMonth = (WORD) (tm->tm_mon + 1);
	st->wDayOfWeek = (WORD) tm->tm_wday;
	st->wDay = (WORD) tm->tm_mday;
	st->wHour = (WORD) tm->tm_hour;
	st->wMinute = (WORD) tm->tm_min;
	st->wSecond = (WORD) tm->tm_sec;
	st->wMilliseconds = ms;
}

BOOL FileTimeToSystemTime(const FILETIME *ft, SYSTEMTIME *st)
{
	uint64_t v;
	time_t t;
	struct tm tm;
	if (ft == NULL || st == NULL) {
		errno = ERROR_INVALID_PARAMETER;
		return 0;
	}
	v = ((uint64_t) ft->dwHighDateTime << 32) | ft->dwLowDateTime;
	if (v >= 0x8000000000000000ULL) {
		errno = ERROR_INVALID_PARAMETER;
		return 0;
	}
	t = (time_t) ((int64_t) (v / 10000000ULL) - EPOCH_DIFF);
	if (gmtime_r(&t, &tm) == NULL) {
		errno = ERROR_INVALID_PARAMETER;
		return 0;
	}
	tm_to_systemtime(&tm, st, (WORD) ((v / 10000ULL) % 1000ULL));
	return 1;
}

/* The zone argument is ignored: the process's current zone (TZ) is used, as for NULL. */
BOOL SystemTimeToTzSpecificLocalTime(const void *zone, const SYSTEMTIME *utc, SYSTEMTIME *local)
{
	struct tm tm;
	time_t t;
	(void) zone;
	if (utc == NULL || local == NULL) {
		errno = ERROR_INVALID_PARAMETER;
		return 0;
	}
	memset(&tm, 0, sizeof tm);
	tm.tm_year = utc->wYear - 1900;
	tm.tm_mon = utc->wMonth - 1;
	tm.tm_mday = utc->wDay;
	tm.tm_hour = utc->wHour;
	tm.tm_min = utc->wMinute;
	tm.tm_sec = utc->wSecond;
	t = timegm(&tm);
	if (localtime_r(&t, &tm) == NULL) {
		errno = ERROR_INVALID_PARAMETER;
		return 0;
	}
	tm_to_systemtime(&tm, local, utc->wMilliseconds);
	return 1;
}
