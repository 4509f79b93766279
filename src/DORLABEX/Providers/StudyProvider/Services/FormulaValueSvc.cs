/*
 * Computes formula values through an expression engine and publishes them as one matrix of time
 * series, with column 0 holding the bar time and each later column holding one series. The
 * constructor fetches the values and subscribes to their change events, which only raise a flag. A
 * timer started by a subclass then rebuilds the matrix on a later tick once the engine is ready,
 * and otherwise reports progress. The first finished rebuild measures the elapsed time per 1024
 * bars and passes it to the provider, whose rate later drives the progress estimates. Dispose
 * releases the values once.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CU.ShMem;

using DORLABEX.Base;
using DORLABEX.Common;
using DORLABEX.Common.Algorithms;
using DORLABEX.Common.DLValues;
using DORLABEX.Common.Processors;
using DORLABEX.Providers.Common.Services;

using DORTANEX.FormulaValue;

using ExpressionEngine.Interfaces;

namespace DORLABEX.Providers.StudyProvider.Services
{
	using ExpressionEngine = DORTANEX.FormulaValue.ExpressionEngine;

	//===================================================================================================================
	internal abstract class FormulaValueSvc : ProxyService
	{
		public const Int32 STICK_TIME = 1000; // ms

		public const Int32 REFRESH_PERIOD	= 1000; // ms, every second
		public const Byte KILO = 10; // binary exponent of the factor (1 << 10)

		private readonly Provider _provider;
		private readonly ExpressionEngine _engine;
		private readonly XLFormulaValueParamsView _request;
		private readonly IList<IValue> _formulaValues;

		/// <summary>
		/// Set by any value's change event and cleared when a rebuild starts; the rebuild rechecks
		/// it and abandons its work when a newer change arrives, leaving it set for the next tick.
		/// </summary>
		private volatile Boolean _isValueChanged;
		private volatile NodeTimer _timer;
		/// <summary>
		/// Start tick for the elapsed time used by both Initialize and UpdateProgress.
		/// </summary>
		private readonly Int32 _creationTime;

		private readonly Lazy<Int64> _totalNumOfBars;
		/// <summary>
		/// Guards the one-time timing measurement; once it is set, UpdateProgress reports nothing
		/// more.
		/// </summary>
		private volatile Boolean _isInitialized;

		public String Key => _request.Key.Value;

		public String[] Formulas => _request.Formulas.GetStringArray();

		protected IList<IValue> FormulaValues => _formulaValues;

		protected Boolean IsValueChanged => _isValueChanged;

		private volatile Boolean _isDisposed;

		public FormulaValueSvc(NodeSvcLink svc, XLFormulaValueParamsView request, ExpressionEngine engine, Provider provider) : base(svc)
		{
			_request = request;
			_engine = engine;
			_provider = provider;
			_creationTime = Environment.TickCount;

			_totalNumOfBars = new Lazy<Int64>(GetTotalNumOfBars);

			try
			{
				// Reports an open-ended duration until the first tick can estimate one.
				SetInfo(0, Int32.MaxValue, null);
				_formulaValues = GetValues(_request, _engine);
				foreach (var value in _formulaValues)
					value.ValueChanged += OnValueChanged;
			}
			catch (Exception exc)
			{
				SetError(exc.Message);
			}
		}

		protected virtual IList<IValue> GetValues(XLFormulaValueParamsView request, ExpressionEngine engine)
		{
			return engine.Get(request);
		}

		protected void StartTimer()
		{
			_timer = NodeTimer.StartAutoReset(OnTimerTick, REFRESH_PERIOD);
		}

		protected void StopTimer()
		{
			_timer?.Dispose();
		}

		private void OnValueChanged(IValue expression)
		{
			_isValueChanged = true;
		}

		private void OnTimerTick(NodeTimer source)
		{
			if (_isValueChanged && _engine.IsReady)
			{
				_isValueChanged = false;

				try
				{
					// Each series is advanced to its first record and empty ones are dropped; the
					// index is the series' position after Aggregate flattens the values, so it
					// fixes the matrix column.
					var enums = new MaxHeap<Tuple<Int32, IEnumerator<TimeSeriesRecord>>>(
						Aggregate(_formulaValues).Select((column, index) => new {Index = index, Column = column.GetEnumerator()})
							 .Where(it => it.Column.MoveNext())
							 .Select(it => new Tuple<Int32, IEnumerator<TimeSeriesRecord>>(it.Index, it.Column)), Compare);

					// A change during enumeration makes this data stale, so nothing is published
					// and the still-set flag triggers a rebuild on a later tick.
					if (_isValueChanged)
					{
						Initialize();
						return;
					}

					if (enums.IsEmpty)
					{
						if (_isValueChanged)
							return;

						SetError("There are no retrieved bars.");
					}
					else
					{
						var matrix = Value as TVarMatrix;
						if (matrix != null)
						{
							// An existing matrix is updated in place and only published when
							// Update finished without being interrupted.
							if (Update(matrix, enums))
								SetReply();
						}
						else
						{
							matrix = SMValueFactory.Instance.ConstructVarMatrix();
							Update(matrix, enums);
							SetReply(matrix);
						}
						Initialize();
					}
				}
				catch (Exception exc)
				{
					SetError(exc.Message);
				}
			}
			else
			{
				UpdateProgress();
			}
		}

		private Int64 GetTotalNumOfBars()
		{
			var totalNumOfBars = _request.TimeSeriesParams.StartPeriod.Bars.Value;

			if (totalNumOfBars <= 0)
			{
				var timeInterval = _request.TimeSeriesParams.EndPeriod.Time.Value - _request.TimeSeriesParams.StartPeriod.Time.Value;
				if (timeInterval.TotalMilliseconds > 0)
				{
					// For example, a 10-day span with 1-hour bars gives 240 bars; a non-positive
					// span or interval keeps the Bars value.
					var periodInterval = _request.TimeSeriesParams.Aggregation.Value.ToTimeSpan(_request.TimeSeriesParams.AggregationCount.Value);

					if (periodInterval.TotalMilliseconds > 0)
						totalNumOfBars = (Int32)(timeInterval.TotalMilliseconds / periodInterval.TotalMilliseconds);
				}
			}

			return totalNumOfBars;
		}

		private Boolean Initialize()
		{
			if (!_isInitialized)
			{
				_isInitialized = true;

				var totalNumOfBars = _totalNumOfBars.Value;
				if (totalNumOfBars > 0)
				{
					// Elapsed milliseconds times 1024, so dividing by the bar count gives
					// milliseconds per 1024 bars: 2000 ms for 500 bars gives 2048000 / 500 = 4096.
					var totalTime = (Environment.TickCount - _creationTime) << KILO;

					var timePerKBars = totalTime / totalNumOfBars;

					if (timePerKBars > 0)
						_provider.UpdateEETimePerKBars(timePerKBars);
				}

				return true;
			}

			return false;
		}

		private Boolean UpdateProgress()
		{
			if (!_isInitialized)
			{
				var timeStamp = Environment.TickCount - _creationTime;

				// Predicted duration from the provider's rate: 500 bars at 4096 gives 500 * 4096
				// >> 10 = 2000 ms.
				var duration = (Int32)((_totalNumOfBars.Value * _provider.EETimePerKBars) >> KILO);
				// An estimate that is negative or already exceeded is moved one refresh period
				// past now, and becomes Int32.MaxValue if that sum overflows.
				if (duration < 0 || duration < timeStamp)
				{
					duration = timeStamp + REFRESH_PERIOD;
					if (duration < 0 || duration < timeStamp)
						duration = Int32.MaxValue;
				}

				SetInfo(timeStamp, duration);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Writes records in the heap's pop order. A new row starts whenever a record's time is
		/// earlier than the previous record's, so records with equal times share a row. Returns
		/// false when a change arrives mid-way, which leaves the matrix partly written.
		/// </summary>
		private Boolean Update(TVarMatrix matrix, MaxHeap<Tuple<Int32, IEnumerator<TimeSeriesRecord>>> columns)
		{
			var rowIndex = -1;
			TimeSeriesRecord prevRecord = null;

			while (!columns.IsEmpty)
			{
				var column = columns.Pop();

				var item = column.Item2.Current;
				// Column 0 is reserved for time, so series i goes to column i + 1.
				var colIndex = (UInt32)(column.Item1 + 1);

				if (_isValueChanged)
					return false;

				if (matrix.NCols <= colIndex)
					matrix.AppendColumnRange(colIndex - matrix.NCols + 1);

				if (prevRecord == null || prevRecord.Time > item.Time)
				{
					++rowIndex;

					if (matrix.NRows <= rowIndex)
						matrix.AppendRow();

					matrix.Set((UInt32)rowIndex, 0, item.Time.HasValue ? FlatHandle.AllocScalar(item.Time.Value) : FlatHandle.Null);
				}

				if (_isValueChanged)
					return false;

				matrix.Set((UInt32)rowIndex, colIndex, item.Value.Value.GetFlatHandle());

				prevRecord = item;

				// Pushing the advanced enumerator back re-sorts it by its new current record.
				if (column.Item2.MoveNext())
					columns.Push(column);
			}

			// Remove rows from matrix that are no longer to be used
			var length = (UInt32)(rowIndex + 1);
			if (matrix.NRows > length)
				matrix.DeleteRowRange(length, matrix.NRows - length);

			return true;
		}

		/// <summary>
		/// Flattens the values into one column list. A value holding several series contributes
		/// each series in turn, and a single series contributes itself. Any other value contributes
		/// nothing and takes no index.
		/// </summary>
		private static IEnumerable<IEnumerable<TimeSeriesRecord>> Aggregate(IEnumerable<IValue> values)
		{
			foreach (var value in values.Select(it => it.GetValue()))
			{
				if (value is IEnumerable<IEnumerable<TimeSeriesRecord>> columns)
				{
					foreach (var column in columns)
						yield return column;
				}
				else if (value is IEnumerable<TimeSeriesRecord> column)
				{
					yield return column;
				}
			}
		}

		private static Int32 Compare(Tuple<Int32, IEnumerator<TimeSeriesRecord>> x, Tuple<Int32, IEnumerator<TimeSeriesRecord>> y)
		{
			var timeX = x.Item2.Current.Time;
			var timeY = y.Item2.Current.Time;
			// Equal times rank the lower source index higher, so two different series never
			// compare as equal.
			if (timeX == timeY)
				return x.Item1 >= y.Item1 ? -1 : 1;

			return timeX > timeY ? 1 : -1;
		}

		protected virtual void ReleaseEE()
		{
			var values = _formulaValues;
			if (values != null)
				foreach (var value in values)
				{
					value.ValueChanged -= OnValueChanged;
					value.Dispose();
				}
		}

		protected override void Dispose(Boolean disposing)
		{
			// ReleaseEE runs only once, but the base Dispose is called on every call.
			if (!_isDisposed)
			{
				ReleaseEE();

				_isDisposed = true;
			}

			base.Dispose(disposing);
		}
	}
}
