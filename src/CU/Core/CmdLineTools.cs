/*
 * Splits a command line, where the executable path may contain unquoted blanks, into an executable
 * path and a parameter list, and also models named command-line actions and switches.
 * CmdLineSplitter tokenizes the line once, in its constructor. A split position i takes items 0
 * through i as the executable path and the remaining items as parameters. MaxSplitPosition marks
 * the end of the leading run of positions whose path is valid, and FileExistsSplitPosition
 * searches downward from there for the first path naming an existing file. TCmdLineAction pairs a
 * name with a delegate to run, and TCmdLineSwitch recognizes and stores a /name or /name=value
 * argument.
 */
using CU.Logger;
using System.Collections.Generic;

namespace CU.Core {
	//============================================================

	public class CmdLineSplitter {
		/// <summary>
		/// Uses the existing-file split, so the result depends on the file system at the moment of
		/// the call.
		/// </summary>
		public static bool Split(string cmdLine, out string exePath,
												 out string paramList) {
			CmdLineSplitter spl = new CmdLineSplitter(cmdLine);
			return spl.SplitExisting(out exePath, out paramList);
		}

		public CmdLineSplitter(StrView cmdLine) {
			myCmdLine = cmdLine;
			// tokenize returns an empty list when the whole line cannot be read, and later
			// splits then fail.
			myItems = tokenize(myCmdLine);
		}

		public CmdLineSplitter(string cmdLine) : this(new StrView(cmdLine)) {
		}

		public int MinSplitPosition { get { return 0; } }

		/// <summary>
		/// Recomputed on every read by validating each position from 0 upward.
		/// </summary>
		public int MaxSplitPosition { get { return lastValidSplitPosition(); } }

		/// <summary>
		/// Recomputed on every read, calling File.Exists once per position tried; -1 when no
		/// position names an existing file, including when tokenizing produced no items.
		/// </summary>
		public int FileExistsSplitPosition { get {
			return findExistingSplitPosition(); } 
		}

		/// <summary>
		/// True when the line has at most one item; otherwise it reports only whether the second
		/// item is quoted.
		/// </summary>
		public bool IsSingleValidSplit { get {
			if (myItems.Count > 1) {
				return myItems[1].IsQuoted;
			}
			return true;
		} }

		/// <summary>
		/// Returns the span from item 0 through item splitPosition with its quotes removed;
		/// positions outside the item list give StrView.Null. For the items C:\My, App and -v,
		/// position 1 gives the span C:\My App.
		/// </summary>
		public StrView rawGetExePathAt(int splitPosition) {
			if (splitPosition < 0) {
				return StrView.Null;
			}
			if (splitPosition >= myItems.Count) {
				return StrView.Null;
			}
			if (splitPosition == 0) {
				return myItems[0].Unquoted;
			}
			return StrView.Merge(myItems[0], myItems[splitPosition]).Unquoted;
		}

		/// <summary>
		/// Adds .exe unless the path already ends in it in any letter case, so position 1 of the
		/// example above gives C:\My App.exe; an empty result is returned unchanged.
		/// </summary>
		public StrView GetExePathAt(int splitPosition) {
			StrView svAt = rawGetExePathAt(splitPosition);
			if (svAt.IsEmpty) {
				return svAt;
			}
			if (svAt.EndsWith(".exe", ignoreCase: true)) {
				return svAt;
			}
			return new StrView(svAt.ToString() + ".exe");
		}

		/// <summary>
		/// Parameters are the items after splitPosition, and they keep their quotes. A single item
		/// is returned as it is, and several are merged from the first to the last. When
		/// splitPosition is the last item, nothing remains and StrView.Null is returned.
		/// </summary>
		public StrView GetParamListAt(int splitPosition) {
			if (splitPosition < 0) {
				return StrView.Null;
			}
			int first = splitPosition + 1;
			int last = myItems.Count - 1;
			if (first > last) {
				return StrView.Null; 
			}
			if (first == last) {
				return myItems[first];
			}
			return StrView.Merge(myItems[first], myItems[last]);
		}

		public bool IsValidSplitAt(int splitPosition) {
			return isValidPath(GetExePathAt(splitPosition));
		}

