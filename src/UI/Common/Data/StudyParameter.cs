namespace UI.Common.Data
{
    /// <summary>A named input of a study; the subclasses say its kind (number, choice, data source).</summary>
    public abstract class StudyParameter
    {
        public string Name { get; set; }
    }
}
