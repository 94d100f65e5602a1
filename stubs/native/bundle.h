/* The in-memory form of a bundle (a list of keyed strings and string arrays) shared by the native stand-ins:
 * libbundle.so.0 makes and changes bundles, the others read a bundle they are handed. */
#ifndef STUB_BUNDLE_H
#define STUB_BUNDLE_H

#include "stub.h"

enum { BUNDLE_STR = 1, BUNDLE_STR_ARRAY = 2 };

typedef struct bundle_item {
	char *key;
	int type;
	int count;
	char **values;
	struct bundle_item *next;
} bundle_item;

typedef struct bundle {
	bundle_item *first;
} bundle;

static inline bundle_item *bundle_find(bundle *b, const char *key)
{
	for (bundle_item *item = b ? b->first : NULL; item; item = item->next)
		if (strcmp(item->key, key) == 0)
			return item;
	return NULL;
}

/* Writes " key=value key=v1,v2 ..." in the order the items were added. */
static inline void bundle_describe(bundle *b, char *out, size_t size)
{
	size_t length = 0;
	out[0] = '\0';
	for (bundle_item *item = b ? b->first : NULL; item && length < size; item = item->next) {
		length += snprintf(out + length, size - length, " %s=", item->key);
		for (int i = 0; i < item->count && length < size; i++)
			length += snprintf(out + length, size - length, "%s%s", i ? "," : "", item->values[i]);
	}
}

#endif
