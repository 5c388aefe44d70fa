using Microsoft.VisualC;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

/// <summary>
/// The host's native custom-properties page, handed on to Module1.
/// </summary>
// ReSharper disable once CheckNamespace
[NativeCppClass]
[MiscellaneousBits(64)]
[DebugInfoInPDB]
[StructLayout(LayoutKind.Sequential, Size=4)]
public struct wfxCPropsInterface
{
}
