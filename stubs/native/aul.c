/* Stand-in for the platform's application utility library (libaul.so.0): forwarding a launch request to another
 * application, sending a result back to the caller, and lowering the app group. Each call is printed; a forward
 * reaches only an application installed in stub-data/apps.json. */
#include "app_control.h"

int aul_forward_app(const char *app_id, bundle *b)
{
	char items[3000];
	if (!app_id || !b)
		return -22;
	if (!stub_app_found(app_id, NULL))
		return -1;
	bundle_describe(b, items, sizeof items);
	stub_report("aul", "forward to %s:%s", app_id, items);
	return 0;
}

int aul_svc_send_result(bundle *b, int result)
{
	char items[3000];
	if (!b)
		return -22;
	bundle_describe(b, items, sizeof items);
	stub_report("aul", "result %d sent:%s", result, items);
	return 0;
}

int aul_app_group_lower(int *exit)
{
	*exit = 0;
	stub_report("aul", "app group lowered");
	return 0;
}
