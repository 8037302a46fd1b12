/*
 * Shared by the native stand-ins: the path of a file in the folder of the library that includes this.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdio.h>
#include <string.h>

/* writes into path the path of name beside this library; 0 when the library can't be found */
static int path_beside(const char *name, char *path, size_t size)
{
    Dl_info info;
    char *slash;

    if (!dladdr((void *)path_beside, &info))
        return 0;
    snprintf(path, size, "%s", info.dli_fname);
    slash = strrchr(path, '/');
    snprintf(slash ? slash + 1 : path, size - (slash ? slash + 1 - path : 0), "%s", name);
    return 1;
}
