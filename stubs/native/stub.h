/* Shared by the native stand-ins of the platform's libraries: printing a call that leaves the app, and finding the
 * device state the stand-in starts from (stub-data/ beside the library, or the folder TIZEN_STUB_DATA names). */
#ifndef STUB_H
#define STUB_H

#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

/* Prints "[service] what" as one unbuffered write, so it keeps its order with the program's own lines. */
static inline void stub_report(const char *service, const char *format, ...)
{
	char line[4096];
	int length = snprintf(line, sizeof line, "[%s] ", service);
	va_list args;
	va_start(args, format);
	length += vsnprintf(line + length, sizeof line - length - 1, format, args);
	va_end(args);
	if (length > (int)sizeof line - 2)
		length = sizeof line - 2;
	line[length++] = '\n';
	if (write(STDOUT_FILENO, line, length) < 0)
		return;
}

/* Opens a data file of the stand-in, to read ("r") or to write anew ("w"): in TIZEN_STUB_DATA, else in stub-data/
 * beside this library. */
static inline FILE *stub_data_open(const char *file, const char *mode)
{
	char path[4096];
	const char *folder = getenv("TIZEN_STUB_DATA");
	if (folder && *folder) {
		snprintf(path, sizeof path, "%s/%s", folder, file);
	} else {
		Dl_info info;
		if (!dladdr((void *)stub_data_open, &info) || !info.dli_fname)
			return NULL;
		const char *slash = strrchr(info.dli_fname, '/');
		int length = slash ? (int)(slash - info.dli_fname) : 1;
		snprintf(path, sizeof path, "%.*s/stub-data/%s", length, slash ? info.dli_fname : ".", file);
	}
	return fopen(path, mode);
}

/* Looks up a key in a data file of "key<TAB>value" lines; returns a copy of the value, or NULL. */
static inline char *stub_data_lookup(const char *file, const char *key)
{
	FILE *data = stub_data_open(file, "r");
	char line[4096];
	char *found = NULL;
	size_t key_length = strlen(key);
	while (data && !found && fgets(line, sizeof line, data)) {
		line[strcspn(line, "\r\n")] = '\0';
		if (strncmp(line, key, key_length) == 0 && line[key_length] == '\t')
			found = strdup(line + key_length + 1);
	}
	if (data)
		fclose(data);
	return found;
}

#endif
