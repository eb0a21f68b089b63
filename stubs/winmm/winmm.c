/*
 * STAND-IN for the Windows sound library winmm.dll, for running under Mono (Linux).
 * 004's Scheduler.SetDebugMessage plays Notify.wav through winmm's PlaySound when a test fails
 * (WorkspaceConfig.EnableSound, on by default); without a library of that name the call throws
 * and the failed test aborts the whole run. This stand-in plays nothing and reports success.
 * Built by gcc into libwinmm.so beside the program (see winmm.targets); Mono finds it for
 * [DllImport("winmm.dll")].
 */
int PlaySound(const char *sound, void *module, int flags)
{
    (void)sound;
    (void)module;
    (void)flags;
    return 1;
}
