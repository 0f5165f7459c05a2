/*
 * Stand-in for the native macOS app's embedding of Mono (the app itself can't be had). It starts
 * Mono, registers the 39 internal calls of the midlayer's Interop/Native*.cs before any managed
 * call, each forwarding to the static method of the same class and name in the C# stand-in host
 * (namespace StandInHost), then runs the C# host's Main.
 *
 * Usage: launcher StandInHost.exe [config-file]   (the config defaults to StandInHost.exe.config)
 */
#include <libgen.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <mono/jit/jit.h>
#include <mono/metadata/appdomain.h>
#include <mono/metadata/assembly.h>
#include <mono/metadata/exception.h>
#include <mono/metadata/mono-config.h>

static MonoImage *host_image;

/* Calls StandInHost.<cls>::<name> with args; a managed exception is raised in the caller. */
static MonoObject *forward(const char *cls, const char *name, int argc, void **args)
{
    MonoClass *klass = mono_class_from_name(host_image, "StandInHost", cls);
    MonoMethod *method = klass ? mono_class_get_method_from_name(klass, name, argc) : NULL;
    MonoObject *exception = NULL;
    MonoObject *result;

    if (!method) {
        fprintf(stderr, "launcher: StandInHost.%s::%s not found\n", cls, name);
        exit(2);
    }
    result = mono_runtime_invoke(method, NULL, args, &exception);
    if (exception)
        mono_raise_exception((MonoException *)exception);
    return result;
}

typedef MonoObject *O;
#define R0(c, n) static O c##_##n(void) { return forward(#c, #n, 0, NULL); }
#define R1(c, n) static O c##_##n(O a) { void *v[] = { a }; return forward(#c, #n, 1, v); }
#define R2(c, n) static O c##_##n(O a, O b) { void *v[] = { a, b }; return forward(#c, #n, 2, v); }
#define V0(c, n) static void c##_##n(void) { forward(#c, #n, 0, NULL); }
#define V1(c, n) static void c##_##n(O a) { void *v[] = { a }; forward(#c, #n, 1, v); }
#define V2(c, n) static void c##_##n(O a, O b) { void *v[] = { a, b }; forward(#c, #n, 2, v); }
#define V3(c, n) static void c##_##n(O a, O b, O d) { void *v[] = { a, b, d }; forward(#c, #n, 3, v); }
#define V4(c, n) static void c##_##n(O a, O b, O d, O e) { void *v[] = { a, b, d, e }; forward(#c, #n, 4, v); }
#define VB(c, n) static void c##_##n(MonoBoolean a) { void *v[] = { &a }; forward(#c, #n, 1, v); }
#define VI3(c, n) static void c##_##n(int32_t a, O b, O d, O e) { void *v[] = { &a, b, d, e }; forward(#c, #n, 4, v); }

#define CALLS(X) \
    X(R1, NativeGet, BundleInfo) X(R0, NativeGet, ProcessInfoArguments) X(R2, NativeGet, ResourcePath) \
    X(R0, NativeGet, UserLibraryPath) X(R0, NativeGet, SystemArchitecture) X(R0, NativeGet, OSVersion) \
    X(V2, NativeSendEvent, EngineUnhandledException) X(V1, NativeSendEvent, UpdateInfoChanged) \
    X(V1, NativeSendEvent, UserProfileInfoChanged) X(V0, NativeSendEvent, EngineClearedUsername) \
    X(V0, NativeSendEvent, EngineClearedPassword) X(V1, NativeSendEvent, BillingInfoChanged) \
    X(V1, NativeSendEvent, OriginalIpInfoChanged) X(V1, NativeSendEvent, VpnIpInfoChanged) \
    X(V0, NativeSendEvent, ServersChanged) X(V1, NativeSendEvent, SelectedServerChanged) \
    X(V1, NativeSendEvent, PreferredServerChanged) X(V1, NativeSendEvent, FavouriteServersChanged) \
    X(V1, NativeSendMessage, AuthenticatingStateError) X(V1, NativeSendMessage, LoadingFailedStateError) \
    X(V1, NativeSendMessage, ConnectingStateError) X(V1, NativeSendMessage, ConnectedStateError) \
    X(VI3, NativeSendMessage, Log) X(V3, NativeSendMessage, DiagnosticsLog) \
    X(VB, NativeSendState, StateInitializing) X(VB, NativeSendState, StateAuthenticationRequired) \
    X(VB, NativeSendState, StateAuthenticating) X(VB, NativeSendState, StateLoading) \
    X(VB, NativeSendState, StateLoadingFailed) X(VB, NativeSendState, StateNotifying) \
    X(VB, NativeSendState, StateDisconnected) X(VB, NativeSendState, StateServerSelecting) \
    X(VB, NativeSendState, StateConnecting) X(VB, NativeSendState, StateConnected) \
    X(VB, NativeSendState, StateDisconnecting) X(V0, NativeSendState, StateCancelling) \
    X(V4, NativeSendVpn, Connect) X(V0, NativeSendVpn, CancelConnecting) X(V0, NativeSendVpn, Disconnect)

#define DEFINE(shape, c, n) shape(c, n)
CALLS(DEFINE)

#define REGISTER(shape, c, n) \
    mono_add_internal_call("Nornevik.IXRIRA.ProVpn.Client.Midlayer.Interop." #c "::" #n, (const void *)c##_##n);

int main(int argc, char **argv)
{
    char config[4096], directory[4096];
    MonoDomain *domain;
    MonoAssembly *assembly;

    if (argc < 2) {
        fprintf(stderr, "usage: %s StandInHost.exe [config-file]\n", argv[0]);
        return 2;
    }
    snprintf(config, sizeof config, "%s", argc > 2 ? argv[2] : argv[1]);
    if (argc <= 2)
        strncat(config, ".config", sizeof config - strlen(config) - 1);
    snprintf(directory, sizeof directory, "%s", argv[1]);

    mono_config_parse(NULL);
    domain = mono_jit_init_version("StandInHost", "v4.0.30319");
    mono_domain_set_config(domain, dirname(directory), config);
    assembly = mono_domain_assembly_open(domain, argv[1]);
    if (!assembly) {
        fprintf(stderr, "launcher: cannot open %s\n", argv[1]);
        return 2;
    }
    host_image = mono_assembly_get_image(assembly);

    CALLS(REGISTER)

    exit(mono_jit_exec(domain, assembly, argc - 1, argv + 1));
}
