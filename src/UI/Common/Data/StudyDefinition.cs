using System.Collections.Generic;

namespace UI.Common.Data
{
    /// <summary>
    /// A study as the editors offer it: the name its formula is written with, the name shown to the
    /// user, its inputs in formula order and its outputs.
    /// </summary>
    public class StudyDefinition
    {
        public string Name { get; set; }

        public string LongName { get; set; }

        public List<StudyParameter> Parameters { get; } = new List<StudyParameter>();

        public List<Plot> Plots { get; } = new List<Plot>();
    }
}
