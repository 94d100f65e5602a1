/* Stand-in for the platform's settings store (libvconf.so.0): keys start from stub-data/vconf.tsv ("key<TAB>value"
 * lines; a boolean is 1 or 0), are kept in memory, and a change runs the callbacks registered for that key. A value
 * the app sets is printed. stub_vconf_change is the host loop's way in, for a change made outside the app (the
 * command "vconf set KEY VALUE"). */
#include "stub.h"

typedef struct keynode {
	char *name;
	char *value;
	struct keynode *next;
} keynode_t;

typedef void (*vconf_callback_fn)(keynode_t *node, void *user_data);

typedef struct watch {
	char *key;
	vconf_callback_fn callback;
	void *user_data;
	struct watch *next;
} watch;

static keynode_t *keys;
static watch *watches;

static keynode_t *key_find(const char *name)
{
	for (keynode_t *node = keys; node; node = node->next)
		if (strcmp(node->name, name) == 0)
			return node;
	char *value = stub_data_lookup("vconf.tsv", name);
	if (!value)
		return NULL;
	keynode_t *node = calloc(1, sizeof(keynode_t));
	node->name = strdup(name);
	node->value = value;
	node->next = keys;
	keys = node;
	return node;
}

/* Stores the value and runs the key's callbacks. */
static void key_set(const char *name, const char *value)
{
	keynode_t *node = key_find(name);
	if (!node) {
		node = calloc(1, sizeof(keynode_t));
		node->name = strdup(name);
		node->next = keys;
		keys = node;
	}
	free(node->value);
	node->value = strdup(value);
	for (watch *w = watches; w; w = w->next)
		if (strcmp(w->key, name) == 0)
			w->callback(node, w->user_data);
}

int vconf_get_int(const char *key, int *value)
{
	keynode_t *node = key ? key_find(key) : NULL;
	if (!node)
		return -1;
	*value = atoi(node->value);
	return 0;
}

/* A copy that the caller frees, or NULL for a key that is not there. */
char *vconf_get_str(const char *key)
{
	keynode_t *node = key ? key_find(key) : NULL;
	return node ? strdup(node->value) : NULL;
}

int vconf_notify_key_changed(const char *key, vconf_callback_fn callback, void *user_data)
{
	if (!key || !callback)
		return -1;
	watch *w = calloc(1, sizeof(watch));
	w->key = strdup(key);
	w->callback = callback;
	w->user_data = user_data;
	w->next = watches;
	watches = w;
	return 0;
}

/* A boolean is stored as 1 or 0; a key that is not there is an error (-1), and the value is left as it is. */
int vconf_get_bool(const char *key, int *value)
{
	keynode_t *node = key ? key_find(key) : NULL;
	if (!node)
		return -1;
	*value = atoi(node->value) != 0;
	return 0;
}

/* A value the app sets is printed. */
int vconf_set_bool(const char *key, int value)
{
	if (!key)
		return -1;
	stub_report("vconf", "%s set to %s", key, value ? "true" : "false");
	key_set(key, value ? "1" : "0");
	return 0;
}

int stub_vconf_change(const char *key, const char *value)
{
	key_set(key, value);
	return 0;
}
