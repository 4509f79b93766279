using System;
using System.Collections;
using System.Linq.Expressions;
using System.Collections.Generic;
using UI.Common.Data.Interfaces;
using System.Linq;

namespace UI.Common.Data
{
	/// <summary>
	/// Argument for event FormulaSelectionNeeded
	/// </summary>
	public class FormulaSelectionNeededEventArgs
	{
		/// <summary>
		/// The selection data is set once here; the handler answers only through IsHandled and
		/// FormulasToSelect.
		/// </summary>
		public FormulaSelectionNeededEventArgs(ExpUnit selectedFormula, int selectedPosition, ExpUnit baseFormula, List<ExpUnit> previousSelection, bool isNewSelectionRequested)
		{
			this.DirectlySelectedFormula = selectedFormula;
			this.SelectedPosition = selectedPosition;
			this.BaseFormula = baseFormula;
			this.PreviousSelection = previousSelection;
			this.IsNewSelectionRequested = isNewSelectionRequested;
		}

		// Exp unit directly selected
		public ExpUnit DirectlySelectedFormula { get; protected set; }
		// Position where the formula is selected
		public int SelectedPosition { get; protected set; }
		// Exp unit on which the event selected
		public ExpUnit BaseFormula { get; protected set; }
		// Previousely selected formulas.
		// NOTE: First unit is not included in current event
		// scope but the scope from event invoked from child
		// formulas to this one.
		public List<ExpUnit> PreviousSelection { get; protected set; }
		// Is new selection requested? 
		public bool IsNewSelectionRequested { get; protected set; }
		// Was this event handled
		public bool IsHandled { get; set; }
		// List of units suitable for a next selection.
		public List<ExpUnit> FormulasToSelect { get; set; }
	}

	/// <summary>
	/// Arguments for event TokenAppendNeeded
	/// </summary>
	public class TokenAppendNeededEventArgs
	{
		/// <summary>
		/// Carries the caret position and the root unit to a handler that decides what text to
		/// append; the handler fills the settable properties and sets IsHandled.
		/// </summary>
		public TokenAppendNeededEventArgs(int currentPosition, ExpUnit rootFormula)
		{
			this.CurrentPosition = currentPosition;
			this.RootFormula = rootFormula;
		}

		// Position where the formula is selected
		public int CurrentPosition { get; protected set; }
		// Exp unit on which the event should be helped
		public ExpUnit RootFormula { get; protected set; }
		// Was this event handled
		public bool IsHandled { get; set; }
		// Indicates whether need to response with appended text
		public int TextAppendPosition { get; set; }
		// Whether existing text should be cleared
		public bool IsClearingExisting { get; set; }
		// The end position of existing text that should be cleared
		public int OptionalClearExistingEndPosition { get; set; }
	}

	/// <summary>
	/// Arguments for event TokenColorNeeded
	/// </summary>
	public class TokenColorNeededEventArgs
	{
		public IEnumerable<ExpUnit> SelectedFormulas { get; protected set; }
		public ExpUnit Formula { get; protected set; }
		public IExpToken Token { get; protected set; }
		public bool IsHandled { get; set; }
		public System.Windows.Media.SolidColorBrush ForegroundColor { get; set; }

		/// <summary>
		/// The handler reads the unit, the token and the current selection, and answers by setting
		/// ForegroundColor and IsHandled.
		/// </summary>
		public TokenColorNeededEventArgs(ExpUnit formula, IExpToken token, IEnumerable<ExpUnit> selectedFormulas)
		{
			this.Formula = formula;
			this.Token = token;
			this.SelectedFormulas = selectedFormulas;
		}
	}

	/// <summary>
	/// Arguments for event TokenReplacementNeeded
	/// </summary>
	public class TokenReplacementNeededEventArgs
	{
		/// <summary>
		/// Carries the caret position and root unit to a handler that reports, through the two
		/// settable positions, which span of text should be replaced.
		/// </summary>
		public TokenReplacementNeededEventArgs(int currentPosition, ExpUnit rootFormula)
		{
			this.CurrentPosition = currentPosition;
			this.RootFormula = rootFormula;
		}

		// Position where the formula is selected
		public int CurrentPosition { get; protected set; }
		// Exp unit on which the event should be helped
		public ExpUnit RootFormula { get; protected set; }
		// Was this event handled
		public bool IsHandled { get; set; }		
		// Indicates whether need to response with appended text
		public int TextToReplaceStartPosition { get; set; }
		// The end position of existing text that should be replaced
		public int TextToReplaceEndPosition { get; set; }
	}

	/// <summary>
	/// Arguments for event TokenValuesReceived
	/// </summary>
	public class TokenValuesReceivedEventArgs
	{
		/// <summary>
		/// Key identifies the combination of parent value and filters, so a receiver can tell which
		/// request these values answer.
		/// </summary>
		public TokenValuesReceivedEventArgs(ExpTokenValue parentValue, string valueFilter, List<ExpTokenType> typeFilter, string key)
		{
			this.ValueFilter = valueFilter;
			this.TypeFilter = typeFilter;
			this.Key = key;
			this.ParentValue = parentValue;
		}

		// Parent value for which sub-items are received
		public ExpTokenValue ParentValue { get; protected set; }
		// Type filter values
		public List<ExpTokenType> TypeFilter { get; protected set; }
		// Value filter values
		public string ValueFilter { get; protected set; }
		// Key - unique combination of paramters for which values are calculated
		public string Key { get; protected set; }
	}
}
