/* Stand-in for the device's HID library (HidDriver.dll), so that the tests run on Linux: one
 * device is attached and answers to the VID/PID that the shipped config.db names. It holds a
 * small memory, and every write is also appended to HidDriver_writes.bin in the current
 * directory, so that a test can read what the device received. Only the calls the project makes,
 * in the signatures of src/Invoke/HidDriver.cs. */
#include <stdio.h>
#include <string.h>

typedef struct { unsigned int uVID, uPID, uReportId; } GDriverInfo;
typedef struct { void *ptrDevice; unsigned short InputReportLen, OutputReportLen; } GDeviceInfo;

#define DEVICE_VID 0x1A2B
#define DEVICE_PID 0x3C4D
#define REPORT_LEN 65
#define MEMORY_SIZE 8192

static unsigned char memory[MEMORY_SIZE];

static int attached(GDriverInfo info)
{
    return info.uVID == DEVICE_VID && info.uPID == DEVICE_PID;
}

static int outside(void *hDevice, int nLength, int nAddress)
{
    return hDevice != memory || nLength < 0 || nAddress < 0 || nAddress + nLength > MEMORY_SIZE;
}

int GvHidCount(GDriverInfo info)
{
    return attached(info) ? 1 : 0;
}

int GvHidSearch(GDriverInfo info, GDeviceInfo *devices, int *nCount)
{
    if (!attached(info)) {
        *nCount = 0;
        return 1;
    }
    devices[0].ptrDevice = memory;
    devices[0].InputReportLen = REPORT_LEN;
    devices[0].OutputReportLen = REPORT_LEN;
    *nCount = 1;
    return 0;
}

int GvHidWriteByte(void *hDevice, const unsigned char *buffer, int nLength, int nAddress)
{
    FILE *record;
    if (outside(hDevice, nLength, nAddress))
        return 1;
    memcpy(memory + nAddress, buffer, nLength);
    record = fopen("HidDriver_writes.bin", "ab");
    if (record == NULL)
        return 1;
    fwrite(buffer, 1, nLength, record);
    fclose(record);
    return 0;
}

int GvHidWrite4KByte(void *hDevice, const unsigned char *buffer, int nAddress)
{
    return GvHidWriteByte(hDevice, buffer, 4096, nAddress);
}

int GvHidReadByte(void *hDevice, unsigned char *buffer, int *nLength, int nAddress, int isMCU)
{
    if (outside(hDevice, *nLength, nAddress))
        return 1;
    memcpy(buffer, memory + nAddress, *nLength);
    return 0;
}
