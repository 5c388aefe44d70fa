// Stand-in for the native window and the window calls: a window is alive or destroyed, shown or
// hidden, and Focused shows which one has the focus.

public struct HWND__
{
    public bool Destroyed, Hidden;
}

public static unsafe partial class Module1
{
    public static HWND__* Focused;

    public static int IsWindow(HWND__* hWnd) => hWnd->Destroyed ? 0 : 1;

    public static int IsWindowVisible(HWND__* hWnd) => hWnd->Hidden ? 0 : 1;

    public static void SetFocus(HWND__* hWnd) => Focused = hWnd;
}
