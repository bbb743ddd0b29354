/*
 * Stand-in for kernel32's LoadLibrary, GetProcAddress and FreeLibrary, which
 * BellaRio.Edf.NativeMethods calls as on Windows. Mono sends every call into kernel32.dll to
 * the process itself, so this library is put into the mono process with LD_PRELOAD (see
 * README.md).
 */
#include <dlfcn.h>

void *LoadLibrary(const char *name)
{
    return dlopen(name, RTLD_NOW);
}

void *GetProcAddress(void *module, const char *name)
{
    return module ? dlsym(module, name) : 0;
}

int FreeLibrary(void *module)
{
    return module && dlclose(module) == 0;
}
