#if (!COMPACT_FRAMEWORK)

namespace WinBTP.Autoupdate
{
    public enum AppUpdaterStatus
    {
        Idle,
        Running,
        Error
    }
    public enum AppUpdaterError
    {
        None,
        ErrorSoftwareUpdate,
        ErrorInitSoftware
    }

    public delegate void OnStatusChangeHandler();
    public delegate void VoidChangeHandler();
}
#endif
