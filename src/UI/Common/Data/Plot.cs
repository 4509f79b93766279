namespace UI.Common.Data
{
    /// <summary>One output of a study, by the name its formula selects it with.</summary>
    public class Plot
    {
        public string Name { get; set; }
    }
}
