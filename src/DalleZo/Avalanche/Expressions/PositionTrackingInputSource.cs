/*
 * Wraps a character source with peeking, line and column counting, and a single save point. While
 * a save is active, every character read is recorded. RestoreSaved puts those characters back
 * ahead of any peeked ones and rewinds the counters, so they are read again in the same order.
 */
namespace DalleZo.Avalanche.Expressions
{
	using System.Collections;

	class PositionTrackingInputSource
	{
		private Queue myBufferedInput = new Queue();

		private int myColumn;
		private int myLine;
		private readonly InputSource myInputSource;

		private Queue mySavedInput = new Queue();
		private InputPosition mySavedInputPosition;

		public PositionTrackingInputSource(InputSource s)
		{
			myInputSource = s;
		}

		public ReadResult ReadNext()
		{
			ReadResult r = myBufferedInput.Count > 0 ? (ReadResult)myBufferedInput.Dequeue() : myInputSource.ReadNext();

			if (!r.IsAtEof)
			{
				// A '\n' starts a new line at column 0; any other character, '\r' included, moves
				// one column on.
				if (r.Char != '\n')
				{
					myColumn++;
				}
				else
				{
					myLine++;
					myColumn = 0;
				}
			}

			// End-of-input results are recorded too, so a restore replays them as well.
			if (mySavedInputPosition != null)
				mySavedInput.Enqueue(r);


			return r;
		}

		public ReadResult PeekNext()
		{
			// Peeking fills the buffer only when it is empty, so repeated peeks return the same
			// character without reading further.
			if (myBufferedInput.Count == 0)
				myBufferedInput.Enqueue(myInputSource.ReadNext());

			return (ReadResult)myBufferedInput.Peek();
		}

		public int Column => myColumn;

		public int Line => myLine;

		public void BeginSave()
		{
			DropSaved();
			mySavedInputPosition = new InputPosition(myLine, myColumn);
		}

		public void DropSaved()
		{
			mySavedInput.Clear();
			mySavedInputPosition = null;
		}

		public void RestoreSaved()
		{
			if (mySavedInputPosition != null)
			{
				// Recorded characters come first, then any peeked ones: after a save, reading "ab"
				// and peeking "c", a restore yields a, b, c.
				while (myBufferedInput.Count > 0)
					mySavedInput.Enqueue(myBufferedInput.Dequeue());

				// Swapping the queues reuses the old buffer, now drained, as the empty recording
				// queue.
				Queue tmp = myBufferedInput;
				myBufferedInput = mySavedInput;
				mySavedInput = tmp;

				myColumn = mySavedInputPosition.Column;
				myLine = mySavedInputPosition.Row;

				DropSaved();
			}
		}
	}
}
