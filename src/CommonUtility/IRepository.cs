/*
 * Defines a named repository of formula items. Callers can look up one formula by ID, get formulas
 * filtered by type strings, or list every item. They can also subscribe to events raised when the
 * name, the expanded flag, the formulas or the relations change. Every event passes the repository
 * itself as its first argument.
 */
using System;
using System.Collections.Generic;

namespace CommonUtility
{
    public interface IRepository
    {
        string ID { get; set; }
        string Name { get; set; }
        bool IsReadonly { get; set; }

        IEnumerable<FormulaItem> GetFormulas(IEnumerable<string> typeFilters);

        FormulaItem GetFormula(string ID);

        IEnumerable<RepositoryItem> GetAllItems();

        event Action<IRepository, string> NameChanged;

        event Action<IRepository, bool> ExdpandedChanged;

        event Action<IRepository, IEnumerable<RepositoryItem>> RepositoryFormulasAdded;

        event Action<IRepository, IEnumerable<RepositoryItem>> RepositoryFormulasDeleted;

        event Action<IRepository, IEnumerable<RepositoryRelation>> RepositoryRelationsAdded;

        event Action<IRepository, IEnumerable<RepositoryRelation>> RepositoryRelationsRemoved;

        event Action<IRepository, RepositoryRelationChangedEventArgs> RepositoryRelationChanged;
    }
}
