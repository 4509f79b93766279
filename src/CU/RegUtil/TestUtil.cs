/*
 * Unpacks two executables from encoded files in the executable's directory, and later deletes
 * them, logging each step's outcome. Each operation covers both files.
 */
using System.IO;

using CU.Core;
using CU.Logger;

namespace CU.RegUtil
{
	internal class TestUtil
	{
		private static string ExecutableDir
			=> FileUtil.ExecutableDir;

		public static bool Extract()
		{
			// Both extractions run even if the first fails, and the result is true only when both
			// succeed.
			var b1 = extractFile("CalnoMex.enc",  "CalnoMex.exe");
			var b2 = extractFile("CalnoMexC.enc", "CalnoMexC.exe");
			return b1 && b2;
		}

		public static bool Remove()
		{
			var b1 = removeFile("CalnoMex.exe");
			var b2 = removeFile("CalnoMexC.exe");
			return b1 && b2;
		}
		private static bool removeFile(string fileName)
		{
			var filPath	= FileUtil.Combine(ExecutableDir, fileName);

			// An already-absent file counts as removed.
			if (!FileUtil.FileExists(filPath))
			{
				Log.Write("File " + filPath + " not found");
				return true;
			}

			FileUtil.FileDelete(filPath);

			// Success is judged by whether the file is still present after the delete call.
			var success	= !FileUtil.FileExists(filPath);
			var plus	= success ? "Success" : "Failed";
			Log.Write(plus + " Removing " + filPath);
			return success;
		}

		private static bool extractFile(string srcFileName, string dstFileName)
		{
			var srcFilPath	= FileUtil.Combine(ExecutableDir, srcFileName);
			var dstFilPath	= FileUtil.Combine(ExecutableDir, dstFileName);

			var success		= CoreCompress.EncodedExtractFile(srcFilPath, dstFilPath);
			var plus		= success ? "Success" : "Failed";
			Log.Write(plus + " Extracting " + dstFilPath);
			return success;
		}
	}
}
