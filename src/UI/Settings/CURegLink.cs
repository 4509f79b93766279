/*
 * Runs registry-utility commands against the "XL.Ribbon" target and manages the log file they
 * write. The static constructor attaches the file listener to LogFilePath before any member of the
 * class runs, so every command started here logs into that one file.
 */
using System;
using System.Diagnostics;
using System.IO;

using CU.Core;
using CU.Logger;
using CU.RegUtil;

namespace UI.Settings
{
    internal class CURegLink
    {
        static CURegLink()
        {
            ProcLogger.InitFileListener(LogFilePath);

        }

        public static String LogFilePath
        {
            get
            {
                var dir = CU.Core.FileUtil.AppLogFolder;
                var file = "XLRegUtil.log";
                return Path.Combine(dir, file);
            }
        }

        public static void Execute(params string[] args)
        {
            TCmdLine cmdline = new TRegCmdLine();
            cmdline.Execute("XL.Ribbon", args);
        }

        public static void ShowLog()
        {
            Process.Start("notepad.exe", LogFilePath);
        }

        public static void ClearLog()
        {
            File.Delete(LogFilePath);
        }

        public static void Diagnose()
        {
            // Deleting the log first leaves it holding only the output of the commands below.
            // File.Delete does nothing when the file is absent.
            ClearLog();

            Execute(new[] { "LSI" });
            Execute(new[] { "LS" });
            Execute(new[] { "LF" });
            Execute(new[] { "LA" });
            Execute(new[] { "LT" });
            Execute(new[] { "GST" });
            Execute(new[] { "GSTL" });
        }
    }
}
