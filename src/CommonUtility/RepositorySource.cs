using System;

namespace CommonUtility
{
    /// <summary>
    /// A shared formula repository's address as RepositoryManager keeps it: where it is loaded from,
    /// its description, whether it is read-only and how its last load went.
    /// </summary>
    public class RepositorySource
    {
        public Uri Path { get; set; }
        public string Description { get; set; }
        public bool IsReadonly { get; set; }
        public RepositoryStatus Status { get; set; }
    }
}
