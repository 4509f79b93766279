/*
 * Declares the test status values, a runnable test case with an ID, and a test run that executes
 * one case record into a TestResultRecord with start time, end time and duration.
 */
using System;

namespace CU.Core.Test
{
    /// <summary>
    /// No values are given, so Fail is 0 and also the default, Pass is 1, FBE is 2 and Not_Run is
    /// 3.
    /// </summary>
    public enum ETestStatus
    {
        Fail,
        Pass,
        FBE,
        Not_Run
    }

    public interface ICUTestCase : IDisposable
    {
        int     ID           { get; }
        string  Name         { get; }
        bool    Run          ();
        bool    Status       { get; }
        string  StatusText   { get; }
    }
 
    public interface ITestRun
    {
        ITestCaseRecord TestCase      { get; }
        TestResultRecord Result        { get; }

        bool      Execute         ();
        DateTime  UtcStartTime    { get; }
        DateTime  UtcEndTime      { get; }
        TimeSpan  Duration        { get; }
    }

} // end of namespace CU.Core.Test
