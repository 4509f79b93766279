/*
 * Declares a report over a list of test case records. It gives start and end times in both UTC and
 * local form, a duration, a name and text, and a total count beside per-outcome counts.
 */
using System;
using System.Collections.Generic;

namespace CU.Core.Test
{
    public interface ITestReport
    {
        IList<ITestCaseRecord>   TestCases     { get; }

        string    Name              { get; }
        string    Text              { get; }
        DateTime  UtcStartTime      { get; }
        DateTime  LocalStartTime    { get; }
        DateTime  UtcEndTime        { get; }
        DateTime  LocalEndTime      { get; }
        TimeSpan  Duration          { get; }
        /// <summary>
        /// The four outcome counts line up by name with the four ETestStatus members.
        /// </summary>
        int       TotalCount        { get; }
        int       SuccessCount      { get; }
        int       FailedCount       { get; }
        int       FBECount          { get; }
        int       NotRunCount       { get; }
    }

} // end of namespace CU.Core.Test
