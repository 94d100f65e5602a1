/* Stand-in for the platform's voice-control setting library (libvc-setting.so.0): the engines, languages, current
 * engine and language, auto language and wake-up start from stub-data/voice-control.tsv and are kept in memory.
 * Each change is printed and runs the registered callbacks: the enabled callback follows wake-up, the engine
 * callback the current engine. */
#include "stub.h"

typedef int (*vc_language_cb)(const char *language, void *user_data);
typedef int (*vc_engine_cb)(const char *engine_name, const char *engine_appid, void *user_data);
typedef void (*vc_enabled_changed_cb)(int enabled, void *user_data);
typedef void (*vc_engine_changed_cb)(const char *engine_appid, void *user_data);

static char *engines[32][2], *languages[64];
static int engine_count, language_count, loaded, auto_language, wake_up;
static char *engine, *language;
static vc_enabled_changed_cb enabled_changed;
static vc_engine_changed_cb engine_changed;
static void *enabled_user_data, *engine_user_data;

/* Reads the data file: "engine<TAB>appid<TAB>name", "language<TAB>id", and "engine", "language", "auto-language",
 * "wake-up" settings as "setting<TAB>key<TAB>value" lines. */
static void load(void)
{
	FILE *data = stub_data_open("voice-control.tsv", "r");
	char line[1024];
	loaded = 1;
	while (data && fgets(line, sizeof line, data)) {
		line[strcspn(line, "\r\n")] = '\0';
		char *kind = strtok(line, "\t"), *first = strtok(NULL, "\t"), *second = strtok(NULL, "\t");
		if (!kind || !first)
			continue;
		if (strcmp(kind, "engine") == 0 && second && engine_count < 32) {
			engines[engine_count][0] = strdup(first);
			engines[engine_count++][1] = strdup(second);
		} else if (strcmp(kind, "language") == 0 && language_count < 64) {
			languages[language_count++] = strdup(first);
		} else if (strcmp(kind, "setting") == 0 && second) {
			if (strcmp(first, "engine") == 0)
				engine = strdup(second);
			else if (strcmp(first, "language") == 0)
				language = strdup(second);
			else if (strcmp(first, "auto-language") == 0)
				auto_language = atoi(second);
			else if (strcmp(first, "wake-up") == 0)
				wake_up = atoi(second);
		}
	}
	if (data)
		fclose(data);
}

int vc_setting_initialize(void)
{
	if (!loaded)
		load();
	stub_report("voice-control", "client initialized");
	return 0;
}

int vc_setting_deinitialize(void)
{
	stub_report("voice-control", "client deinitialized");
	return 0;
}

int vc_setting_foreach_supported_languages(vc_language_cb callback, void *user_data)
{
	for (int i = 0; i < language_count && callback(languages[i], user_data); i++)
		;
	return 0;
}

int vc_setting_foreach_supported_engines(vc_engine_cb callback, void *user_data)
{
	for (int i = 0; i < engine_count && callback(engines[i][1], engines[i][0], user_data); i++)
		;
	return 0;
}

/* A copy that the caller frees. */
int vc_setting_get_language(char **value)
{
	*value = strdup(language ? language : "");
	return 0;
}

int vc_setting_set_language(const char *value)
{
	if (!value)
		return -22;
	free(language);
	language = strdup(value);
	stub_report("voice-control", "language set to %s", value);
	return 0;
}

int vc_setting_get_auto_language(int *value)
{
	*value = auto_language;
	return 0;
}

int vc_setting_set_auto_language(int value)
{
	auto_language = value != 0;
	stub_report("voice-control", "auto language set to %s", auto_language ? "on" : "off");
	return 0;
}

int vc_setting_get_engine(char **value)
{
	*value = strdup(engine ? engine : "");
	return 0;
}

/* An engine the data does not name is not found (-1012). */
int vc_setting_set_engine(const char *value)
{
	int known = 0;
	for (int i = 0; value && i < engine_count; i++)
		known |= strcmp(engines[i][0], value) == 0;
	if (!known)
		return -1012;
	free(engine);
	engine = strdup(value);
	stub_report("voice-control", "engine set to %s", value);
	if (engine_changed)
		engine_changed(engine, engine_user_data);
	return 0;
}

int vc_setting_get_wake_up(int *value)
{
	*value = wake_up;
	return 0;
}

/* Wake-up is what enables voice control, so a change of it is an enabled change. */
int vc_setting_set_wake_up(int value)
{
	int changed = (value != 0) != (wake_up != 0);
	wake_up = value;
	stub_report("voice-control", "wake-up set to %d", value);
	if (changed && enabled_changed)
		enabled_changed(value != 0, enabled_user_data);
	return 0;
}

int vc_setting_set_enabled_changed_cb(vc_enabled_changed_cb callback, void *user_data)
{
	enabled_changed = callback;
	enabled_user_data = user_data;
	return 0;
}

int vc_setting_unset_enabled_changed_cb(void)
{
	enabled_changed = NULL;
	return 0;
}

int vc_setting_set_engine_changed_cb(vc_engine_changed_cb callback, void *user_data)
{
	engine_changed = callback;
	engine_user_data = user_data;
	return 0;
}

int vc_setting_unset_engine_changed_cb(void)
{
	engine_changed = NULL;
	return 0;
}
