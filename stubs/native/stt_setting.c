/* Stand-in for the platform's speech-to-text setting library (libstt-setting.so.0): the engines (id, name, setting
 * path) and their languages, the engine, default language, auto language and silence detection start from
 * stub-data/stt.tsv and are kept in memory. Each change is printed and runs the registered callbacks: the engine
 * callback for the engine, the config callback for the others. */
#include "stub.h"

typedef int (*stt_language_cb)(const char *engine_id, const char *language, void *user_data);
typedef int (*stt_engine_cb)(const char *engine_id, const char *engine_name, const char *setting_path, void *user_data);
typedef void (*stt_changed_cb)(void *user_data);

static char *engines[32][3], *languages[64][2];
static int engine_count, language_count, loaded, auto_language, silence;
static char *engine, *language;
static stt_changed_cb engine_changed, config_changed;
static void *engine_user_data, *config_user_data;

/* Reads "engine<TAB>id<TAB>name<TAB>setting path", "language<TAB>engine id<TAB>language" and
 * "setting<TAB>engine|language|auto-language|silence<TAB>value" lines. */
static void load(void)
{
	FILE *data = stub_data_open("stt.tsv", "r");
	char line[1024];
	loaded = 1;
	while (data && fgets(line, sizeof line, data)) {
		line[strcspn(line, "\r\n")] = '\0';
		char *kind = strtok(line, "\t"), *first = strtok(NULL, "\t"), *second = strtok(NULL, "\t"), *third = strtok(NULL, "\t");
		if (!kind || !first || !second)
			continue;
		if (strcmp(kind, "engine") == 0 && engine_count < 32) {
			engines[engine_count][0] = strdup(first);
			engines[engine_count][1] = strdup(second);
			engines[engine_count++][2] = strdup(third ? third : "");
		} else if (strcmp(kind, "language") == 0 && language_count < 64) {
			languages[language_count][0] = strdup(first);
			languages[language_count++][1] = strdup(second);
		} else if (strcmp(kind, "setting") == 0) {
			if (strcmp(first, "engine") == 0)
				engine = strdup(second);
			else if (strcmp(first, "language") == 0)
				language = strdup(second);
			else if (strcmp(first, "auto-language") == 0)
				auto_language = atoi(second);
			else if (strcmp(first, "silence") == 0)
				silence = atoi(second);
		}
	}
	if (data)
		fclose(data);
}

static void config_change(void)
{
	if (config_changed)
		config_changed(config_user_data);
}

int stt_setting_initialize(void)
{
	if (!loaded)
		load();
	stub_report("stt-setting", "initialized");
	return 0;
}

int stt_setting_finalize(void)
{
	stub_report("stt-setting", "finalized");
	return 0;
}

/* The languages of the current engine. */
int stt_setting_foreach_supported_languages(stt_language_cb callback, void *user_data)
{
	for (int i = 0; i < language_count; i++)
		if (engine && strcmp(languages[i][0], engine) == 0 && !callback(languages[i][0], languages[i][1], user_data))
			break;
	return 0;
}

int stt_setting_foreach_supported_engines(stt_engine_cb callback, void *user_data)
{
	for (int i = 0; i < engine_count && callback(engines[i][0], engines[i][1], engines[i][2], user_data); i++)
		;
	return 0;
}

/* A copy that the caller frees. */
int stt_setting_get_default_language(char **value)
{
	*value = strdup(language ? language : "");
	return 0;
}

int stt_setting_set_default_language(const char *value)
{
	if (!value)
		return -22;
	free(language);
	language = strdup(value);
	stub_report("stt-setting", "default language set to %s", value);
	config_change();
	return 0;
}

int stt_setting_get_auto_language(int *value)
{
	*value = auto_language;
	return 0;
}

int stt_setting_set_auto_language(int value)
{
	auto_language = value != 0;
	stub_report("stt-setting", "auto language set to %s", auto_language ? "on" : "off");
	config_change();
	return 0;
}

int stt_setting_get_engine(char **value)
{
	*value = strdup(engine ? engine : "");
	return 0;
}

/* An engine the data does not name is not found (-1012). */
int stt_setting_set_engine(const char *value)
{
	int known = 0;
	for (int i = 0; value && i < engine_count; i++)
		known |= strcmp(engines[i][0], value) == 0;
	if (!known)
		return -1012;
	free(engine);
	engine = strdup(value);
	stub_report("stt-setting", "engine set to %s", value);
	if (engine_changed)
		engine_changed(engine_user_data);
	return 0;
}

int stt_setting_get_silence_detection(int *value)
{
	*value = silence;
	return 0;
}

int stt_setting_set_silence_detection(int value)
{
	silence = value != 0;
	stub_report("stt-setting", "silence detection set to %s", silence ? "on" : "off");
	config_change();
	return 0;
}

int stt_setting_set_engine_changed_cb(stt_changed_cb callback, void *user_data)
{
	engine_changed = callback;
	engine_user_data = user_data;
	return 0;
}

int stt_setting_unset_engine_changed_cb(void)
{
	engine_changed = NULL;
	return 0;
}

int stt_setting_set_config_changed_cb(stt_changed_cb callback, void *user_data)
{
	config_changed = callback;
	config_user_data = user_data;
	return 0;
}

int stt_setting_unset_config_changed_cb(void)
{
	config_changed = NULL;
	return 0;
}
