namespace MideTo
{
    /// <summary>
    /// The window messages that the controls' WndProc handles (WM_ values).
    /// </summary>
    internal enum WindowsMessages
    {
        DESTROY = 2,
        SETFOCUS = 7,
        PARENTNOTIFY = 528,
        LBUTTONDOWN = 513,
        RBUTTONDOWN = 516
    }
}
