using System;
using System.IO;

namespace CU
{
	/// <summary>
	/// Bit count (32 or 64) of the OS, of this process and of the installed Excel.
	/// </summary>
	public struct NBits
	{
		public readonly bool Is32;
		public readonly bool Is64;

		public NBits(bool is64)
		{
			Is64 = is64;
			Is32 = !is64;
		}

		public bool IsKnown => Is32 || Is64;

		public static NBits OS => new NBits(Environment.Is64BitOperatingSystem);
		public static NBits Process => new NBits(Environment.Is64BitProcess);
		public static NBits Excel => GetForExcel();

		/// <summary>
		/// Read from the PE header of Excel's executable; unknown when Excel is not found.
		/// </summary>
		public static NBits GetForExcel()
		{
			return GetForExe(RegUtil.Excel.AppPath);
		}

		public static NBits GetForExe(string exePath)
		{
			if (string.IsNullOrEmpty(exePath) || !File.Exists(exePath))
				return default(NBits);
			try {
				using (var rd = new BinaryReader(File.OpenRead(exePath))) {
					rd.BaseStream.Seek(0x3C, SeekOrigin.Begin);
					int peOffset = rd.ReadInt32();
					rd.BaseStream.Seek(peOffset + 4, SeekOrigin.Begin);
					ushort machine = rd.ReadUInt16();
					// IMAGE_FILE_MACHINE_AMD64 / IA64 / ARM64
					return new NBits(machine == 0x8664 || machine == 0x0200 || machine == 0xAA64);
				}
			} catch (Exception) {
				return default(NBits);
			}
		}

		public override string ToString() => Is64 ? "64" : Is32 ? "32" : "?";
	}
}
