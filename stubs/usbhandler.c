/*
 * Stand-in for usbhandler.dll and the Zalbeza phone behind it, which can't be had here.
 * USBHANDLER_PID (four hex digits, e.g. 0946) says which phone is plugged in, none when unset;
 * the folder USBHANDLER_FLASH stands for its flash memory. Only the members the program calls.
 * Built into a file named "\usbhandler.dll", where Mono looks for "\\usbhandler.dll".
 */
#include <dirent.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

typedef void (*CallBackProgress)(unsigned int bytesSent, unsigned int bytesTotal);

static FILE *logFile;
static char backupPath[4096];

static const char *plugged(void)
{
    const char *pid = getenv("USBHANDLER_PID");
    return pid && *pid ? pid : NULL;
}

/* Joins folder and name with '/' and tells whether that is a regular file. */
static int file_in(char *path, size_t size, const char *folder, const char *name)
{
    struct stat st;
    snprintf(path, size, "%s/%s", folder, name);
    return stat(path, &st) == 0 && S_ISREG(st.st_mode);
}

/* Copies each file of folder from into folder to; 0 on success, 1 on failure. */
static int copy_files(const char *from, const char *to, CallBackProgress callback)
{
    char src[4096], dst[4096], buf[65536];
    unsigned int total = 0, sent = 0;
    struct dirent *entry;
    struct stat st;
    DIR *dir;
    size_t n;
    int failed = 0;

    if (!plugged() || !from || !to || !(dir = opendir(from)))
        return 1;
    while ((entry = readdir(dir)))
        if (file_in(src, sizeof src, from, entry->d_name) && stat(src, &st) == 0)
            total += (unsigned int)st.st_size;
    rewinddir(dir);
    while (!failed && (entry = readdir(dir))) {
        FILE *in, *out;
        if (!file_in(src, sizeof src, from, entry->d_name))
            continue;
        snprintf(dst, sizeof dst, "%s/%s", to, entry->d_name);
        in = fopen(src, "rb");
        out = fopen(dst, "wb");
        failed = !in || !out;
        while (!failed && (n = fread(buf, 1, sizeof buf, in)) > 0) {
            failed = fwrite(buf, 1, n, out) != n;
            sent += (unsigned int)n;
            if (callback)
                callback(sent, total);
        }
        if (in)
            fclose(in);
        if (out)
            fclose(out);
    }
    closedir(dir);
    return failed;
}

void Dll_Init(const char *sFileName, const char *sBackupPath)
{
    if (logFile)
        fclose(logFile);
    logFile = fopen(sFileName, "a");
    snprintf(backupPath, sizeof backupPath, "%s", sBackupPath);
}

int Dll_WriteLog(const char *logMsg)
{
    if (!logFile)
        return 1;
    fprintf(logFile, "%s\n", logMsg);
    fflush(logFile);
    return 0;
}

int Dll_CloseLog(void)
{
    if (logFile)
        fclose(logFile);
    logFile = NULL;
    return 0;
}

int Dll_GetProductId(char *bufName)
{
    if (!plugged())
        return 0;
    sprintf(bufName, "\\\\?\\usb#vid_0000&pid_%.4s", plugged());
    return 1;
}

int Dll_ConnectToDevice(int uiDeviceNumber, int dev)
{
    return plugged() != NULL;
}

int Dll_DumpDeviceData(const char *sDumpFileName)
{
    return copy_files(getenv("USBHANDLER_FLASH"), strcmp(sDumpFileName, "Backup") ? sDumpFileName : backupPath, NULL);
}

int Dll_EraseFirmware(unsigned int eraseSize)
{
    const char *flash = getenv("USBHANDLER_FLASH");
    char path[4096];
    struct dirent *entry;
    DIR *dir;

    if (!plugged() || !flash || !(dir = opendir(flash)))
        return 1;
    while ((entry = readdir(dir)))
        if (file_in(path, sizeof path, flash, entry->d_name))
            remove(path);
    closedir(dir);
    return 0;
}

int Dll_IsEraseComplete(void)
{
    return 0;
}

int Dll_UploadFile(const char *sUploadFileName, CallBackProgress callback)
{
    return copy_files(sUploadFileName, getenv("USBHANDLER_FLASH"), callback);
}

void Dll_UpgradeComplete(unsigned int errorCode)
{
    char msg[64];
    snprintf(msg, sizeof msg, "Upgrade complete: %u", errorCode);
    Dll_WriteLog(msg);
}
