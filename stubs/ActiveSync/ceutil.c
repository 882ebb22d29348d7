/* Stand-in for ActiveSync's ceutil.dll: CeGetDeviceId answers the id of the cradled device.
   No device can be cradled here, so the id comes from the setting CEUTIL_DEVICE_ID (a number):
   0, or no setting, means no device is cradled. */
#include <stdint.h>
#include <stdlib.h>

intptr_t CeGetDeviceId(void)
{
    const char *id = getenv("CEUTIL_DEVICE_ID");
    return id ? (intptr_t)strtol(id, NULL, 10) : 0;
}
