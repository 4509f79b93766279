/*
 * Declares the numeric IDs of test record kinds and the base record contract that both test case
 * and result records extend. The contract covers a key, the backing ITestFile with its details,
 * reading from and writing to that file, a dirty flag, and a settable string form.
 */
using System;
using System.IO;

namespace CU.Core.Test
{
    /// <summary>
    /// Every value is set explicitly, so reordering the members keeps each number.
    /// </summary>
    public enum ETestRecordTypeID
    {
        None       = 0,
        Rq         = 1,
        LastRp     = 2,
        ExpectedRp = 3,
        Report     = 4,
        StringList = 5,

    } //// end of enum ETestRecordTypeID


    public interface ITestRecord : ICoreRecord
    {
        string              Key            { get; }
        ITestFile           File           { get; }

        bool                    FileExists      { get; }
        string                  SvcName         { get; }
        TestRecordType          FileType        { get; }
        string                  FileTypeStr     { get; }
        string                  UserName        { get; }
        string                  FileName        { get; }
        string                  FilePath        { get; }
        DateTime                DateModified    { get; }
        bool                    ReadFromFile(); 
        bool                    WriteToFile();
    
        bool   IsDirty { get; }

        bool   ReadExtra(string extra);

        string AsString { get; set; }
    }

} // end of namespace CU.Core.Test
