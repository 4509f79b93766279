/*
 * Declares a test file identified by a key, a service, a user and a file type. It exposes its
 * name, path, existence and last write time, and reads or writes either raw text or a whole
 * ITestRecord.
 */
using System;

namespace CU.Core.Test
{
    public interface ITestFile
    {
        string          Key            { get; }
        string          SvcName        { get; }
        TestRecordType  FileType       { get; }
        string          FileTypeStr    { get; }
        string          UserName       { get; }
        string          FileName       { get; }
        string          FilePath       { get; }
        DateTime        LastWriteTime  { get; }
        bool            Exists         { get; }

        bool   Delete();
        bool   Clear();
        string Read();
        bool   Write(string content);
        bool Read (ITestRecord record);
        bool Write(ITestRecord record);
    }
} // end of namespace CU.Core.Test
