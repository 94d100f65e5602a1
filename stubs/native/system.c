/* Stand-in for the platform's small system libraries, one source for each name: system information
 * (libcapi-system-info.so.0, from stub-data/system-info.tsv), haptic feedback (libfeedback.so.0), the display
 * (libcapi-system-device.so.0) and the system popup service (libsyspopup.so.0). What reaches the device is
 * printed. */
#include "stub.h"

/* A copy that the caller frees; a key the data does not name is not supported (-1). */
int system_info_get_platform_string(const char *key, char **value)
{
	*value = key ? stub_data_lookup("system-info.tsv", key) : NULL;
	return *value ? 0 : -1;
}

int feedback_initialize(void)
{
	return 0;
}

int feedback_deinitialize(void)
{
	return 0;
}

int feedback_play(int pattern)
{
	stub_report("feedback", "pattern %d played", pattern);
	return 0;
}

int device_display_change_state(int state)
{
	stub_report("display", "state %d", state);
	return 0;
}

/* No other system popup is shown here. */
int syspopup_has_popup(void *bundle)
{
	return 0;
}
