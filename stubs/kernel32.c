/* Stand-in for the Windows loader functions of kernel32.dll that DllInvok declares, on top of
 * dlopen. Mono maps kernel32.dll to the runtime itself, so this shared object is given to mono
 * through LD_PRELOAD (see the README). */
#include <dlfcn.h>
#include <stdlib.h>
#include <string.h>

int AddDllDirectory(const char *dir)
{
    return 1;   /* dlopen needs no search folders for the stand-in library */
}

void *LoadLibraryEx(const char *path, void *file, unsigned int flags)
{
    char *unix_path = strdup(path);
    for (char *c = unix_path; *c; c++)
        if (*c == '\\') *c = '/';
    void *handle = dlopen(unix_path, RTLD_NOW);
    free(unix_path);
    return handle;
}

void *GetProcAddress(void *module, const char *name)
{
    return dlsym(module, name);
}

int FreeLibrary(void *module)
{
    return module != NULL && dlclose(module) == 0;
}
