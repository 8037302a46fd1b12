/*
 * Stand-in for Windows' COM runtime (ole32.dll), built as libole32.so. Only CoCreateInstance is
 * here: it hands the request to the dialer engine stand-in (DialerEngine.dll, in this library's
 * folder) through Mono's embedding API, which the mono executable exports.
 */
#include "beside.h"

#define REGDB_E_CLASSNOTREG 0x80040154
#define E_FAIL 0x80004005

extern void *mono_domain_get(void);
extern void *mono_domain_assembly_open(void *domain, const char *name);
extern void *mono_assembly_get_image(void *assembly);
extern void *mono_class_from_name(void *image, const char *name_space, const char *name);
extern void *mono_class_get_method_from_name(void *klass, const char *name, int param_count);
extern void *mono_runtime_invoke(void *method, void *obj, void **params, void **exc);
extern void *mono_object_unbox(void *obj);

static void *create_instance;

static void *find_create_instance(void)
{
    char path[4096];
    void *assembly;
    void *klass;

    if (!path_beside("DialerEngine.dll", path, sizeof path))
        return NULL;
    assembly = mono_domain_assembly_open(mono_domain_get(), path);
    if (!assembly)
        return NULL;
    klass = mono_class_from_name(mono_assembly_get_image(assembly), "DialerEngine", "DialerFacade");
    return klass ? mono_class_get_method_from_name(klass, "CreateInstance", 3) : NULL;
}

int CoCreateInstance(const void *clsid, void *outer, unsigned int ctx, const void *iid, void **ppv)
{
    void *args[3] = { &clsid, &iid, &ppv };
    void *exc = NULL;
    void *ret;

    *ppv = NULL;
    if (!create_instance)
        create_instance = find_create_instance();
    if (!create_instance)
        return REGDB_E_CLASSNOTREG;
    ret = mono_runtime_invoke(create_instance, NULL, args, &exc);
    return exc ? E_FAIL : *(int *)mono_object_unbox(ret);
}
