/* Stand-in for the platform's data-usage service library (libstc.so.0): restriction rules (an application and an
 * interface type) kept in memory; lifting a restriction is printed. */
#include "stub.h"

typedef struct rule {
	char *app_id;
	int iface_type;
} rule;

int stc_initialize(void **stc)
{
	*stc = calloc(1, 1);
	return 0;
}

int stc_deinitialize(void *stc)
{
	free(stc);
	return 0;
}

int stc_restriction_rule_create(void *stc, rule **handle)
{
	*handle = calloc(1, sizeof(rule));
	return 0;
}

int stc_restriction_rule_destroy(rule *handle)
{
	if (!handle)
		return -22;
	free(handle->app_id);
	free(handle);
	return 0;
}

int stc_restriction_rule_set_app_id(rule *handle, const char *app_id)
{
	free(handle->app_id);
	handle->app_id = app_id ? strdup(app_id) : NULL;
	return 0;
}

int stc_restriction_rule_set_iface_type(rule *handle, int iface_type)
{
	handle->iface_type = iface_type;
	return 0;
}

int stc_unset_restriction(void *stc, rule *handle)
{
	if (!stc || !handle)
		return -22;
	stub_report("stc", "restriction lifted: app %s, interface type %d", handle->app_id ? handle->app_id : "(none)", handle->iface_type);
	return 0;
}
