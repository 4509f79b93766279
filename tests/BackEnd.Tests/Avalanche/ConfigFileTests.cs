using System;
using System.IO;
using DalleZo.Utility;
using Xunit;

namespace BackEnd.Tests.Avalanche
{
    /// <summary>
    /// DalleZo.Utility's text configuration files (the user's expression shortcuts and other settings): a save
    /// replaces the file through a ".new" file and a ".bak" copy, and loading recovers from a save
    /// that stopped half-way.
    /// </summary>
    public class ConfigFileTests
    {
        [Fact]
        public void SavedConfigLoadsBackAndAnInterruptedSaveIsRecovered()
        {
            string dir = Path.Combine(Path.GetTempPath(), "tava-config-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                string file = Path.Combine(dir, "UserExpShortcuts.xml");
                Assert.Null(TextConfigRW.Load("UserExpShortcuts.xml", "bak", "new", dir));

                TextConfigRW.Save("<Macros>1</Macros>", "UserExpShortcuts.xml", "bak", "new", dir);
                TextConfigRW.Save("<Macros>2</Macros>", "UserExpShortcuts.xml", "bak", "new", dir);
                Assert.Equal("<Macros>2</Macros>", TextConfigRW.Load("UserExpShortcuts.xml", "bak", "new", dir));
                Assert.Equal(new[] { file }, Directory.GetFiles(dir));

                // Stopped after the old file became the backup: the backup comes back and the
                // unfinished new file is thrown away.
                File.Move(file, file + ".bak");
                File.WriteAllText(file + ".new", "<Mac");
                Assert.Equal("<Macros>2</Macros>", TextConfigRW.Load("UserExpShortcuts.xml", "bak", "new", dir));
                Assert.Equal(new[] { file }, Directory.GetFiles(dir));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
