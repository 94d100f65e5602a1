/* Stand-in for the platform's privacy privilege manager (libcapi-privacy-privilege-manager.so.0), which takes the
 * answers of a consent popup, and for its privilege information (libprivilege-info.so.1), which names a privacy for
 * the user from stub-data/privacy.tsv. One source serves both libraries. */
#include "stub.h"

static const char *const answers[] = { "ALLOW_FOREVER", "DENY_FOREVER", "DENY_ONCE" };

/* Prints the popup id and each privacy with its answer. */
int ppm_popup_send_response(int popup_id, const char **privacies, const int *responses, unsigned int count)
{
	char line[3000];
	int length = 0;
	for (unsigned int i = 0; i < count && length < (int)sizeof line; i++)
		length += snprintf(line + length, sizeof line - length, " %s=%s", privacies[i],
			responses[i] >= 0 && responses[i] <= 2 ? answers[responses[i]] : "?");
	line[length < (int)sizeof line ? length : (int)sizeof line - 1] = '\0';
	stub_report("privacy", "popup %d answered:%s", popup_id, line);
	return 0;
}

/* The display name of a privacy; an unknown privacy is an invalid parameter (-22) and gives no name. */
int privilege_info_get_privacy_display(const char *privacy, char **display_name)
{
	*display_name = privacy ? stub_data_lookup("privacy.tsv", privacy) : NULL;
	return *display_name ? 0 : -22;
}
