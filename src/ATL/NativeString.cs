/*
 * Exposes two static pointer-based helpers for a 4-byte native string: Assign hands target and
 * source to Module1.er, while Release hands only the target to Module1.es.
 */
using Microsoft.VisualC;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace ATL
{
// ReSharper disable InconsistentNaming
[NativeCppClass]
[MiscellaneousBits(64)]
[DebugInfoInPDB]
[StructLayout(LayoutKind.Sequential, Size=4)]
public struct NativeString
{
	[SpecialName]
	public static unsafe void Assign(NativeString* self, NativeString* other)
	{
	    Module1.er(self, other);
	}

	[SpecialName]
	public static unsafe void Release(NativeString* self)
	{
	    Module1.es(self);
	}
}
// ReSharper restore InconsistentNaming
}
