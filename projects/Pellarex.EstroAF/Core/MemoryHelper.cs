using System;
using System.Diagnostics;
using System.Runtime;
using System.Runtime.InteropServices;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Riduzione della memoria del processo: garbage collection and, on Windows, trimming of the
    /// working set (SetProcessWorkingSetSize with -1, -1). Elsewhere the trimming is skipped.
    /// </summary>
    public static class MemoryHelper
    {
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool SetProcessWorkingSetSize(IntPtr process, IntPtr minimumWorkingSetSize, IntPtr maximumWorkingSetSize);

        /// <summary>
        /// Garbage collection completa, poi svuotamento del working set.
        /// </summary>
        public static void FlushWorkingSet()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            ReduceWorkingSet();
        }

        /// <summary>
        /// Svuota il working set del processo (pages go back to the system until used again).
        /// </summary>
        public static void ReduceWorkingSet()
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                return;
            }

            using (var process = Process.GetCurrentProcess())
            {
                SetProcessWorkingSetSize(process.Handle, new IntPtr(-1), new IntPtr(-1));
            }
        }

        /// <summary>
        /// Garbage collection con compattazione anche del large object heap, then the working set
        /// is trimmed.
        /// </summary>
        public static void ReduceMemoryFootprint()
        {
            GCSettings.LargeObjectHeapCompactionMode = GCLargeObjectHeapCompactionMode.CompactOnce;
            GC.Collect();
            GC.WaitForPendingFinalizers();
            ReduceWorkingSet();
        }
    }
}
