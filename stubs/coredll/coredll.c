/* Stand-in for the handheld OS's coredll.dll: a named mutex (CreateMutex, ReleaseMutex) that holds
   across processes. Each name is a lock file in the temp folder; the first handle to lock it owns
   the mutex until its process ends. Mono stores errno as the P/Invoke's last error.
   SHGetSpecialFolderPath gives each special folder id one folder named after it under
   <temp folder>/coredll-folders (Personal, Programs, Favorites, StartUp, Fonts, Windows,
   ProgramFiles). */
#include <errno.h>
#include <fcntl.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/file.h>
#include <sys/stat.h>

#define ERROR_ALREADY_EXISTS 183
#define ERROR_NOT_OWNER 288

void *CreateMutex(void *attributes, int initialOwner, const char *name)
{
    char path[4096];
    const char *tmp = getenv("TMPDIR");
    snprintf(path, sizeof path, "%s/coredll-mutex-%s", tmp ? tmp : "/tmp", name);
    int fd = open(path, O_RDWR | O_CREAT | O_CLOEXEC, 0666);
    if (fd < 0)
        return NULL;
    /* The handle is the descriptor + 1, so descriptor 0 is no null handle. */
    int held = flock(fd, LOCK_EX | LOCK_NB) != 0;
    errno = held ? ERROR_ALREADY_EXISTS : 0;
    return (void *)(intptr_t)(fd + 1);
}

int ReleaseMutex(void *mutex)
{
    /* Locking again succeeds only on the handle that holds the lock. */
    if (flock((int)(intptr_t)mutex - 1, LOCK_EX | LOCK_NB) != 0) {
        errno = ERROR_NOT_OWNER;
        return 0;
    }
    errno = 0;
    return 1;
}

int SHGetSpecialFolderPath(void *owner, char *path, int folder, int create)
{
    const char *name;
    switch (folder) {
    case 0x0002: name = "Programs"; break;
    case 0x0005: name = "Personal"; break;
    case 0x0006: name = "Favorites"; break;
    case 0x0007: name = "StartUp"; break;
    case 0x0014: name = "Fonts"; break;
    case 0x0024: name = "Windows"; break;
    case 0x0026: name = "ProgramFiles"; break;
    default: return 0;
    }
    /* The caller's buffer holds 255 characters. */
    const char *tmp = getenv("TMPDIR");
    snprintf(path, 255, "%s/coredll-folders", tmp ? tmp : "/tmp");
    if (create)
        mkdir(path, 0777);
    size_t length = strlen(path);
    snprintf(path + length, 255 - length, "/%s", name);
    if (create)
        mkdir(path, 0777);
    return 1;
}
