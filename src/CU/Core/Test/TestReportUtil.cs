/*
 * Runs test cases and records their results in a plain-text report. TestReportUtil writes a
 * timestamped report file and counts nested Begin and End calls, so only the outermost pair writes
 * the header and footer. TestRunRegistry maps a service name to a creator that builds an ITestRun.
 * TestRun.Execute stamps times around internalExecute, which in TestRun<TRq> loads the request,
 * executes it, checks the rule and compares replies, stopping at the first failure.
 * TestResultRecord holds reply data as an object matrix saved as comma-separated rows, plus
 * timing, error and override fields that decide the status.
 */
namespace CU.Core.Test
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Linq;

    public class TestReportUtil
    {
        /// <summary>
        /// Only the first of nested calls creates a new file and writes the header; later calls
        /// just raise the counter, so helpers that each call Begin and End share one report.
        /// </summary>
        public static void Begin()
        {
            if(ourBeginCounter++ > 0) {
                // not first
                return;
            }

            initFile();

            // UTC is read once and then converted, so both start lines show the same instant.
            DateTime utcNow = DateTime.UtcNow;
            DateTime localNow = utcNow.ToLocalTime();
            AppendLine("Test Run");
            AppendLine();
            Append("Start Time (UTC)  :", utcNow);
            Append("Start Time (Local):", localNow);
        }

        public static void End(bool show)
        {
            // Only the call that brings the counter back to zero or below writes the end times and
            // closes out the report.
            if((ourBeginCounter -= 1) > 0) {
                // not last
                return;
            }

            DateTime utcNow = DateTime.UtcNow;
            DateTime localNow = utcNow.ToLocalTime();
            Append("End Time (UTC)  :", utcNow);
            Append("End Time (Local):", localNow);
           
            // The path is read before ourFile is cleared, because FilePath returns null once
            // ourFile is null.
            string filePath = FilePath;

            // Dropping the file means the next Append or Begin starts a new report file.
            ourFile = null;

            if(show) {
                Process.Start("notepad.exe", filePath);
            }
        }

        /// <summary>
        /// Both return null when no report is open.
        /// </summary>
        public static string FileName {
            get { return ourFile?.FileName; }
        }

        public static string FilePath {
            get { return ourFile?.FilePath; }
        }

        public static void Append(string text)
        {
            getFile().Append(text);
        }

        public static void AppendLine(string line = null)
        {
            getFile().AppendLine(line);
        }

        public static void AppendLines(IEnumerable<string> lines)
        {
            getFile().AppendLines(lines);
        }

        /// <summary>
        /// Writes one line made of the name, a space, a colon, a space and the value.
        /// </summary>
        public static void Append(string name, string value)
        {
            AppendLine(name + " : " + value);
        }

        public static void Append(string name, DateTime value)
        {
            string s = generateDateTimeString2(value);
            Append(name, s);
        }

        public static void Append(string name, TimeSpan value)
        {
            string s = generateTimeSpanString(value);
            Append(name, s);
        }

        private static SimpleFile getFile()
        {
            // Creates a file lazily, so appending outside a Begin/End pair still writes to a fresh
            // report.
            if(ourFile == null) {
                initFile();
            }
            return ourFile;
        }

        private static void initFile()
        {
            ourFile = new SimpleFile(generateFilePath());
        }

        private static string generateFilePath()
        {
            // Falls back to TestFile.DirName when no output folder is set.
            string dirPath = TestFile.OutDirName ?? TestFile.DirName;
            return Path.Combine(dirPath, generateFileName());
        }

        private static string generateFileName()
        {
            return generateDateTimeString(DateTime.UtcNow) + ".testreport";
        }

        /// <summary>
        /// Builds a compact stamp with no separators for the report file name: the year written
        /// with width 4, then month, day, hour, minute and second with width 2 each.
        /// </summary>
        private static string generateDateTimeString(DateTime dt)
        {
            StrWriter wr = new StrWriter();
            dc(dt.Year, 4);
            dc(dt.Month, 2);
            dc(dt.Day, 2);
            dc(dt.Hour, 2);
            dc(dt.Minute, 2);
            dc(dt.Second, 2);
            return wr.ToString();

            void dc(int value, int nDigits = 2)
            {
                StrLoadSave.TInt.StrWriteNDigits(wr, value, nDigits);
            }
        }

        /// <summary>
        /// Same fields as the file-name stamp, but with a space before the time and colons between
        /// hour, minute and second, for readable report lines.
        /// </summary>
        private static string generateDateTimeString2(DateTime dt)
        {
            StrWriter wr = new StrWriter();
            dd(dt.Year, 4);
            dd(dt.Month, 2);
            dd(dt.Day, 2);
            wr.Append(' ');
            dd(dt.Hour, 2);
            wr.Append(':');
            dd(dt.Minute, 2);
            wr.Append(':');
            dd(dt.Second, 2);
            return wr.ToString();

            void dd(int value, int nDigits = 2)
            {
                StrLoadSave.TInt.StrWriteNDigits(wr, value, nDigits);
            }
        }

        private static string generateTimeSpanString(TimeSpan ts)
        {
            // Milliseconds are truncated to a whole number before dividing, so 1234.9 ms prints as
            // 1.234; the invariant culture keeps a dot as the decimal point.
            double totalSecs = (((int)ts.TotalMilliseconds) / 1000.0);
            return totalSecs.ToString(CultureInfo.InvariantCulture);
        }

        private static int ourBeginCounter = 0;
        private static SimpleFile ourFile = null;
    }

    /// <summary>
    /// Result of one test case: a loose object matrix of reply data plus named start, end, error
    /// and override values. The matrix is written after the base record fields through writeExtra
    /// and read back through readExtra.
    /// </summary>
    public class TestResultRecord : TestRecord, ITestResultRecordView, ICoreMatrixView 
    {
        #region static
        public static TestResultRecord ConstructLastRp(ITestCaseRecord testCase) { return new TestResultRecord(testCase, TestRecordType.LastRp); }
        public static TestResultRecord ConstructExpectedRp(ITestCaseRecord testCase) { return new TestResultRecord(testCase, TestRecordType.ExpectedRp); }
        /// <summary>
        /// Current Test Result. This is the result of the Test Case being executed
        /// </summary>
        public static TestResultRecord Current { get; set; } = null;
        #endregion

        public TestResultRecord(ITestCaseRecord testCase, TestRecordType recordType) : base(recordType, testCase.SvcName, testCase.UserName)
        {
            myTestCase = testCase;
            myMatrix = new CoreMatrix<object>();
            AutoAddItems();
        }

        public ITestCaseRecord TestCase { get { return myTestCase; } }

        public override string ToString()
        {
            return getString();
        }

        #region data matrix
        public int NRows {
            get { return myMatrix.NRows; }
        }

        public int NCols {
            get { return myMatrix.NCols; }
        }

        /// <summary>
        /// Clears all cells first, so the matrix ends up holding exactly one cell at row 0, column
        /// 0.
        /// </summary>
        public bool SetSingleCell(object value)
        {
            myMatrix.Clear();
            return SetCell(0, 0, value);
        }

        public bool SetCell(int rowIndex, int colIndex, object value)
        {
            return myMatrix.SetCell(rowIndex, colIndex, value);
        }

        public bool SetMatrix(int fromRowIndex, int fromColIndex, ICoreMatrixView values)
        {
            return myMatrix.SetObjMatrix(fromRowIndex, fromColIndex, values);
        }

        public object GetCell(int rowIndex, int colIndex)
        {
            return myMatrix.GetCell<object>(rowIndex, colIndex);
        }

        public bool TryGetCell(int rowIndex, int colIndex, out object value)
        {
            return myMatrix.TryGetCell(rowIndex, colIndex, out value);
        }

        public string DataText {
            get { return getMatrixString(); }
        }

        /// <summary>
        /// If the other record has not completed, there is nothing to compare and it counts as a
        /// match; if only this one is incomplete, it does not match. Otherwise the row and column
        /// counts must agree and the saved cell text must be identical, so cells compare by their
        /// StrLoadSave text rather than by object equality.
        /// </summary>
        public bool IsDataMatch(ITestResultRecordView other)
        {
            if (!other.IsCompleted) {
                return true;
            }

            if(!IsCompleted) {
                return false;
            }

            if (NRows != other.NRows || NCols != other.NCols) {
                return false;
            }

            return DataText == other.DataText;
        }


        #endregion

        #region data matrix implementation
        private string getString()
        {
            // The string form is built once, on the first call with a non-empty matrix, and reused
            // afterwards; while the matrix is null or empty, nothing is cached and null is
            // returned.
            if (myAsString == null && !myMatrix.IsNullOrEmpty()) {
                myAsString = convertToString();
            }
            return myAsString;
        }

        private string convertToString()
        {
            StrWriter wr = new StrWriter();
            Save(wr);
            return wr.ToString();
        }

        /// <summary>
        /// Writes rows separated by line breaks and cells separated by commas, each cell through
        /// StrLoadSave.TAny; for example, a 2 by 2 matrix gives two lines of two comma-separated
        /// values.
        /// </summary>
        private void saveMatrix(StrWriter wr)
        {
            for (int i = 0; i < NRows; i++) {
                if (i > 0) {
                    wr.WriteLine();
                }
                for (int j = 0; j < NCols; j++) {
                    if (j > 0) {
                        wr.Append(",");
                    }
                    object item;
                    TryGetCell(i, j, out item);
                    StrLoadSave.TAny.Save(wr, item);
                }
            }
        }

        /// <summary>
        /// Inverse of saveMatrix: a newline moves to the next row and resets the column, and every
        /// cell after the first in a row must be preceded by a comma. Values A,B on one line and C
        /// on the next give cells (0,0), (0,1) and (1,0). A missing comma or an unreadable value
        /// stops loading with false and leaves the cells read so far in place.
        /// </summary>
        private bool loadMatrix(StrReader rd)
        {
            myMatrix.Clear();
            int i = 0;
            int j = 0;
            while (!rd.IsEOS) {
                if (skipNewLine(rd)) {
                    i++;
                    j = 0;
                    continue;
                }
                if (j > 0) {
                    if (!rd.Skip(',')) {
                        DebugUtil.Failed("Load failed - expected comma");
                        return false;
                    }
                }
                object item;
                if (StrLoadSave.TAny.Load(rd, out item)) {
                    SetCell(i, j, item);
                    j++;
                    continue;
                }
                DebugUtil.Failed("Load failed - TAny not loaded");
                return false;
            }
            return true;
        }

        private void clearMatrix()
        {
            myMatrix.Clear();
        }

        private string getMatrixString()
        {
            StrWriter wr = new StrWriter();
            saveMatrix(wr);
            return wr.ToString();
        }

        protected override bool readExtra(StrReader rd)
        {
            bool b = loadMatrix(rd);
            return b;
        }

        protected override void writeExtra(StrWriter wr)
        {
            saveMatrix(wr);
        }

        protected override void clearExtra()
        {
            clearMatrix();
        }

        /// <summary>
        /// evaluates an expression using this rp as the matrix of values to be referenced in the expression
        /// </summary>
        /// <param name="expression"></param>
        /// <returns></returns>
        public object Evaluate(string expression)
        {
            return Core.Exp.ExpRoot.Evaluate(expression, myMatrix);
        }

        /// <summary>
        /// Evaluates the rule expression in the test case against this result record
        /// The rule is a single number expression and it evaluates to TRUE if it is non-zero otherwise FALSE
        /// </summary>
        /// <returns></returns>
        public bool EvaluateRule()
        {
            // An empty or whitespace rule always passes, so test cases without a rule succeed
            // here.
            string rule = myTestCase.Rule;
            if(string.IsNullOrWhiteSpace(rule)) {
                return true;
            }

            object eVal = Evaluate(rule);
            if(isObjTrue(eVal)) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A bool is taken as it is; a double or int is true when non-zero; null and every other
        /// type, including strings, count as false.
        /// </summary>
        private static bool isObjTrue(object objValue)
        {
            if (objValue is bool) {
                bool val = (bool)objValue;
                return val;
            }
            if(objValue is double) {
                double val = (double)objValue;
                return val != 0;
            }
            if(objValue is int) {
                int val = (int)objValue;
                return val != 0;
            }
            return false; // all else are false
        }

        /// <summary>
        /// Consumes whitespace up to and including the first line feed and returns true only if one
        /// was found; spaces before a value are consumed too, and a carriage return before the line
        /// feed is skipped as whitespace.
        /// </summary>
        private static bool skipNewLine(StrReader rd)
        {
            while (true) {
                if (rd.IsEOS) {
                    return false;
                }
                char c = rd.PeekChar();
                if (!char.IsWhiteSpace(c)) {
                    return false;
                }
                rd.SkipChar();
                if (c == '\n') {
                    return true;
                }
            }
        }

        Type ICoreMatrixView.GetItemType()
        {
            return myMatrix.GetItemType();
        }

        bool ICoreMatrixView.Contains(int rowIndex, int colIndex)
        {
            return myMatrix.Contains(rowIndex, colIndex);
        }

        object ICoreMatrixView.GetObjCell(int rowIndex, int colIndex)
        {
            return myMatrix.GetObjCell(rowIndex, colIndex);
        }
        #endregion
        #region result implementation
        public DateTime UtcStartTime { get { return myUtcStartTime.Value; } }
        public DateTime UtcEndTime { get { return myUtcEndTime.Value; } }
        public TimeSpan Duration { get { return UtcEndTime - UtcStartTime; } }

        /// <summary>
        /// Completion is marked by the end time alone; Begin clears it, and SetDataCompleted or
        /// SetError sets it.
        /// </summary>
        public bool IsCompleted { get { return myUtcEndTime.HasValue; } }
        public string ErrorText { get { return myErrorText.Value; } }
        public bool IsError { get { return IsCompleted && myErrorText.HasValue; } }
        public bool IsSuccess { get { return IsCompleted && !myErrorText.HasValue; } }

        public string StatusText { get { return IsSuccess ? "Success" : ErrorText; } }

        private static string getStatusString(ETestStatus sts)
        {
            switch (sts) {
                case ETestStatus.Fail:
                    return "Fail";
                case ETestStatus.Pass:
                    return "Pass";
                case ETestStatus.Not_Run:
                    return "NotRun";
                case ETestStatus.FBE:
                    return "FBE";
                default:
                    return "???";
            }
        }

        public string StatusString { get { return getStatusString(Status); } }

        /// <summary>
        /// Decision order: success gives Pass; an error with StatusOverride true gives FBE; any
        /// other error, including an override that is false or unset, gives Fail; an incomplete run
        /// gives Not_Run.
        /// </summary>
        public ETestStatus Status {
            get {
                if(IsSuccess) {
                    return ETestStatus.Pass;
                }

                if(IsError) {
                    if(StatusOverride ?? false) {
                        return ETestStatus.FBE;
                    }
                }

                if (IsError) {
                    return ETestStatus.Fail;
                }

                return ETestStatus.Not_Run;
            }
        }

        // Override
        public bool HasStatusOverride { get { return myStatusOverride.HasValue; } }
        public bool? StatusOverride { get { return myStatusOverride.NullableValue; } }
        public string StatusOverrideText { get { return myStatusOverrideText.Value; } }

        public void SetStatusOverride(bool status, string text)
        {
            myStatusOverride.SetValue(status);
            myStatusOverrideText.SetValue(text);
        }

        public void ClearStatusOverride()
        {
            myStatusOverride.Clear();
            myStatusOverrideText.Clear();
        }

        /// <summary>
        /// Resets the end time and the error, so the record reads as not completed until
        /// SetDataCompleted or SetError is called.
        /// </summary>
        public void Begin()
        {
            myUtcStartTime.Value = DateTime.UtcNow;
            myUtcEndTime.Clear();
            myErrorText.Clear();
        }

        public void SetDataCompleted()
        {
            myUtcEndTime.Value = DateTime.UtcNow;
        }

        /// <summary>
        /// Sets the end time too, so an error also marks the record as completed and makes IsError
        /// true.
        /// </summary>
        public void SetError(string errorText)
        {
            myUtcEndTime.Value = DateTime.UtcNow;
            myErrorText.Value = errorText;
        }
        #endregion
        #region data
        private ITestCaseRecord myTestCase;
        private string myAsString;
        private CoreMatrix<object> myMatrix;

        private CoreNamedDateTime myUtcStartTime = new CoreNamedDateTime("UtcStartTime");
        private CoreNamedDateTime myUtcEndTime = new CoreNamedDateTime("UtcEndTime");
        private CoreNamedString myErrorText = new CoreNamedString("ErrorText");

        private CoreNamedBool myStatusOverride = new CoreNamedBool("StatusOverride");
        private CoreNamedString myStatusOverrideText = new CoreNamedString("StatusOverrideText");
        #endregion
    }


    /// <summary>
    /// Runs one test case against a TestResultRecord created as LastRp for it; subclasses override
    /// internalExecute, and the default marks the run as not implemented.
    /// </summary>
    public class TestRun : ITestRun 
    {
        public TestRun(ITestCaseRecord testCase)
        {
            TestCase = testCase;
            myResult = TestResultRecord.ConstructLastRp(testCase);
        }

        public ITestCaseRecord TestCase { get; private set; }

        public TestResultRecord Result { 
            get { return myResult; }
            set { SetResult(value); }
        }
        /// <summary>
        /// Gives a name that can go into messages even when TestCase or its SvcName is null.
        /// </summary>
        public string SafeSvcName { get { return TestCase?.SvcName ?? "null"; } }
        public DateTime UtcStartTime { get { return myUtcStartTime; } }
        public DateTime UtcEndTime { get { return myUtcEndTime; } }

        public TimeSpan Duration { get { return myUtcEndTime - myUtcStartTime; } }

        /// <summary>
        /// Replaces the record wholesale; later SetError and EvaluateRule calls act on the new one.
        /// </summary>
        public void SetResult(TestResultRecord result)
        {
            myResult = result;
        }
        public void SetError(string errorText)
        {
            myResult.SetError(errorText);
        }

        public void SetNotImplemented()
        {
            string errorText = "TestRun for " + SafeSvcName + " not implemented";
            SetError(errorText);
        }

        /// <summary>
        /// Each failure is also written to the result as an error, which marks it completed and
        /// failed.
        /// </summary>
        public bool EvaluateRule()
        {
            if (myResult == null) {
                SetError("Rule evaluation failed: Result is null");
                return false;
            }

            if (!myResult.EvaluateRule()) {
                SetError("Rule evaluation failed");
                return false;
            }

            return true;
        }

        public bool EvaluateReplyDataMatch()
        {
            if (!TestCase.IsRpMatch()) {
                SetError("Last and Test results do not match");
                return false;
            }
            return true;
        }

        protected virtual bool internalExecute()
        {
            SetNotImplemented();
            return false;
        }

        /// <summary>
        /// Begin must run before internalExecute, so the result is reset and its start time copied
        /// here; the finally block records the end time even when internalExecute throws.
        /// </summary>
        public bool Execute()
        {
            try {
                myResult.Begin();
                myUtcStartTime = myResult.UtcStartTime;
                return internalExecute();
            } finally {
                myUtcEndTime = DateTime.UtcNow;
            }
        }

        private TestResultRecord myResult;
        private DateTime myUtcStartTime;
        private DateTime myUtcEndTime;
    }

    public class TestRun<TRq> : TestRun
        where TRq : IStrLoad
    {
        public TestRun(ITestCaseRecord testCase):base(testCase)
        {
        }

        protected TRq myRq;

        protected virtual bool initRq()
        {
            // Builds myRq from the test case's request string; on failure, the recorded error
            // names the service.
            bool tst = StrLoadSave.TryConstructItem(out myRq, TestCase.RqStr);
            if (!tst) {
                SetError("Error loading request for " + SafeSvcName);
            }
            return tst;
        }

        /// <summary>
        /// Subclasses override this to run myRq; the default records an error and fails.
        /// </summary>
        protected virtual bool executeRq()
        {
            SetError("executeRq not implemented for " + SafeSvcName);
            return false;
        }


        /// <summary>
        /// Steps run in this order and stop at the first false; each step shown here records its
        /// error on the result before returning false.
        /// </summary>
        protected override bool internalExecute()
        {
            if (!initRq()) {
                return false;
            }
            if (!executeRq()) {
                return false;
            }
            if(!EvaluateRule()) {
                return false;
            }
            if(!EvaluateReplyDataMatch()) {
                return false;
            }
            return true;
        }

        private const int defaultTimeoutMs = 10000;

        /// <summary>
        /// Uses the test case's TimeoutMS when it is set, otherwise 10000 ms.
        /// </summary>
        protected int GetTimeout()
        {
            if (TestCase.TimeoutMS.HasValue) {
                return TestCase.TimeoutMS.Value;
            }
            return defaultTimeoutMs;
        }
    }

    /// <summary>
    /// Process-wide map from a service name to the creator that builds a test run for it, reached
    /// through the lazily created Instance.
    /// </summary>
    public class TestRunRegistry
    {

        public delegate ITestRun DTestRunCreator (ITestCaseRecord testCase);

        private static TestRunRegistry ourInstance;


        public int Count { get { return myCreators.Count; } }

        public bool Contains(string svcName)
        {
            return myCreators.ContainsKey(svcName);
        }

        /// <summary>
        /// Registers a creator for a specific svcName.
        /// Throws an exception if the svcName is already registered with a different creator.
        /// </summary>
        /// <param name="creator"></param>
        /// <returns></returns>
        public bool Register(string svcName, DTestRunCreator creator)
        {
            // Blank names and any second registration of a name throw, even with the same creator;
            // the method otherwise returns true and never returns false.
            if (string.IsNullOrWhiteSpace(svcName)) {
                throw new Exception("svcName parameter not specified");
            }

            if (myCreators.ContainsKey(svcName)) {
                throw new Exception("svcName " + svcName + " already registered");
            }

            myCreators[svcName] = creator;

            return true;
        }

        public bool Register<TestRunType>(string svcName) 
            where TestRunType : ITestRun
        {
            // Uses the type's constructor that takes an ITestCaseRecord as the creator.
            return Register(svcName, CreateTestRun<TestRunType>);
        }

        public ITestRun Create(ITestCaseRecord testCase)
        {
            DTestRunCreator creator;
            // An unregistered service name gives null rather than an exception.
            if (!myCreators.TryGetValue(testCase.SvcName, out creator)) {
                return null;
            }

            ITestRun ret = creator(testCase);
            return ret;
        }

        private static ITestRun CreateTestRun<TestRunType>(ITestCaseRecord testCase)
            where TestRunType:ITestRun
        {
            TestRunType testRun;
            TConstructor<TestRunType, ITestCaseRecord>.TryConstruct(out testRun, testCase);
            return testRun;
        }

        public static TestRunRegistry Instance { get { return getInstance(); } }

        private static TestRunRegistry getInstance()
        {
            if(ourInstance == null) {
                ourInstance = new TestRunRegistry();
            }
            return ourInstance;
        }

        // Members
        private Dictionary<string, DTestRunCreator> myCreators = new Dictionary<string, DTestRunCreator>();
    }
}
