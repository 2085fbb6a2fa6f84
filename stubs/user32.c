/*
 * Stand-in for the two Windows user32.dll calls the program makes (Launcher.Program and
 * Launcher.NativeMethods). Mono's own user32 mapping lacks them, so this library is copied beside
 * SecureFolder.exe as libuser32.dll.so ("user32.dll") and libuser32.so ("user32").
 */
#include <stdlib.h>
#include <string.h>
#include <pthread.h>

static char *names[0x3FFF];
static int count;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

/* One id per distinct name, from 0xC000 up, as Windows gives registered messages. */
int RegisterWindowMessage(const char *name)
{
	int i, id = 0;
	if (name == NULL)
		return 0;
	pthread_mutex_lock(&lock);
	for (i = 0; i < count; i++)
		if (strcmp(names[i], name) == 0)
			id = 0xC000 + i;
	if (id == 0 && count < 0x3FFF) {
		names[count] = strdup(name);
		id = 0xC000 + count++;
	}
	pthread_mutex_unlock(&lock);
	return id;
}

/* No other window is reachable here: the message is not posted. */
int PostMessage(void *hwnd, int msg, void *wparam, void *lparam)
{
	(void)hwnd; (void)msg; (void)wparam; (void)lparam;
	return 0;
}
