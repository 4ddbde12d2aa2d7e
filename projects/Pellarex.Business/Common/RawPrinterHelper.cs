using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Pellarex.Common
{
	/// <summary>
	/// Sends a file to a printer as raw data through the Windows spooler (winspool.drv), with no
	/// driver rendering: the file must already be written in the printer's own language (labels in
	/// ZPL, EPL ...).
	/// </summary>
	public static class RawPrinterHelper
	{
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		private class DOCINFO
		{
			[MarshalAs(UnmanagedType.LPWStr)] public string pDocName;
			[MarshalAs(UnmanagedType.LPWStr)] public string pOutputFile;
			[MarshalAs(UnmanagedType.LPWStr)] public string pDataType;
		}

		[DllImport("winspool.drv", EntryPoint = "OpenPrinterW", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern bool OpenPrinter(string printerName, out IntPtr hPrinter, IntPtr pDefault);

		[DllImport("winspool.drv", SetLastError = true)]
		private static extern bool ClosePrinter(IntPtr hPrinter);

		[DllImport("winspool.drv", EntryPoint = "StartDocPrinterW", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern bool StartDocPrinter(IntPtr hPrinter, int level, [In] DOCINFO di);

		[DllImport("winspool.drv", SetLastError = true)]
		private static extern bool EndDocPrinter(IntPtr hPrinter);

		[DllImport("winspool.drv", SetLastError = true)]
		private static extern bool StartPagePrinter(IntPtr hPrinter);

		[DllImport("winspool.drv", SetLastError = true)]
		private static extern bool EndPagePrinter(IntPtr hPrinter);

		[DllImport("winspool.drv", SetLastError = true)]
		private static extern bool WritePrinter(IntPtr hPrinter, byte[] bytes, int count, out int written);

		/// <summary>
		/// Sends the whole content of fileName to printerName as one RAW document. Returns false
		/// when the printer cannot be opened or the spooler refuses the data.
		/// </summary>
		public static bool SendFileToPrinter(string printerName, string fileName)
		{
			byte[] bytes = File.ReadAllBytes(fileName);
			IntPtr hPrinter;
			if (!OpenPrinter(printerName.Normalize(), out hPrinter, IntPtr.Zero))
				return false;

			bool success = false;
			try
			{
				DOCINFO di = new DOCINFO { pDocName = Path.GetFileName(fileName), pDataType = "RAW" };
				if (StartDocPrinter(hPrinter, 1, di))
				{
					if (StartPagePrinter(hPrinter))
					{
						int written;
						success = WritePrinter(hPrinter, bytes, bytes.Length, out written) && written == bytes.Length;
						EndPagePrinter(hPrinter);
					}
					EndDocPrinter(hPrinter);
				}
			}
			finally
			{
				ClosePrinter(hPrinter);
			}
			return success;
		}
	}
}
