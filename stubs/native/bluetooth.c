/* Stand-in for the platform's Bluetooth library (libcapi-network-bluetooth.so.0): the adapter's state starts from
 * stub-data/bluetooth.tsv and is kept in memory; enabling it turns it on and calls the registered state callback.
 * What reaches the adapter (enable, visibility, cancelled bonding) is printed. */
#include "stub.h"

typedef void (*bt_adapter_state_changed_cb)(int result, int state, void *user_data);

static int adapter_state = -1;
static bt_adapter_state_changed_cb state_callback;
static void *state_user_data;

int bt_initialize(void)
{
	if (adapter_state < 0) {
		char *state = stub_data_lookup("bluetooth.tsv", "adapter-state");
		adapter_state = state && strcmp(state, "1") == 0;
		free(state);
	}
	return 0;
}

int bt_deinitialize(void)
{
	return 0;
}

/* 0 is off, 1 is on. */
int bt_adapter_get_state(int *state)
{
	bt_initialize();
	*state = adapter_state;
	return 0;
}

int bt_adapter_set_state_changed_cb(bt_adapter_state_changed_cb callback, void *user_data)
{
	state_callback = callback;
	state_user_data = user_data;
	return 0;
}

int bt_adapter_unset_state_changed_cb(void)
{
	state_callback = NULL;
	return 0;
}

int bt_adapter_enable(void)
{
	bt_initialize();
	if (adapter_state == 1)
		return -114; /* already done */
	adapter_state = 1;
	stub_report("bluetooth", "adapter enabled");
	if (state_callback)
		state_callback(0, 1, state_user_data);
	return 0;
}

int bt_adapter_set_visibility(int mode, int timeout_sec)
{
	stub_report("bluetooth", "visibility mode %d for %d s", mode, timeout_sec);
	return 0;
}

int bt_device_cancel_bonding(void)
{
	stub_report("bluetooth", "bonding cancelled");
	return 0;
}
