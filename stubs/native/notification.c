/* Stand-in for the platform's notification library (libnotification.so.0): a notification keeps what it is given;
 * posting prints it and keeps its type and title in the device state (notifications.tsv in the stub data folder,
 * one "type<TAB>title" line a notification, read when first needed and written on each post and delete), so that a
 * delete and the detail list answer from what is posted, in this run or an earlier one. Status messages are
 * printed. */
#include "app_control.h"

typedef struct notification {
	int type, layout, display, launch_option;
	char *texts[2], *keys[2], *variables[2], *image, *domain, *launch;
	struct notification *next;
} notification;

typedef struct notification_list {
	notification *noti;
	struct notification_list *next;
} notification_list;

static notification *posted;
static int loaded;

static void set(char **field, const char *value)
{
	free(*field);
	*field = value ? strdup(value) : NULL;
}

notification *notification_create(int type)
{
	notification *noti = calloc(1, sizeof(notification));
	noti->type = type;
	return noti;
}

static void noti_free(notification *noti)
{
	for (int i = 0; i < 2; i++) {
		free(noti->texts[i]);
		free(noti->keys[i]);
		free(noti->variables[i]);
	}
	free(noti->image);
	free(noti->domain);
	free(noti->launch);
	free(noti);
}

int notification_free(notification *noti)
{
	if (!noti)
		return -22;
	noti_free(noti);
	return 0;
}

/* The title (0) or content (1), with its message key and the variables that follow, in (type, value) pairs up to
 * type -1 (none): a string is type 2, an integer type 0. */
int notification_set_text(notification *noti, int text_type, const char *text, const char *key, int args_type, ...)
{
	if (!noti || text_type < 0 || text_type > 1)
		return -22;
	set(&noti->texts[text_type], text);
	set(&noti->keys[text_type], key);
	va_list args;
	va_start(args, args_type);
	char variables[1024] = "";
	size_t length = 0;
	for (int type = args_type; type != -1 && length < sizeof variables; type = va_arg(args, int)) {
		if (type == 2)
			length += snprintf(variables + length, sizeof variables - length, "%s\"%s\"", length ? ", " : "", va_arg(args, const char *));
		else
			length += snprintf(variables + length, sizeof variables - length, "%s%d", length ? ", " : "", va_arg(args, int));
	}
	va_end(args);
	set(&noti->variables[text_type], length ? variables : NULL);
	return 0;
}

int notification_set_image(notification *noti, int image_type, const char *path)
{
	set(&noti->image, path);
	return 0;
}

int notification_set_layout(notification *noti, int layout)
{
	noti->layout = layout;
	return 0;
}

int notification_set_display_applist(notification *noti, int flags)
{
	noti->display = flags;
	return 0;
}

/* Nothing is shown at a time here, so the time is not kept. */
int notification_set_time(notification *noti, long time)
{
	return noti ? 0 : -22;
}

int notification_set_text_domain(notification *noti, const char *domain, const char *dir)
{
	set(&noti->domain, domain);
	return 0;
}

/* What a tap on the notification launches: the launch request's application, else its operation and URI. The
 * request is described now, so the caller may free it. The only option type is an app control (1). */
int notification_set_launch_option(notification *noti, int option_type, app_control *request)
{
	char launch[2048];
	if (!noti || !request || option_type != 1)
		return -22;
	if (request->app_id)
		snprintf(launch, sizeof launch, "%s", request->app_id);
	else
		snprintf(launch, sizeof launch, "%s %s", request->operation ? request->operation : "", request->uri ? request->uri : "");
	set(&noti->launch, launch);
	noti->launch_option = option_type;
	return 0;
}

/* Reads the posted notifications from the device state, once, in the order they are kept (newest first). */
static void load(void)
{
	FILE *data = loaded ? NULL : stub_data_open("notifications.tsv", "r");
	char line[4096];
	notification **last = &posted;
	loaded = 1;
	while (data && fgets(line, sizeof line, data)) {
		line[strcspn(line, "\r\n")] = '\0';
		char *title = strchr(line, '\t');
		*last = notification_create(atoi(line));
		set(&(*last)->texts[0], title ? title + 1 : NULL);
		last = &(*last)->next;
	}
	if (data)
		fclose(data);
}

static void save(void)
{
	FILE *data = stub_data_open("notifications.tsv", "w");
	for (notification *noti = posted; data && noti; noti = noti->next)
		fprintf(data, "%d\t%s\n", noti->type, noti->texts[0] ? noti->texts[0] : "");
	if (data)
		fclose(data);
}

int notification_post(notification *noti)
{
	if (!noti)
		return -22;
	char line[4000];
	size_t length = snprintf(line, sizeof line, "posted type %d layout %d:", noti->type, noti->layout);
	for (int i = 0; i < 2 && length < sizeof line; i++) {
		if (noti->texts[i])
			length += snprintf(line + length, sizeof line - length, " %s \"%s\"", i ? "content" : "title", noti->texts[i]);
		if (noti->variables[i] && length < sizeof line)
			length += snprintf(line + length, sizeof line - length, " with %s", noti->variables[i]);
	}
	if (length < sizeof line)
		snprintf(line + length, sizeof line - length, " image %s display 0x%02x launch %s", noti->image ? noti->image : "(none)",
			noti->display, noti->launch ? noti->launch : "(none)");
	stub_report("notification", "%s", line);
	load();
	notification *copy = notification_create(noti->type);
	set(&copy->texts[0], noti->texts[0]);
	copy->next = posted;
	posted = copy;
	save();
	return 0;
}

int notification_delete_all(int type)
{
	int count = 0;
	load();
	for (notification **noti = &posted; *noti;) {
		if ((*noti)->type == type) {
			notification *gone = *noti;
			*noti = gone->next;
			noti_free(gone);
			count++;
		} else {
			noti = &(*noti)->next;
		}
	}
	save();
	stub_report("notification", "deleted all of type %d (%d)", type, count);
	return 0;
}

/* The notifications posted, of one type or of any (-1); an empty answer is a NULL list. */
int notification_get_detail_list(const char *app_id, int group_id, int priv_id, int type, notification_list **list)
{
	*list = NULL;
	load();
	for (notification *noti = posted; noti; noti = noti->next) {
		if (type != -1 && noti->type != type)
			continue;
		notification_list *entry = calloc(1, sizeof(notification_list));
		entry->noti = noti;
		entry->next = *list;
		*list = entry;
	}
	return 0;
}

int notification_free_list(notification_list *list)
{
	while (list) {
		notification_list *next = list->next;
		free(list);
		list = next;
	}
	return 0;
}

int notification_status_message_post(const char *message)
{
	stub_report("notification", "status \"%s\"", message ? message : "");
	return 0;
}
