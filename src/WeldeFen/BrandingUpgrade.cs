using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using CommonUtility;
using CU.Core;

namespace WeldeFen {
  internal class BrandingUpgrade {
    /// <summary>
    /// The first two calls bring files from the old company folder into the current company folder.
    /// The loop then empties those same folders into the data folder, so the two steps must run in
    /// this order.
    /// </summary>
    public static void CheckBrandingUpgrade() {
      CheckFolderBrandingUpgrade("Interactive Data", "NewWeldeFen");
      CheckFolderBrandingUpgrade("Interactive Data", "NewFSXL");

      string[] folderNamesToCheck = { "NewFSXL", "NewWeldeFen", "FSXL", "WeldeFen" };
      foreach (var folderName in folderNamesToCheck) {
        string folder = System.IO.Path.Combine(CU.Core.Branding.Folder.Company, folderName);

        //find all "loose" slp/err files and move them to Program Data
        if (Directory.Exists(folder)) {
          string destFolder = CU.Core.Branding.Folder.Data;

          // Every top-level file is moved, whatever its extension; subfolders travel only with the
          // whole-folder move below.
          foreach (var file in Directory.GetFiles(folder, "*.*", SearchOption.TopDirectoryOnly)) {
            try {
              string name = System.IO.Path.GetFileName(file);
              string destination = System.IO.Path.Combine(CU.Core.Branding.Folder.Data, name);
              // The copy already in the data folder is kept. The old file goes to
              // <Temp>\<folderName>_backup\<name>_<ticks>, and the tick suffix keeps repeated runs from
              // colliding.
              if (File.Exists(destination)) { // if file already exists in the new location, move an old one preserving it just in a case
                string oldFileBackupPath = null;
                try {
                  oldFileBackupPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), folderName + "_backup", System.IO.Path.GetFileName(file));
                  if (!Directory.Exists(System.IO.Path.GetDirectoryName(oldFileBackupPath)))
                    Directory.CreateDirectory(System.IO.Path.GetDirectoryName(oldFileBackupPath));
                  File.Move(file, $"{oldFileBackupPath}_{DateTime.UtcNow.Ticks}");
                  Trace.WriteLine(string.Format("File {0} moved to {1}.", file, oldFileBackupPath));
                }
                catch (Exception excMove) {
                  Trace.TraceError(string.Format("[Error]: Failed to move {0} to {1}. Reason: {2}.", file, oldFileBackupPath, excMove.Message));
                }
              } //if (File.Exists(destination)) ...

              else { // just move slp/err to a data folder
                // The existence check above keeps this move from throwing on an existing target.
                File.Move(file, destination);
                Trace.WriteLine(string.Format("File {0} moved to {1}.", file, destFolder));
                try {
                  // A failed backup only logs a warning; the file stays moved.
                  File.Copy(destination, System.IO.Path.Combine(Constants.BackupFolder, name), true);
                }
                catch (Exception excCopy) {
                  Trace.TraceWarning(string.Format("[Warning]: Unable to backup file {0}. Reason: {1}.", name, excCopy?.Message));
                }
                
              }
            }
            //catching for each file
            catch (Exception exc) {
              // Caught per file so one failure doesn't stop the rest.
              Trace.TraceError(string.Format("[Error]: Failed to move {0} to {1}. Reason: {2}.", file, destFolder, exc.Message));
            }
          } //foreach (var file in ...)

          //move folder into Temp
          string oldDestination = null;
          try {
            var path = System.IO.Path.GetTempPath();
            if (!Directory.Exists(path))
              Directory.CreateDirectory(path);

            oldDestination = System.IO.Path.Combine(path, System.IO.Path.GetFileName(folder));
            // Directory.Move fails when the target exists, so an older folder of this name under
            // Temp is deleted first with all its contents.
            if (Directory.Exists(oldDestination))
              Directory.Delete(oldDestination, true);

            // If a file inside is still locked, the move fails and is logged, and the folder is
            // processed again at the next start.
            Directory.Move(folder, oldDestination);
            Trace.WriteLine(string.Format("Folder {0} moved to {1}.", folder, oldDestination));
          }
          catch (Exception exc) {
            Trace.TraceError(string.Format("[Error]: Failed to move {0} to {1}. Reason: {2}.", folder, oldDestination, exc.Message));
          }
        }
      }
    } // public static void CheckBrandingUpgrade()


    static void CheckFolderBrandingUpgrade(string oldCompanyName, string folderName) {
      // 1. Target directory (destination)
      var targetPath = System.IO.Path.Combine(CU.Core.Branding.Folder.Company, folderName);
      var destinationFolder = new DirectoryInfo(targetPath);

      // every file except exe and dll will skip upgrade
      FileInfo[] destinationFiles = new FileInfo[0];
      if (destinationFolder.Exists) {
        // Because exe, dll, xll and crguid.dat are ignored, a destination holding only these still
        // counts as empty and gets migrated into. Matching is on the name ending, so "xexe" is
        // ignored too.
        destinationFiles = destinationFolder.GetFiles()
          .Where(x => !x.Name.EndsWith("exe", true, CultureInfo.InvariantCulture)
                      && !x.Name.EndsWith("dll", true, CultureInfo.InvariantCulture)
                      && !x.Name.EndsWith("xll", true, CultureInfo.InvariantCulture)
                      && !x.Name.Equals("crguid.dat", StringComparison.InvariantCultureIgnoreCase))
          .ToArray();
      }

      // if target files are exists already, we don't need to proceed
      if (destinationFiles.Length != 0)
        return;

      // 2. Origin directory (source)
      // Manually constructing the old path to bypass Branding.Folder.LocalRoot 
      // if LocalRoot was already updated to the new brand.
      var sourcePath = System.IO.Path.Combine(CU.Core.Branding.Folder.LocalRoot, oldCompanyName, folderName);
      var sourceFolder = new DirectoryInfo(sourcePath);

      FileInfo[] sourceFiles = new FileInfo[0];
      if (sourceFolder.Exists) {
        // logs, local update cache (*.dll)
        sourceFiles = sourceFolder.GetFiles()
            .Where(x => !x.Name.EndsWith("exe", true, CultureInfo.InvariantCulture)
              && !x.Name.EndsWith("dll", true, CultureInfo.InvariantCulture)
              && !x.Name.EndsWith("xll", true, CultureInfo.InvariantCulture))
            .ToArray();
        // 'NewFSXL' does not have any important files, but deletion by user tools might affect lock on 'NewFSXL' folder preventing its deletion 
      }

      // if old branding folder with files is not exits we don't need to proceed
      if (sourceFiles.Length == 0)
        return;

      // 3. Init new branding folder
      var companyFolder = new DirectoryInfo(CU.Core.Branding.Folder.Company);
      if (!companyFolder.Exists) {
        // A failed create is ignored; later moves or copies then fail and are logged.
        try { companyFolder.Create(); } catch { }
      }

      // 4. Copy settings from the old to a new one
      // on unsuccessul folder move attempt, create a new folder if not exists
      if (!destinationFolder.Exists) {
        // Try to move whole folder at once, it should be faster. If success, files are moved too.
        try {
          // A whole-folder move also brings along the binaries the filter left out. It fails when
          // the target exists or lies on another volume.
          sourceFolder.MoveTo(destinationFolder.FullName);
          Trace.WriteLine("Moved folder " + sourcePath + " to " + targetPath);
          return;
        } catch { // If failed to move a whole folder due to access rights, create a folder, then move file by file
          try { destinationFolder.Create(); } catch { }
        }
      }

      // Move files one by one
      foreach (var srcFile in sourceFiles) {
        // Files are copied, not moved, so the old folder keeps its files; names already present
        // are skipped.
        string dstPath = System.IO.Path.Combine(destinationFolder.FullName, srcFile.Name);
        var dstFile = new FileInfo(dstPath);

        if (dstFile.Exists) {
          Trace.WriteLine("Skipped copying " + srcFile.FullName + " as it already exists");
          continue;
        } //if (dstFile.Exists) ...

        try {
          srcFile.CopyTo(dstPath);
          Trace.WriteLine("Copied file " + srcFile.FullName + " to " + dstPath);
        } catch { // a failed copy is only logged
          Trace.WriteLine("Failed to copy " + srcFile.FullName + " to " + dstPath);
        }
      } //foreach (var srcFile ...) ...
    } // static void CheckFolderBrandingUpgrade(string oldCompanyName, string folderName)
  }
}
