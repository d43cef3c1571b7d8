using System;
using System.Runtime.InteropServices;

namespace VELRENIA.RCD.Model.IntergrationWithHope
{
    /// <summary>
    /// The Hope program's native library (Windows only): its form reads Compozition.dat from the
    /// current directory.
    /// </summary>
    public static class HopeDll
    {
        [DllImport("HopeDll.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern void ShowDllForm(int left, int top, IntPtr owner);
    }
}
