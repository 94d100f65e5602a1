/* Stand-in for the platform's autofill manager library (libcapi-ui-autofill-manager.so.0): the installed autofill
 * services and the active one start from stub-data/autofill.tsv ("service<TAB>app id" and "active<TAB>app id"
 * lines) and are kept in memory. Connecting reports the connected status through the callback at once; setting the
 * active service (an installed one only) and destroying a manager are printed. */
#include "stub.h"

#define AUTOFILL_ERROR_INVALID_PARAMETER -22
#define AUTOFILL_CONNECTION_STATUS_CONNECTED 0

typedef struct autofill_manager {
	int connected;
} autofill_manager;

typedef void (*autofill_manager_connection_status_changed_cb)(autofill_manager *amh, int result, int status, void *user_data);
typedef int (*autofill_manager_autofill_service_cb)(const char *app_id, void *user_data);

static char *services[32], *active;
static int service_count, loaded;

static void load(void)
{
	FILE *data = stub_data_open("autofill.tsv", "r");
	char line[1024];
	loaded = 1;
	while (data && fgets(line, sizeof line, data)) {
		line[strcspn(line, "\r\n")] = '\0';
		char *kind = strtok(line, "\t"), *app_id = strtok(NULL, "\t");
		if (!kind || !app_id)
			continue;
		if (strcmp(kind, "service") == 0 && service_count < 32)
			services[service_count++] = strdup(app_id);
		else if (strcmp(kind, "active") == 0)
			active = strdup(app_id);
	}
	if (data)
		fclose(data);
}

int autofill_manager_create(autofill_manager **amh)
{
	if (!amh)
		return AUTOFILL_ERROR_INVALID_PARAMETER;
	if (!loaded)
		load();
	*amh = calloc(1, sizeof(autofill_manager));
	return 0;
}

int autofill_manager_destroy(autofill_manager *amh)
{
	if (!amh)
		return AUTOFILL_ERROR_INVALID_PARAMETER;
	free(amh);
	stub_report("autofill", "manager destroyed");
	return 0;
}

int autofill_manager_connect(autofill_manager *amh, autofill_manager_connection_status_changed_cb callback, void *user_data)
{
	if (!amh || !callback)
		return AUTOFILL_ERROR_INVALID_PARAMETER;
	amh->connected = 1;
	callback(amh, 0, AUTOFILL_CONNECTION_STATUS_CONNECTED, user_data);
	return 0;
}

int autofill_manager_foreach_autofill_service(autofill_manager *amh, autofill_manager_autofill_service_cb callback, void *user_data)
{
	if (!amh || !callback)
		return AUTOFILL_ERROR_INVALID_PARAMETER;
	for (int i = 0; i < service_count; i++)
		if (!callback(services[i], user_data))
			break;
	return 0;
}

int autofill_manager_get_autofill_service(autofill_manager *amh, char **app_id)
{
	if (!amh || !app_id)
		return AUTOFILL_ERROR_INVALID_PARAMETER;
	*app_id = strdup(active ? active : "");
	return 0;
}

/* Only an installed service can become the active one. */
int autofill_manager_set_autofill_service(autofill_manager *amh, const char *app_id)
{
	int installed = 0;
	for (int i = 0; app_id && i < service_count; i++)
		installed |= strcmp(services[i], app_id) == 0;
	if (!amh || !installed)
		return AUTOFILL_ERROR_INVALID_PARAMETER;
	free(active);
	active = strdup(app_id);
	stub_report("autofill", "service set to %s", app_id);
	return 0;
}
