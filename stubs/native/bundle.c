/* Stand-in for the platform's bundle library (libbundle.so.0): keyed strings and string arrays, kept in memory. */
#include "bundle.h"

bundle *bundle_create(void)
{
	return calloc(1, sizeof(bundle));
}

int bundle_free(bundle *b)
{
	if (!b)
		return -22;
	bundle_clear(b);
	free(b);
	return 0;
}

int bundle_add_str(bundle *b, const char *key, const char *str)
{
	return bundle_put(b, key, BUNDLE_STR, &str, 1, 0);
}

int bundle_add_str_array(bundle *b, const char *key, const char **str_array, int len)
{
	return bundle_put(b, key, BUNDLE_STR_ARRAY, str_array, len, 0);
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
			bundle_item_free(gone);
			return 0;
		}
	}
	return -126;
}

/* The host's way to read a bundle's string items in order: the item at index, or -1 past the end. */
int stub_bundle_string_at(bundle *b, int index, char **key, char **value)
{
	for (bundle_item *item = b ? b->first : NULL; item; item = item->next) {
		if (item->type == BUNDLE_STR && index-- == 0) {
			*key = item->key;
			*value = item->values[0];
			return 0;
		}
	}
	return -1;
}
