/* Stand-in for the device's LED library (GpLedLib.dll), so that the tests run on Linux: one device
 * with one LED id, whose firmware is that of the shipped image (1.9). Only the calls the project
 * makes, in the signatures of src/Invoke/LedDll.cs. */
#define DEVICE_LED_ID 1
#define GvLED_NO_ERROR 0
#define GvLED_NO_DEVICE 1

unsigned int dllexp_GvLedInitial2(int *iDeviceCount, int *iDeviceIdArray, int iInitType, int iK7InitLater)
{
    iDeviceIdArray[0] = DEVICE_LED_ID;
    *iDeviceCount = 1;
    return GvLED_NO_ERROR;
}

unsigned int dllexp_GvLedGetDeviceFWVersion(int nDeviceLedId, int *iMajorVersion, int *iMinorVersion)
{
    if (nDeviceLedId != DEVICE_LED_ID)
        return GvLED_NO_DEVICE;
    *iMajorVersion = 1;
    *iMinorVersion = 9;
    return GvLED_NO_ERROR;
}
