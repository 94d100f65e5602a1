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

static inline void bundle_item_free(bundle_item *item)
{
	for (int i = 0; i < item->count; i++)
		free(item->values[i]);
	free(item->values);
	free(item->key);
	free(item);
}

/* Adds a key at the end; a key that is there already is replaced when asked, else refused (-17). */
static inline int bundle_put(bundle *b, const char *key, int type, const char **values, int count, int replace)
{
	if (!b || !key)
		return -22;
	bundle_item **last = &b->first;
	while (*last && strcmp((*last)->key, key) != 0)
		last = &(*last)->next;
	if (*last && !replace)
		return -17;
	bundle_item *item = calloc(1, sizeof(bundle_item));
	item->key = strdup(key);
	item->type = type;
	item->count = count;
	item->values = calloc(count ? count : 1, sizeof(char *));
	for (int i = 0; i < count; i++)
		item->values[i] = strdup(values[i] ? values[i] : "");
	if (*last) {
		item->next = (*last)->next;
		bundle_item_free(*last);
	}
	*last = item;
	return 0;
}

/* Frees the items of a bundle, not the bundle itself. */
static inline void bundle_clear(bundle *b)
{
	while (b->first) {
		bundle_item *next = b->first->next;
		bundle_item_free(b->first);
		b->first = next;
	}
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
