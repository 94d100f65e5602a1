/* Stand-in for the platform's VPN service library (libvpn-svc.so.0): a handle names an interface; bringing it up
 * or down is printed and succeeds. */
#include "stub.h"

typedef struct vpnsvc {
	char *iface;
} vpnsvc;

int vpnsvc_create(vpnsvc **handle)
{
	*handle = calloc(1, sizeof(vpnsvc));
	return 0;
}

int vpnsvc_destroy(vpnsvc *handle)
{
	if (!handle)
		return -22;
	free(handle->iface);
	free(handle);
	return 0;
}

int vpnsvc_set_iface_name(vpnsvc *handle, const char *name)
{
	if (!handle || !name)
		return -22;
	free(handle->iface);
	handle->iface = strdup(name);
	return 0;
}

int vpnsvc_up(vpnsvc *handle)
{
	stub_report("vpn", "%s up", handle->iface ? handle->iface : "(no interface)");
	return 0;
}

int vpnsvc_down(vpnsvc *handle)
{
	stub_report("vpn", "%s down", handle->iface ? handle->iface : "(no interface)");
	return 0;
}
