/* Stand-in for the Windows winmm.dll under Mono (mapped by EagleAliens' App.config).
   There is no sound device here: PlaySound plays nothing, writes the name of the file it was asked
   to play to standard error, and returns true. */
#include <stdio.h>

int PlaySound(const char *sound, void *module, int flags)
{
    (void)module;
    (void)flags;
    if (sound != NULL)
        fprintf(stderr, "PlaySound: %s\n", sound);
    return 1;
}
