/* Stand-in for the Windows kernel32 raw-disk calls that DeviceLibrary makes (mapped for
 * "kernel32.dll" by DeviceLibrary.dll.config). \\.\PhysicalDrive<N> opens the image file
 * "PhysicalDrive<N>" of the USB stand-in folder TSD_USB_DIR; reads, writes, seeks and flushes act
 * on that file; volume lock, unlock, dismount and media removal succeed; the geometry comes from
 * the file's size (512-byte sectors). Errors are left in errno as Windows error codes, which is
 * where Mono's SetLastError reads them. */
#include <errno.h>
#include <fcntl.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>
#include <unistd.h>

#define ERROR_FILE_NOT_FOUND 2
#define ERROR_INVALID_HANDLE 6
#define ERROR_HANDLE_EOF 38
#define ERROR_INVALID_PARAMETER 87
#define GENERIC_WRITE 0x40000000u
#define INVALID_SET_FILE_POINTER 0xFFFFFFFFu
#define IOCTL_DISK_GET_DRIVE_GEOMETRY 0x70000u

typedef struct { int64_t cylinders; int32_t media_type, tracks_per_cylinder, sectors_per_track, bytes_per_sector; } disk_geometry;

intptr_t CreateFile(const char *path, uint32_t access, uint32_t share, void *security, uint32_t disposition, uint32_t flags, void *template_file)
{
    const char *prefix = "\\\\.\\PhysicalDrive";
    const char *dir = getenv("TSD_USB_DIR");
    char file[4096];
    if (path == NULL || dir == NULL || strncasecmp(path, prefix, strlen(prefix)) != 0) { errno = ERROR_FILE_NOT_FOUND; return -1; }
    snprintf(file, sizeof file, "%s/PhysicalDrive%d", dir, atoi(path + strlen(prefix)));
    int fd = open(file, (access & GENERIC_WRITE) ? O_RDWR : O_RDONLY);
    if (fd < 0) { errno = ERROR_FILE_NOT_FOUND; return -1; }
    return fd;
}

int CloseHandle(intptr_t handle) { return close((int)handle) == 0; }

uint32_t SetFilePointer(intptr_t handle, int32_t low, int32_t *high, uint32_t method)
{
    int64_t distance = high ? (((int64_t)*high << 32) | (uint32_t)low) : low;
    off_t pos = lseek((int)handle, distance, method == 0 ? SEEK_SET : method == 1 ? SEEK_CUR : SEEK_END);
    if (pos < 0) { errno = ERROR_INVALID_PARAMETER; return INVALID_SET_FILE_POINTER; }
    if (high) *high = (int32_t)(pos >> 32);
    errno = 0;
    return (uint32_t)pos;
}

int ReadFile(intptr_t handle, uint8_t *buffer, int32_t count, int32_t *read_count, void *overlapped)
{
    ssize_t n = read((int)handle, buffer, count);
    if (n < 0) { errno = ERROR_INVALID_HANDLE; return 0; }
    *read_count = (int32_t)n;
    if (n < count) errno = ERROR_HANDLE_EOF;
    return 1;
}

int WriteFile(intptr_t handle, const uint8_t *buffer, int32_t count, int32_t *written, void *overlapped)
{
    ssize_t n = write((int)handle, buffer, count);
    if (n < 0) { errno = ERROR_INVALID_HANDLE; return 0; }
    *written = (int32_t)n;
    return 1;
}

int FlushFileBuffers(intptr_t handle) { return fsync((int)handle) == 0; }

int DeviceIoControl(intptr_t handle, uint32_t code, void *in, int32_t in_size, void *out, int32_t out_size, int32_t *returned, void *overlapped)
{
    struct stat st;
    if (fstat((int)handle, &st) != 0) { errno = ERROR_INVALID_HANDLE; return 0; }
    if (returned) *returned = 0;
    if (code == IOCTL_DISK_GET_DRIVE_GEOMETRY) {
        if (out == NULL || out_size < (int32_t)sizeof(disk_geometry)) { errno = ERROR_INVALID_PARAMETER; return 0; }
        disk_geometry *g = out;
        g->cylinders = st.st_size / 512;
        g->media_type = 11; /* removable media */
        g->tracks_per_cylinder = 1;
        g->sectors_per_track = 1;
        g->bytes_per_sector = 512;
        if (returned) *returned = sizeof(disk_geometry);
    }
    return 1;
}

int DeleteVolumeMountPoint(const char *mount_point) { return 1; }

void SetLastError(uint32_t code) { errno = (int)code; }
