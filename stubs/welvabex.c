/* Stand-in for the welvabex SDK's native core: keeps the function that asks the app for a dispatch
   on its own thread, asks for one during init, and reports each dispatch when it comes. */
#include <stdio.h>
#include <string.h>

typedef void (*RequestAppThreadFunc)(void);

static RequestAppThreadFunc requestAppThread;
static char searchPath[4096];
static int dispatches;

void Welvabex_SdkLoader_setRequestAppThreadFunc(RequestAppThreadFunc func) { requestAppThread = func; }

void Welvabex_SdkLoader_init(void)
{
    if (requestAppThread) requestAppThread();
}

void Welvabex_SdkLoader_dispatchAppThread(void)
{
    dispatches++;
    printf("welvabex: app-thread dispatch %d\n", dispatches);
    fflush(stdout);
}

void Welvabex_SdkLoader_addSearchPath(const char *path) { strncpy(searchPath, path, sizeof searchPath - 1); }

/* How many dispatches have come, for the tests. */
int Welvabex_SdkLoader_dispatchCount(void) { return dispatches; }
