// Stand-in for ATL's native wide string: a buffer points at its characters; er copies, es frees
// and eq reads them.
using System.Runtime.InteropServices;

namespace ATL
{
public unsafe struct WideCharBuffer
{
    public char* Chars;

    public WideCharBuffer(string text)
    {
        Chars = (char*)Marshal.StringToHGlobalUni(text);
    }
}
}

public static unsafe partial class Module1
{
    public static void er(ATL.NativeString* self, ATL.NativeString* other)
    {
        char* copy = new ATL.WideCharBuffer(new string(eq((ATL.WideCharBuffer*)other))).Chars;
        es(self);
        ((ATL.WideCharBuffer*)self)->Chars = copy;
    }

    public static void es(ATL.NativeString* self)
    {
        Marshal.FreeHGlobal((System.IntPtr)((ATL.WideCharBuffer*)self)->Chars);
        ((ATL.WideCharBuffer*)self)->Chars = null;
    }

    public static char* eq(ATL.WideCharBuffer* buffer) => buffer->Chars;
}
