/* Stand-in for the platform's text-to-speech setting library (libtts-setting.so.0): opening and closing it, and
 * setting the default speed, are printed. */
#include "stub.h"

int tts_setting_initialize(void)
{
	stub_report("tts-setting", "initialized");
	return 0;
}

int tts_setting_finalize(void)
{
	stub_report("tts-setting", "finalized");
	return 0;
}

int tts_setting_set_speed(int speed)
{
	stub_report("tts-setting", "default speed set to %d", speed);
	return 0;
}
