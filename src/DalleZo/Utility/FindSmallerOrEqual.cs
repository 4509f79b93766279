namespace DalleZo.Utility
{
	/// <summary>
	///	The class that performs the binary search of maximum element <= target
	/// </summary>
	public abstract class FindSmallerOrEqual
	{
		/// <summary>
		///	This method needs to be overwritten to make this class usefull
		/// </summary>
		protected abstract ComparisonResult CompareElementAt(int pos);

		/// <summary>
		/// Binary search over the inclusive range bottom..top; returns the matching position, or
		/// top when the search ends without an exact match.
		/// </summary>
		public int Find(int bottom, int top)
		{
			int prevTop = bottom - 1;
			while (bottom <= top && top != prevTop)
			{
				int mid = (top + bottom) / 2;

				ComparisonResult cmpResult = CompareElementAt(mid);

				if (cmpResult == ComparisonResult.EqualToTarget)
					return mid;

				// A greater value discards mid and everything above it, so the largest value not
				// above the target lies below mid.
				if (cmpResult == ComparisonResult.GreaterThanTarget)
					top = mid - 1;
				else
					bottom = mid + 1;
			}
			
			// After the loop top is bottom - 1 whenever the range was searched, so top is chosen;
			// on empty input this is bottom - 1.
			int targetPos = (top < bottom) ? top : bottom;
			return targetPos;
		}
	}
}
