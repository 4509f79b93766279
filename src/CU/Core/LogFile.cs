/*
 * Writes timestamped log lines into a file in the application log folder, each line tagged with an
 * optional process name and a caller. DebugLogFile holds one shared instance named DebugLog.txt
 * that includes the process name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CU.Core {
public class LogFile {
    private SimpleFile myFile;
    private string myProcessName;


    public LogFile(string fileName, bool includeProcName = false) {
        myFile = new SimpleFile(FileUtil.AppLogFolder, fileName);
        // Read once here, so every line of this instance carries the same process name.
        myProcessName = includeProcName ? SystemUtil.CurrentProcessName : null;
    }

    public bool Exists { get { return myFile.Exists; } }
    public bool Delete() { return myFile.Delete(); }
    public bool Clear() { return myFile.Clear(); }

    public void AppendLine(string line = null, string caller = null) {
        string formattedLine = formatLine(line, caller);
        myFile.AppendLine(formattedLine);
    }

    public void AppendLines(IEnumerable<string> lines, string caller = null) {
        // Select is lazy, so each line is formatted, and its timestamp taken, only as SimpleFile
        // enumerates the sequence; lines from one call can carry different timestamps.
        myFile.AppendLines(lines.Select((line) => formatLine(line, caller)));
    }

    private string formatLine(string line, string caller) {
        string timeString = getTimeStampString();
        string callerString = caller ?? string.Empty;
        string textString = line ?? string.Empty;
        string procString = myProcessName ?? string.Empty;

        // Null parts become empty: with no process name, caller "Init" and line "started" the
        // result is "<timestamp> [:Init] started".
        return timeString + " [" + procString + ":" + callerString + "] " + textString;
    }

    /// <summary>
    /// Pads with leading zeros up to totalDigits but never truncates: 7 with 2 gives "07", 5 with 3
    /// gives "005".
    /// </summary>
    private static string formatDigits(int number, int totalDigits) { return number.ToString().PadLeft(totalDigits, '0'); }
    private static string getTimeStampString() {
        // UTC time, laid out as year-month-dayThour:minute:second.millisecond with fixed widths of
        // 4-2-2, 2-2-2 and 3 digits.
        DateTime dt = DateTime.UtcNow;
        string yearStr = formatDigits(dt.Year, 4);
        string monthStr = formatDigits(dt.Month, 2);
        string dayStr = formatDigits(dt.Day, 2);

        string hourStr = formatDigits(dt.Hour, 2);
        string minuteStr = formatDigits(dt.Minute, 2);
        string secondStr = formatDigits(dt.Second, 2);
        string millisecondStr = formatDigits(dt.Millisecond, 3);

        return yearStr + "-" + monthStr + "-" + dayStr + "T" + hourStr + ":" + minuteStr + ":" + secondStr + "." + millisecondStr;
    }
}

public static class DebugLogFile {
    private static readonly LogFile ourLogFile = new LogFile("DebugLog.txt", includeProcName: true);

    public static bool Exists { get { return ourLogFile.Exists; } }
    public static bool Delete() { return ourLogFile.Delete(); }
    public static bool Clear() { return ourLogFile.Clear(); }

    public static void AppendLine(string line = null, string caller = null) {
    }

    public static void AppendLines(IEnumerable<string> lines, string caller = null) {
    }

    public static LogFile Instance { get { return ourLogFile; } }
}

} // namespace CU.Core
