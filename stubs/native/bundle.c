/* Stand-in for the platform's bundle library (libbundle.so.0): keyed strings and string arrays, kept in memory. */
#include "bundle.h"

bundle *bundle_create(void)
{
	return calloc(1, sizeof(bundle));
}

static void item_free(bundle_item *item)
{
	for (int i = 0; i < item->count; i++)
		free(item->values[i]);
	free(item->values);
	free(item->key);
	free(item);
}

int bundle_free(bundle *b)
{
	if (!b)
		return -22;
	while (b->first) {
		bundle_item *next = b->first->next;
		item_free(b->first);
		b->first = next;
	}
	free(b);
	return 0;
}

/* Adds a new key at the end; a key that is there already is refused (-17). */
static int bundle_add(bundle *b, const char *key, int type, const char **values, int count)
{
	if (!b || !key)
		return -22;
	if (bundle_find(b, key))
		return -17;
	bundle_item *item = calloc(1, sizeof(bundle_item));
	item->key = strdup(key);
	item->type = type;
	item->count = count;
	item->values = calloc(count ? count : 1, sizeof(char *));
	for (int i = 0; i < count; i++)
		item->values[i] = strdup(values[i] ? values[i] : "");
	bundle_item **last = &b->first;
	while (*last)
		last = &(*last)->next;
	*last = item;
	return 0;
}

int bundle_add_str(bundle *b, const char *key, const char *str)
{
	return bundle_add(b, key, BUNDLE_STR, &str, 1);
}

int bundle_add_str_array(bundle *b, const char *key, const char **str_array, int len)
{
	return bundle_add(b, key, BUNDLE_STR_ARRAY, str_array, len);
}

/* The string stays the bundle's own; a missing key or one that is not a string is not available (-126). */
int bundle_get_str(bundle *b, const char *key, char **str)
{
	bundle_item *item = bundle_find(b, key);
	if (!item || item->type != BUNDLE_STR)
		return -126;
	*str = item->values[0];
	return 0;
}

/* The item's type, or -1 when the key is missing. */
int bundle_get_type(bundle *b, const char *key)
{
	bundle_item *item = bundle_find(b, key);
	return item ? item->type : -1;
}

int bundle_del(bundle *b, const char *key)
{
	for (bundle_item **item = b ? &b->first : NULL; item && *item; item = &(*item)->next) {
		if (strcmp((*item)->key, key) == 0) {
			bundle_item *gone = *item;
			*item = gone->next;
			item_free(gone);
			return 0;
		}
	}
	return -126;
}
