/* Stand-in for the handheld OS's coredll.dll: a named mutex (CreateMutex, ReleaseMutex) that holds
   across processes. Each name is a lock file in the temp folder; the first handle to lock it owns
   the mutex until its process ends. Mono stores errno as the P/Invoke's last error. */
#include <errno.h>
#include <fcntl.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <sys/file.h>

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
