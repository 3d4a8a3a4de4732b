/*
 * Sequential struct that pairs an int type code with a MOUSEINPUT payload.
 */
using System.Runtime.InteropServices;

namespace dormeTix.Core.Platforms
{
    [StructLayout(LayoutKind.Sequential)]
    public struct INPUT
    {
        public int type;
        /// <summary>
        /// http://msdn.microsoft.com/zh-tw/library/ms646271(VS.85).aspx
        /// </summary>
        public MOUSEINPUT mi;
    }
}
