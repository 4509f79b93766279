/*
 * A FilterViewModel built by passing false to the base constructor, with nothing added.
 */
namespace UI.Common.ViewModel
{
    public class DummyFilterViewModel : FilterViewModel
    {
        public DummyFilterViewModel() : base(false) { }
    }
}
