/* Stand-in for the platform's app-control library (libcapi-appfw-app-control.so.0, also named
 * libcapi-appfw-application.so.0): a request's operation, application, URI, MIME type, extras and the application
 * that sent it, kept in memory. Launch requests, default applications and replies are printed; a launch request
 * that names an application not installed in stub-data/apps.json, or names none and that no installed application
 * takes, is refused as the launcher refuses it. */
#include "app_control.h"

static void set(char **field, const char *value)
{
	free(*field);
	*field = value ? strdup(value) : NULL;
}

int app_control_create(app_control **handle)
{
	*handle = calloc(1, sizeof(app_control));
	return 0;
}

int app_control_destroy(app_control *handle)
{
	if (!handle)
		return -22;
	free(handle->operation);
	free(handle->app_id);
	free(handle->uri);
	free(handle->mime);
	free(handle->caller);
	bundle_clear(&handle->extras);
	free(handle);
	return 0;
}

int app_control_clone(app_control **clone, app_control *handle)
{
	if (!handle)
		return -22;
	app_control_create(clone);
	set(&(*clone)->operation, handle->operation);
	set(&(*clone)->app_id, handle->app_id);
	set(&(*clone)->uri, handle->uri);
	set(&(*clone)->mime, handle->mime);
	set(&(*clone)->caller, handle->caller);
	for (bundle_item *item = handle->extras.first; item; item = item->next)
		bundle_put(&(*clone)->extras, item->key, item->type, (const char **)item->values, item->count, 1);
	return 0;
}

int app_control_set_operation(app_control *handle, const char *operation)
{
	set(&handle->operation, operation);
	return 0;
}

int app_control_set_app_id(app_control *handle, const char *app_id)
{
	set(&handle->app_id, app_id);
	return 0;
}

int app_control_set_uri(app_control *handle, const char *uri)
{
	set(&handle->uri, uri);
	return 0;
}

int app_control_set_mime(app_control *handle, const char *mime)
{
	set(&handle->mime, mime);
	return 0;
}

/* The host's way to say which application sent a request. */
int stub_app_control_set_caller(app_control *handle, const char *caller)
{
	set(&handle->caller, caller);
	return 0;
}

/* A copy that the caller frees, or NULL when there is none. */
int app_control_get_operation(app_control *handle, char **operation)
{
	*operation = handle && handle->operation ? strdup(handle->operation) : NULL;
	return handle ? 0 : -22;
}

int app_control_add_extra_data(app_control *handle, const char *key, const char *value)
{
	return bundle_put(&handle->extras, key, BUNDLE_STR, &value, 1, 1);
}

int app_control_add_extra_data_array(app_control *handle, const char *key, const char **values, int length)
{
	return bundle_put(&handle->extras, key, BUNDLE_STR_ARRAY, values, length, 1);
}

/* A copy of a string extra that the caller frees; a missing key is not found (-126). */
int app_control_get_extra_data(app_control *handle, const char *key, char **value)
{
	bundle_item *item = handle ? bundle_find(&handle->extras, key) : NULL;
	if (!item || item->type != BUNDLE_STR)
		return -126;
	*value = strdup(item->values[0]);
	return 0;
}

/* A new bundle with the request's extras, which the caller frees with bundle_free. */
int app_control_export_as_bundle(app_control *handle, bundle **data)
{
	if (!handle)
		return -22;
	*data = calloc(1, sizeof(bundle));
	for (bundle_item *item = handle->extras.first; item; item = item->next)
		bundle_put(*data, item->key, item->type, (const char **)item->values, item->count, 1);
	return 0;
}

/* "operation=OP uri=URI mime=TYPE KEY=VALUE..." for the fields that are set. */
static void describe(app_control *handle, char *out, size_t size)
{
	char extras[3000];
	size_t length = 0;
	out[0] = '\0';
	const char *names[] = { "operation", "uri", "mime" };
	const char *values[] = { handle->operation, handle->uri, handle->mime };
	for (int i = 0; i < 3; i++)
		if (values[i] && length < size)
			length += snprintf(out + length, size - length, "%s%s=%s", length ? " " : "", names[i], values[i]);
	bundle_describe(&handle->extras, extras, sizeof extras);
	if (length < size)
		snprintf(out + length, size - length, "%s", length ? extras : extras[0] ? extras + 1 : "");
}

int app_control_send_launch_request(app_control *handle, void *reply_callback, void *user_data)
{
	char fields[4000];
	if (!handle)
		return -22;
	if (!stub_app_found(handle->app_id, handle))
		return APP_CONTROL_ERROR_APP_NOT_FOUND;
	describe(handle, fields, sizeof fields);
	stub_report("launch", "%s %s", handle->app_id ? handle->app_id : "(any application)", fields);
	return 0;
}

/* Makes the application the default one for requests like this one. */
int app_control_set_defapp(app_control *handle, const char *app_id)
{
	char fields[4000];
	if (!handle || !app_id)
		return -22;
	describe(handle, fields, sizeof fields);
	stub_report("launch", "default %s for %s", app_id, fields);
	return 0;
}

/* Prints the reply to the application that sent the request: the result and the reply's extras. */
int app_control_reply_to_launch_request(app_control *reply, app_control *request, int result)
{
	char extras[3000];
	if (!reply || !request)
		return -22;
	bundle_describe(&reply->extras, extras, sizeof extras);
	stub_report("reply", "to %s: result %d%s", request->caller ? request->caller : "(no caller)", result, extras);
	return 0;
}