		/// <summary>
		/// Both outputs are filled even when the path is invalid; the return value reports only
		/// whether the path is valid.
		/// </summary>
		public bool SplitAt(int splitPosition,
							out StrView exePath, out StrView paramList) {
			exePath = GetExePathAt(splitPosition);
			paramList = GetParamListAt(splitPosition);
			return isValidPath(exePath);
		}

		public bool SplitAt(int splitPosition,
							out string exePath, out string paramList) {
			StrView sExe, sPar;
			bool ok = SplitAt(splitPosition, out sExe, out sPar);
			exePath = sExe.ToString();
			paramList = sPar.ToString();
			return ok;
		}

		public bool SplitMin(out StrView exePath, out StrView paramList) {
			return SplitAt(0, out exePath, out paramList);
		}

		public bool SplitMin(out string exePath, out string paramList) {
			return SplitAt(0, out exePath, out paramList);
		}

		public bool SplitMax(out StrView exePath, out StrView paramList) {
			return SplitAt(MaxSplitPosition, out exePath, out paramList);
		}

		public bool SplitMax(out string exePath, out string paramList) {
			return SplitAt(MaxSplitPosition, out exePath, out paramList);
		}

		public bool SplitExisting(out StrView exePath, out StrView paramList) {
			return SplitAt(FileExistsSplitPosition, out exePath, out paramList);
		}

		public bool SplitExisting(out string exePath, out string paramList) {
			return SplitAt(FileExistsSplitPosition, out exePath, out paramList);
		}

		//============================================================

