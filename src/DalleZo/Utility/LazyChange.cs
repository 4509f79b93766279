namespace DalleZo.Utility
{
	/// <summary>
	/// A change notice that a subject raises (Fire) without computing the new value; observers
	/// read the value through the LazyResolver paired with the change, only when they need it.
	/// </summary>
	public class LazyChange
	{
		public event LazyChangeEvent Changed;

		public void Fire()
		{
			LazyChangeEvent handler = Changed;
			if (handler != null)
				handler();
		}
	}

	/// <summary>
	/// A watched property: the change that announces it and the resolver that produces its value.
	/// </summary>
	public class LazyProperty
	{
		public LazyProperty(LazyChange change, LazyResolver resolver)
		{
			Change = change;
			Resolver = resolver;
		}

		public LazyChange Change { get; private set; }
		public LazyResolver Resolver { get; private set; }
	}

	/// <summary>
	/// Watches a set of lazy properties and calls OnLazyChange whenever one of them changes.
	/// </summary>
	public abstract class SimpleLazyResolvingObserver
	{
		protected SimpleLazyResolvingObserver(LazyProperty[] lazyProperties)
		{
			foreach (LazyProperty lp in lazyProperties)
				lp.Change.Changed += OnLazyChange;
		}

		protected abstract void OnLazyChange();
	}
}
