/*
 * Declares a test case record with its RqStr, description, rule, owner and optional timeout, plus
 * its last and expected result views. A delegate decides whether to accept a record.
 */
using System;
using System.ComponentModel;

namespace CU.Core.Test
{
    public delegate bool DAcceptTestCaseRecord(ITestCaseRecord record);

    public interface ITestCaseRecord : ITestRecord, ICoreRecord, INotifyPropertyChanged {

        string   RqStr           { get; }
        string   Description     { get; }
        string   Rule            { get; }
        string   Owner           { get; }
        /// <summary>
        /// Nullable, so a case may carry no timeout at all.
        /// </summary>
        int?     TimeoutMS       { get; }
        
        ITestResultRecordView LastRp { get; }
        ITestResultRecordView ExpectedRp { get; }

        bool         CopyLastToExpectedRp();
        bool         IsRpMatch();
        string       StatusText     { get; }
        ETestStatus  Status         { get; }
        DateTime     UtcStartTime   { get; }
        TimeSpan     Duration       { get; }

    } //// end of interface ITestCaseRecord

} // end of namespace CU.Core.Test
