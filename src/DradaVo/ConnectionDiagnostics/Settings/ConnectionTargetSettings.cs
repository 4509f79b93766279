using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace DradaVo.ConnectionDiagnostics.Settings
{
    /// <summary>
    /// Persists DataGridView target rows between sessions.
    /// Plain-text format: one row per line, pipe-delimited fields.
    /// </summary>
    public static class ConnectionTargetSettings
    {
        /// <summary>
        /// Creates the folder on first access, so every read of this property may touch the disk;
        /// Load and Delete build the same path themselves to avoid creating it.
        /// </summary>
        private static string FilePath
        {
            get
            {
                string dir = Path.Combine(CU.Core.Branding.Folder.Data, "ConnectionDiagnostics");
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                return Path.Combine(dir, "targets.cfg");
            }
        }

        /// <summary>Saves the current DataGridView rows to disk.</summary>
        public static void Save(DataGridView dgv, int colSelected, int colName, int colUrl, int colPort)
        {
            var lines = new List<string>();
            foreach (DataGridViewRow row in dgv.Rows)
            {
                if (row.IsNewRow)
                {
                    continue;
                }

                // Unchecked or never-edited cells hold null or a non-bool, which save as false.
                bool isChecked = (row.Cells[colSelected].Value as bool?) ?? false;
                string name = row.Cells[colName].Value?.ToString() ?? string.Empty;
                string url = row.Cells[colUrl].Value?.ToString() ?? string.Empty;
                int port;
                // An empty or non-numeric port cell falls back to 443 rather than aborting the
                // save.
                if (!int.TryParse(row.Cells[colPort].Value?.ToString() ?? "443", out port))
                {
                    port = 443;
                }

                // Field order is checked|name|url|port; Load reads the same positions, so both
                // must change together.
                lines.Add($"{isChecked}|{Escape(name)}|{Escape(url)}|{port}");
            }

            File.WriteAllLines(FilePath, lines);
        }

        /// <summary>Loads rows from disk. Returns null if no file exists.</summary>
        public static List<TargetRow> Load()
        {
            string path = Path.Combine(CU.Core.Branding.Folder.Data, "ConnectionDiagnostics", "targets.cfg");
            if (!File.Exists(path))
            {
                return null;
            }

            var result = new List<TargetRow>();
            foreach (string line in File.ReadAllLines(path))
            {
                if (string.IsNullOrWhiteSpace(line))
                {
                    continue;
                }

                // This split ignores escaping, so a name or URL containing an escaped pipe
                // produces extra fields and shifts the URL and port out of place.
                string[] parts = line.Split('|');
                if (parts.Length >= 4)
                {
                    bool isChecked;
                    // A failed parse leaves isChecked false.
                    bool.TryParse(parts[0], out isChecked);
                    int port;
                    if (!int.TryParse(parts[3], out port))
                    {
                        port = 443;
                    }

                    result.Add(new TargetRow
                    {
                        Checked = isChecked,
                        Name = Unescape(parts[1]),
                        Url = Unescape(parts[2]),
                        Port = port
                    });
                }
            }

            return result.Count > 0 ? result : null;
        }

        /// <summary>Deletes the saved settings file.</summary>
        public static void Delete()
        {
            string path = Path.Combine(CU.Core.Branding.Folder.Data, "ConnectionDiagnostics", "targets.cfg");
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        private static string Escape(string value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            // Backslashes are doubled before pipes are escaped; in the other order the backslash
            // added for a pipe would itself be doubled.
            return value.Replace("\\", "\\\\").Replace("|", "\\|");
        }

        private static string Unescape(string value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            // The reverse order of Escape: escaped pipes first, then doubled backslashes.
            return value.Replace("\\|", "|").Replace("\\\\", "\\");
        }

        public class TargetRow
        {
            public bool Checked { get; set; }
            public string Name { get; set; }
            public string Url { get; set; }
            public int Port { get; set; }
        }
    }
}
