/* The in-memory form of an app control, shared by the native stand-ins: the app-control library makes and changes
 * them, the others read one they are handed. */
#ifndef STUB_APP_CONTROL_H
#define STUB_APP_CONTROL_H

#include "bundle.h"

typedef struct app_control_s {
	char *operation, *app_id, *uri, *mime, *caller;
	bundle extras;
} app_control;

#endif
