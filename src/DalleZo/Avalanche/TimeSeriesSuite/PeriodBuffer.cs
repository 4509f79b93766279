/*
 * Loads one aggregation period of a time series into typed pages by walking an iterator backwards.
 * PeriodBuffer builds one Page<T> per field by reflection, and FieldReaderFactory picks the reader
 * that matches each field's type. At each iterator step, loadPages calls ReadOne on every reader,
 * plus an extra reader that records timestamps. It then calls FinalizePages, which copies each
 * reader's filled prefix into its page. EmptyPeriodBuffer stands for a period with no data and
 * ignores invalidation.
 */
using CommonUtility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalleZo.Avalanche.TimeSeriesSuite
{
    /// <summary>
    /// Records the iterator time at each step, into the page that serves as the period's timestamp
    /// index.
    /// </summary>
    internal class IndexFieldReader : FieldReader
    {
        private readonly DateTime[] buffer;
        private readonly Page<DateTime> page;
        private int index;

        public IndexFieldReader(Page<DateTime> page, int maxPageSize)
        {
            this.page = page;
            buffer = new DateTime[maxPageSize];
            index = 0;
        }

        /// <summary>
        /// At most maxPageSize calls fit before the fixed buffer runs out.
        /// </summary>
        public void ReadOne(TimeSeriesIterator iter)
        {
            buffer[index] = iter.Time;
            index++;
        }

        public void FinalizePages()
        {
            // Copies only the filled prefix, so the page does not share this reader's buffer.
            page.SetData(buffer, index);
        }
    }

    internal class DoubleFieldReader : FieldReader
    {
        private readonly double[] buffer;
        private readonly Page<double> page;
        private readonly TimeSeriesField field;
        private int index;

        public DoubleFieldReader(Page<double> page, TimeSeriesField field, int maxPageSize)
        {
            this.page = page;
            this.field = field;
            buffer = new double[maxPageSize];
            index = 0;
        }

        public void ReadOne(TimeSeriesIterator iter)
        {
            buffer[index] = iter.ReadDoubleField(field);
            index++;
        }

        public void FinalizePages()
        {
            page.SetData(buffer, index);
        }

        /// <summary>
        /// Reads backwards from the current time until times fall below iterateUntil or the
        /// iterator can move no further. It fills a fresh local buffer and then sets the page from
        /// it.
        /// </summary>
        public void ReadFromIterator(TimeSeriesIterator iter, DateTime iterateUntil, int maxPageSize)
        {
            var buffer = new double[maxPageSize];
            var index = 0;
            while (iter.Time >= iterateUntil)
            {
                buffer[index] = iter.ReadDoubleField(field);
                index++;
                if (!iter.Decrement())
                    break;
            }
            page.SetData(buffer, index);
        }
    }

    internal class IntFieldReader : FieldReader
    {
        private readonly Page<int> page;
        private readonly TimeSeriesField field;
        private readonly int[] buffer;
        private int index;

        public IntFieldReader(Page<int> page, TimeSeriesField field, int maxPageSize)
        {
            this.page = page;
            this.field = field;
            buffer = new int[maxPageSize];
            index = 0;
        }

        public void ReadOne(TimeSeriesIterator iter)
        {
            buffer[index] = iter.ReadIntField(field);
            index++;
        }

        public void FinalizePages()
        {
            page.SetData(buffer, index);
        }

        /// <summary>
        /// Moves the iterator back over the same range, but the values it reads are not stored and
        /// the page is left as it was.
        /// </summary>
        public void ReadFromIterator(TimeSeriesIterator iter, DateTime iterateUntil, int maxPageSize)
        {
            while (iter.Time >= iterateUntil)
            {
                iter.ReadIntField(field);
                if (!iter.Decrement())
                    break;
            }
        }
    }

    internal class LongFieldReader : FieldReader
    {
        private readonly Page<long> page;
        private readonly TimeSeriesField field;
        private readonly long[] buffer;
        private int index;

        public LongFieldReader(Page<long> page, TimeSeriesField field, int maxPageSize)
        {
            this.page = page;
            this.field = field;
            buffer = new long[maxPageSize];
            index = 0;
        }

        public void ReadFromIterator(TimeSeriesIterator iter, DateTime iterateUntil, int maxPageSize)
        {
            while (iter.Time >= iterateUntil)
            {
                iter.ReadLongField(field);
                if (!iter.Decrement())
                    break;
            }
        }

        public void ReadOne(TimeSeriesIterator iter)
        {
            buffer[index] = iter.ReadLongField(field);
            index++;
        }

        public void FinalizePages()
        {
            page.SetData(buffer, index);
        }
    }

    internal static class FieldReaderFactory
    {
        /// <summary>
        /// The page's generic argument must equal the field type, so a Page&lt;int&gt; pairs only
        /// with an int field. Only double, int and long fields are supported; any other type
        /// throws.
        /// </summary>
        public static FieldReader CreateFieldReader(IPage page, TimeSeriesField fieldDesc, int maxPageSize)
        {
            var type = page.GetType().GetGenericArguments()[0];
            Param.Check(type.Equals(fieldDesc.FieldType));

            if (fieldDesc.FieldType == typeof(double))
            {
                return new DoubleFieldReader(page as Page<double>, fieldDesc, maxPageSize);
            }
            else if (fieldDesc.FieldType == typeof(int))
            {
                return new IntFieldReader(page as Page<int>, fieldDesc, maxPageSize);
            }
            else if (fieldDesc.FieldType == typeof(long))
            {
                return new LongFieldReader(page as Page<long>, fieldDesc, maxPageSize);
            }
            else
                throw new ArgumentException("Type " + fieldDesc.FieldType.Name + " not implemented as FieldReader", "page");
        }
    }

    /// <summary>
    /// The lowest building block in the object model.
    /// </summary>
    public class PeriodBuffer
    {
        private TimeSeriesField[] fields;
        private int pageSize;

        /// <summary>
        /// For subclasses that set their own state. Pages and readers stay unset.
        /// </summary>
        protected PeriodBuffer() { }

        private Dictionary<TimeSeriesField, IPage> fieldPages;
        private Dictionary<TimeSeriesField, FieldReader> fieldReaders;
        private Page<DateTime> indexPage;

        protected AggregationTraits aggregationTraits;

        /// <summary>
        /// The period bounds come from the iterator's current time. Loading then moves the iterator
        /// backwards, so on return it sits before the period's start, or at the earliest item if it
        /// could not move further.
        /// </summary>
        public PeriodBuffer(int pageSize, AggregationTraits traits, TimeSeriesField[] fields, TimeSeriesIterator iter, bool isComplete)
        {
            this.fields = fields;
            this.pageSize = pageSize;

            aggregationTraits = traits;

            StartTime = aggregationTraits.LowerBound(iter.Time);
            EndTime = aggregationTraits.UpperBound(iter.Time);
            Valid = true;

            fieldPages = fields.ToDictionary((field) => field, (field) => createPage(field.FieldType));
            // Buffers take the traits' default page size, so one period holds at most 366 daily or
            // 1440 intraday steps.
            fieldReaders = fields.ToDictionary((field) => field, (field) => FieldReaderFactory.CreateFieldReader(fieldPages[field], field, aggregationTraits.GetDefaultPageSize()));
            indexPage = new Page<DateTime>();

            loadPages(iter);
        }

        public DateTime StartTime { get; protected set; }
        public DateTime EndTime { get; protected set; }
        public int BarCount { get; protected set; }
        public bool Valid { get; protected set; }

        public virtual void Invalidate()
        {
            Valid = false;
        }

        /// <summary>
        /// Builds a Page&lt;T&gt; for a runtime type, because field types are only known as Type
        /// values.
        /// </summary>
        private IPage createPage(Type type)
        {
            var genType = typeof(Page<>);
            var typeArgs = new Type[] { type };
            var itemType = genType.MakeGenericType(typeArgs);
            return (IPage)Activator.CreateInstance(itemType);
        }

        private void loadPages(TimeSeriesIterator iter)
        {
            // Example: for intraday traits with the iterator at 2024-03-05 15:30, reading
            // continues back to 00:00 that day.
            var iterateUntil = aggregationTraits.LowerBound(iter.Time);
            var fieldReaders = this.fieldReaders.Values.ToList();
            // The index reader is added only to this local list, so it never appears in
            // fieldReaders.
            fieldReaders.Add(new IndexFieldReader(indexPage, aggregationTraits.GetDefaultPageSize()));

            int index = 0;
            while (iter.Time >= iterateUntil)
            {
                foreach (var fieldReader in fieldReaders)
                {
                    fieldReader.ReadOne(iter);
                }

                index++;
                // When Decrement fails, the current item has already been read, so the loop stops
                // without losing it.
                if (!iter.Decrement())
                    break;
            }

            foreach (var fieldReader in fieldReaders)
            {
                fieldReader.FinalizePages();
            }

            // Every reader reads once per step, so the pages have equal length. Max needs at least
            // one field, or it throws.
            BarCount = this.fieldPages.Values.Max(page => page.BufferSize);
        }
    }

    /// <summary>
    /// A buffer covering the period around a time with no data. It has zero bars and no pages.
    /// </summary>
    public class EmptyPeriodBuffer : PeriodBuffer
    {
        public EmptyPeriodBuffer(DateTime time, AggregationTraits traits)
        {
            aggregationTraits = traits;

            StartTime = aggregationTraits.LowerBound(time);
            EndTime = aggregationTraits.UpperBound(time);

            BarCount = 0;
            Valid = true;
        }

        /// <summary>
        /// Empty buffers stay valid, because this override ignores invalidation.
        /// </summary>
        public override void Invalidate()
        {
        }
    }
}
