/*
 * Drives LazyChange notification by hand. Two bags each own two LazyChange sources, along with
 * resolvers that return fixed strings. One observer is built over all four as LazyProperty pairs,
 * run fires every source, and the observer's Counter records how many times OnLazyChange was
 * called.
 */
using System.Windows.Forms;

namespace DalleZo.Utility
{
	#region LazyChangeTest
	internal class LazyChangeTest
	{		
		#region testers

		private class SubjectBag1
		{
			public LazyChange FooChange = new LazyChange();
			public LazyChange BarChange = new LazyChange();

			public void Fire()
			{
				FooChange.Fire();
				BarChange.Fire();
			}

			public object FooProperty()
			{
				return "bag1.foo";
			}

			public object BarProperty()
			{
				return "bag1.bar";
			}
		}

		private class SubjectBag2
		{
			public LazyChange FooChange = new LazyChange();
			public LazyChange BarChange = new LazyChange();

			public void Fire()
			{
				FooChange.Fire();
				BarChange.Fire();
			}

			public object FooProperty()
			{
				return "bag2.foo";
			}

			public object BarProperty()
			{
				return "bag2.bar";
			}
		}

		private class LazyTestObserver : SimpleLazyResolvingObserver
		{
			private int myCounter = 0;
			private LazyResolver[] myLazyResolvers;

			public LazyTestObserver(LazyProperty[] lazyProperties)
				: base(lazyProperties)
			{
				// Keeps each property's resolver in the same position as in the array passed in.
				myLazyResolvers = new LazyResolver[lazyProperties.Length];
				int i = 0;
				foreach (LazyProperty lp in lazyProperties)
					myLazyResolvers[i++] = lp.Resolver;
			}

			protected override void OnLazyChange()
			{
				// Counts each notification that the base observer delivers.
				myCounter++;
				foreach (LazyResolver lr in myLazyResolvers)
				{
				}
			}

			public int Counter
			{
				get { return myCounter; }
			}
		}

		#endregion

		public static void run()
		{
			SubjectBag1 b1 = new SubjectBag1();
			SubjectBag2 b2 = new SubjectBag2();

			// Pairs each change source with the resolver of the same bag and property, so
			// b1.FooChange goes with b1.FooProperty.
			LazyTestObserver observer = new LazyTestObserver(
				new LazyProperty[] { 
									   new LazyProperty(b1.FooChange, new LazyResolver(b1.FooProperty)), 
									   new LazyProperty(b2.FooChange, new LazyResolver(b2.FooProperty)),
									   new LazyProperty(b1.BarChange, new LazyResolver(b1.BarProperty)),
									   new LazyProperty(b2.BarChange, new LazyResolver(b2.BarProperty)),
								   });

			// Fires all four sources: both of b1's, then both of b2's.
			b1.Fire();
			b2.Fire();

		}
	}
	#endregion


}
