/*
 * Declares a result record of one test case that is also a matrix view. It carries timing,
 * completion, error and status fields, a data text, a data comparison against another result, and
 * evaluation of an expression or of a rule.
 */
using System;

namespace CU.Core.Test
{
    public interface ITestResultRecordView : ITestRecord, ICoreMatrixView
    {
        ITestCaseRecord TestCase        { get; }
        DateTime        UtcStartTime    { get; }
        DateTime        UtcEndTime      { get; }
        TimeSpan        Duration        { get; }
        bool            IsCompleted     { get; }
        bool            IsError         { get; }
        bool            IsSuccess       { get; }
        string          StatusText      { get; }
        string          StatusString    { get; }
        ETestStatus     Status          { get; }
        string          ErrorText       { get; }
        string          DataText        { get; }

        /// <summary>
        /// Takes another view of the same interface, so a case's LastRp can be passed in to compare
        /// with its ExpectedRp.
        /// </summary>
        bool   IsDataMatch (ITestResultRecordView other);

        object Evaluate(string expression);
        bool   EvaluateRule();
    }

} // end of namespace CU.Core.Test
