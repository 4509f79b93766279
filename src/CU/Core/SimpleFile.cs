/*
 * Binds one file path and forwards every file operation to FileUtil with that path, passing
 * FileUtil's results back unchanged. The object holds no other state, so nothing is cached between
 * calls.
 */
using System;
using System.Collections.Generic;

namespace CU.Core {

public class SimpleFile {
    private string myFilePath;


    public SimpleFile(string filePath) {
        myFilePath = filePath;
    }
    public SimpleFile(string folder, string fileName) {
        // Path.Combine drops the folder when fileName is itself a rooted path.
        myFilePath = System.IO.Path.Combine(folder, fileName);
    }

    public string FilePath { get { return myFilePath; } }
    /// <summary>
    /// FileName and Folder are derived from the stored path on each read.
    /// </summary>
    public string FileName { get { return FileUtil.GetFileName(myFilePath); } }
    public string Folder { get { return FileUtil.GetFolder(myFilePath); } }

    public bool FolderExists { get { return FileUtil.FolderExists(myFilePath); } }
    public bool CreateFolder() { return FileUtil.CreateFolder(myFilePath); }
    public bool DeleteFolder() { return FileUtil.DeleteFolder(myFilePath); }

    public bool Exists { get { return FileUtil.Exists(myFilePath); } }
    public bool Delete() { return FileUtil.Delete(myFilePath); }

    public bool CopyTo(string dstFilePath) { return FileUtil.Copy(myFilePath, dstFilePath); }
    public bool MoveTo(string dstFilePath) { return FileUtil.Move(myFilePath, dstFilePath); }

    public string Read() { return FileUtil.Read(myFilePath); }
    public bool Write(string text) { return FileUtil.Write(myFilePath, text); }
    public bool Append(string text) { return FileUtil.Append(myFilePath, text); }
    
    public bool AppendLine(string line = null) { return FileUtil.AppendLine(myFilePath, line); }
    public bool AppendLines(IEnumerable<string> lines) { return FileUtil.AppendLines(myFilePath, lines); }
    
    public byte[] ReadBytes() { return FileUtil.ReadBytes(myFilePath); }
    public bool WriteBytes(byte[] bytes) { return FileUtil.WriteBytes(myFilePath, bytes); }
    
    public bool Clear() { return FileUtil.Clear(myFilePath); }

    public DateTime LastWriteTime { get { return FileUtil.GetLastWriteTime(myFilePath); } }

    /// <summary>
    /// Strict comparison: a file last written exactly at prevTime does not count as changed.
    /// </summary>
    public bool WasChangedAfter(DateTime prevTime) { return prevTime < LastWriteTime; }
}

} // namespace CU.Core
