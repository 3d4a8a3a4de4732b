/*
 * Sequential-layout struct for native interop. Its style flags sit first, followed by a point and
 * a rectangle.
 */
using System;
using System.Runtime.InteropServices;


namespace dormeTix.Core.Platforms
{
	[StructLayout( LayoutKind.Sequential )]
	public struct COMPOSITIONFORM 
	{
		public CompositionFormStyles dwStyle;
		public POINT ptCurrentPos;
		public RECT rcArea;
	}

	/// <summary>
	/// Apart from CFS_DEFAULT, which is zero, each member is a single bit.
	/// </summary>
	[Flags]
	public enum CompositionFormStyles : uint
	{
		CFS_DEFAULT = 0x0000U,
		CFS_RECT = 0x0001U,
		CFS_POINT = 0x0002U,
		CFS_FORCE_POSITION = 0x0020U,
		CFS_CANDIDATEPOS = 0x0040U,
		CFS_EXCLUDE = 0x0080U
	}

}