		private int findExistingSplitPosition() {
			// Searches from the longest valid path downward so that the longest existing match
			// wins. For C:\My App -v it tries C:\My App -v.exe, then C:\My App.exe, then
			// C:\My.exe.
			for (int i = MaxSplitPosition; i >= MinSplitPosition; --i) {
				if (fileExists(GetExePathAt(i))) {
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Stops at the first invalid position, so a valid position after it is never reached.
		/// Returns -1 when item 0 is invalid or when there are no items.
		/// </summary>
		private int lastValidSplitPosition() {
			for (int i = 0; i < myItems.Count; ++i) {
				if (!IsValidSplitAt(i)) {
					return i - 1;
				}
			}
			return myItems.Count - 1;
		}

		//============================================================

		public static bool SplitMin(string cmdLine,
									out string exePath, out string paramList) {
			CmdLineSplitter spl = new CmdLineSplitter(cmdLine);
			return spl.SplitMin(out exePath, out paramList);
		}

		public static bool SplitMax(string cmdLine,
									out string exePath, out string paramList) {
			CmdLineSplitter spl = new CmdLineSplitter(cmdLine);
			return spl.SplitMax(out exePath, out paramList);
		}

		public static bool SplitExisting(string cmdLine,
										out string exePath, out string paramList) {
			CmdLineSplitter spl = new CmdLineSplitter(cmdLine);
			return spl.SplitExisting(out exePath, out paramList);
		}

		//============================================================

		static private bool fileExists(StrView filePath) {
			return System.IO.File.Exists(filePath.ToString());
		}

		static private string makeExeFileName(StrView fileName) {
			if (fileName.EndsWith(".exe", ignoreCase: true)) {
				return fileName.ToString();
			}
			return fileName.ToString() + ".exe";
		}

		static private bool exeFileExists(StrView filePath) {
			return fileExists(makeExeFileName(filePath));
		}

		/// <summary>
		/// A path counts as valid when it is non-empty and free of every character
		/// Path.GetInvalidPathChars reports; whether the file exists is not checked here.
		/// </summary>
		static private bool isValidPath(StrView filePath) {
			if (filePath.IsEmpty) {
				return false;
			}
			return (filePath.IndexOfAny(System.IO.Path.GetInvalidPathChars(), false)
				< 0);
		}	

		/// <summary>
		/// Reads command-line items separated by runs of blanks; if the reader stops before the end
		/// of the text, the items read so far are discarded.
		/// </summary>
		static private IList<StrView> tokenize(StrView cmdLine) {
			IStrRecognizer strRecItem = StrRecognizer.CommandLineItem;
			IStrRecognizer strRecBlanks = StrRecognizer.Blanks;
			StrReader strReader = new StrReader(cmdLine);
			IList<StrView> items = strReader.ReadAll(strRecItem, strRecBlanks);
			if (!strReader.IsEOS) {
				return new List<StrView>();
			}
			return items;
		}

		//============================================================

		private StrView myCmdLine;
		/// <summary>
		/// Token views in line order; every split position is an index into this list.
		/// </summary>
		private IList<StrView> myItems;
	}

	//============================================================

	public class TCmdLineAction {
		public readonly string Name;			// "--name"
		public readonly string Description;		// Describes what it does
		public readonly int ID;

		/// <summary>
		/// Each constructor stores exactly one of the two delegates and leaves the other null, and
		/// Execute depends on that to choose which one to call.
		/// </summary>
		public TCmdLineAction(DOnAction dExecute,
							  string name, string description) {
			myDOnAction = dExecute;
			myDOnVoidAction = null;
			Name = name;
			Description = description;
		}

		public TCmdLineAction(DOnVoidAction dExecute,
							  string name, string description) {
			myDOnAction = null;
			myDOnVoidAction = dExecute;
			Name = name;
			Description = description;
		}

		/// <summary>
		/// The result of a bool-returning delegate is passed through, while a void delegate always
		/// counts as success.
		/// </summary>
		public bool Execute() {
			if (myDOnAction != null) {
				return myDOnAction();
			}
			myDOnVoidAction();
			return true;
		}

		/// <summary>
		/// Matches the whole name, ignoring case, without stripping any / or - prefix.
		/// </summary>
		public bool IsMatch(StrView name) {
			return name.IsEqualTo(Name, ignoreCase: true);
		}

		public void LogUsageLine() {
			Log.Write(Name + " => " + Description);
		}

		public void LogLineAppend(System.Text.StringBuilder sb) {
			sb.Append(" " + Name);
		}

		private readonly DOnAction myDOnAction;
		private readonly DOnVoidAction myDOnVoidAction;
	}

	//============================================================

	public class TCmdLineSwitch {
		public readonly string Name;
		public readonly string Description;		// What it does

		public TCmdLineSwitch(string name, string description) {
			Name = name;
			Description = description;
		}

		public void LogUsageLine() {
			Log.Write("/" + Name + " => " + Description);
		}

		/// <summary>
		/// Appends nothing while the switch is unset; a set switch whose value is blank is written
		/// without the =value part.
		/// </summary>
		public void LogLineAppend(System.Text.StringBuilder sb) {
			if (IsSet) {
				sb.Append(" /" + Name);
				if (!string.IsNullOrWhiteSpace(StringValue)) {
					sb.Append("=" + StringValue);
				}
			}
		}

		/// <summary>
		/// Makes IsSet false again.
		/// </summary>
		public void Clear() {
			myValue = null;
		}

		/// <summary>
		/// Tests for a match without storing anything.
		/// </summary>
		public bool IsMatch(StrView nameExt) {
			return extractValue(nameExt).NotNull;
		}

		/// <summary>
		/// On a failed match the previous value is kept; a match, even one without a value,
		/// overwrites it.
		/// </summary>
		public bool TryParse(StrView nameExt) {
			StrView sv = extractValue(nameExt);
			if (sv.IsNull) {
				return false;
			}
			myValue = sv.ToString();
			return true;
		}

		public bool IsSet { get { return (myValue != null); } }

		public string StringValue { get { return myValue; } }

		/// <summary>
		/// Accepts / or - followed by the name in any letter case, then either nothing, or = or :
		/// and a value, with blanks trimmed around the value. With Name out: /OUT:a.txt gives
		/// a.txt, /out gives an empty but non-null view, and /outfile gives StrView.Null because f
		/// is neither = nor :.
		/// </summary>
		private StrView extractValue(StrView nameExt) {
			if (!nameExt.IsFront("/-", ignoreCase: false)) {
				return StrView.Null;
			}
			StrView rest = nameExt.TrimLeft(1);
			if (!rest.StartsWith(Name, ignoreCase: true)) {
				return StrView.Null;
			}
			StrView valueExt = rest.TrimLeft(Name.Length).Trim();
			if (valueExt.IsEmpty) {
				return valueExt;
			}
			if (!valueExt.IsFront("=:", ignoreCase: false)) {
				return StrView.Null;
			}
			return valueExt.TrimLeft(1).Trim();
		}

		private string myValue;
	}
}
