/*
 * Holds one formula or FC entry. Definition and Description go through the base SetField with
 * their own names for binding updates, while Frequency is a plain auto-property that bypasses
 * SetField.
 */
using UI.Common.ViewModel;

namespace FormulasAndCurves.Model
{
    public class FormulaOrFC : BindableBase
    {
        private string _definition;
        private string _description;

        public string Definition { get => _definition; set => SetField(ref _definition, value, nameof(Definition)); }
        public string Description { get => _description; set => SetField(ref _description, value, nameof(Description)); }
        public int Frequency { get; set; }
    }
}
