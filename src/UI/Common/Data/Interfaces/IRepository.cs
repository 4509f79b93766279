/*
 * Describes a formula repository with a settable ID, name and read-only flag. Formulas are fetched
 * by a set of type-filter strings or by a single ID, and all items are enumerable. Events report
 * changes to the name and expanded state, added or deleted items, and added, removed or changed
 * relations.
 */
using System;
using System.Collections.Generic;

namespace UI.Common.Data.Interfaces
{
    public interface IRepository
	{
		string ID { get; set; }
		string Name { get; set; }
		bool IsReadonly { get; set; }

		IEnumerable<FormulaItem> GetFormulas(IEnumerable<string> typeFilters);

		FormulaItem GetFormula(string ID);

		IEnumerable<RepositoryItem> GetAllItems();

		/// <summary>
		/// Each event passes the repository that raised it as the first argument, so one handler
		/// can serve several repositories and tell them apart.
		/// </summary>
		event Action<IRepository, string> NameChanged;
		event Action<IRepository, bool> ExdpandedChanged;
		event Action<IRepository, IEnumerable<RepositoryItem>> RepositoryFormulasAdded;
		event Action<IRepository, IEnumerable<RepositoryItem>> RepositoryFormulasDeleted;
		event Action<IRepository, IEnumerable<RepositoryRelation>> RepositoryRelationsAdded;
		event Action<IRepository, IEnumerable<RepositoryRelation>> RepositoryRelationsRemoved;
		event Action<IRepository, RepositoryRelationChangedEventArgs> RepositoryRelationChanged;
	}
}
