/*
 * Concrete series iterator whose values are read through a nested GenericBarFieldReader, and that
 * reader forwards every hook back to this iterator's own virtual methods. The reader reads the
 * iterator's current myPos and mySupplier on each call, so reads follow Increment and Decrement
 * without being re-created. Here field filtering and mapping return the field unchanged,
 * requesting more data does nothing, and the additional-read hooks return undefined sentinels, so
 * a subclass changes behaviour by overriding these virtuals.
 */
using com.dallezo.jmaf.charts;
using com.dallezo.jmaf.util;
using com.dallezo.jmafkit.marketcenter.defaultseriesiterator.reader;

namespace com.dallezo.jmafkit.marketcenter.defaultseriesiterator
{
    public class GenericPositionFieldBasedSeriesIterator : DefaultPositionFieldBasedTimeSeriesIterator
    {
        public GenericPositionFieldBasedSeriesIterator(int pos, SeriesIteratorSupplier supplier, TimeSeriesField field)
            : base(pos, supplier, field)
        {
            // Set after the base constructor has settled myPos; the reader keeps no position of
            // its own and reads myPos through the outer instance.
            BarFieldReader = new MyGenericBarFieldReader(this);
        }

        public override SimpleDateTimeIterator MakeCopy()
        {
            // The base constructor runs again on the copy, so if the current position no longer
            // holds a value for the field, the copy steps back to the nearest position that does.
            // The copy also gets its own reader.
            return new GenericPositionFieldBasedSeriesIterator(myPos, mySupplier, FieldOfIteration);
        }

        public override bool Complete
        {
            get
            {
                // Completeness is checked for the same filtered and mapped field that
                // RequestMoreData uses, so an override of either mapping affects both.
                return mySupplier.IsComplete(CheckAndReturnMappedField(FilterDefaultField(FieldOfIteration)));
            }
        }

        protected internal override TimeSeriesField FilterDefaultField(TimeSeriesField field)
        {
            return field;
        }

        protected internal override TimeSeriesField CheckAndReturnMappedField(TimeSeriesField field)
        {
            return field;
        }

        /// <summary>
        /// True when the bar lacks the value being read; under tick aggregation it is always false.
        /// A special field is judged only by its first child, the one GenericBarFieldReader reads
        /// as Open.
        /// </summary>
        protected internal override bool ShouldRequestFor(TimeSeriesField field, GenericBarData barData)
        {
            GenericBarData currentBarData = barData;
            // the check is skipped for tick charts
            if (!Equals(mySupplier.Aggregation, Aggregation.TICK))
            {
                if (!field.IsSpecialField)
                {
                    return !currentBarData.ContainsValueFor(field);
                }

                return !currentBarData.ContainsValueFor(((SpecialTimeSeriesField)field).Children[0]);
            }
            return false;
        }

        /// <summary>
        /// Left empty, so every request made by the base iterator and by the reader does nothing
        /// unless a subclass overrides this.
        /// </summary>
        protected internal override void RequestMoreDataFor(TimeSeriesField field, GenericBarData bar)
        {
            // do nothing
        }

        /// <summary>
        /// Fallbacks used when the bar's own value is missing or unusable; by default they give
        /// null, Price.undefinedInt and Price.undefined.
        /// </summary>
        protected internal virtual object OnReadAdditionalField(GenericBarData bar, int offsetPos, TimeSeriesField field)
        {
            return null;
        }

        protected internal virtual int OnReadAdditionalIntField(GenericBarData bar, int offsetPos, TimeSeriesField field)
        {
            return Price.undefinedInt;
        }

        protected internal virtual double OnReadAdditionalDoubleField(GenericBarData bar, int offsetPos, TimeSeriesField field)
        {
            return Price.undefined;
        }

        /// <summary>
        /// Returns the same raw bar value as the reader's default, so that a subclass can change
        /// double reads at a given position.
        /// </summary>
        protected internal virtual object OnFilterReadDoubleField(GenericBarData bar, int offsetPos, TimeSeriesField field)
        {
            return bar.GetValueFor(field);
        }

        /// <summary>
        /// Adapter that lets the enclosing iterator supply GenericBarFieldReader's abstract hooks;
        /// its only state is the back reference.
        /// </summary>
        private class MyGenericBarFieldReader : GenericBarFieldReader
        {
            private readonly GenericPositionFieldBasedSeriesIterator outerInstance;

            public MyGenericBarFieldReader(GenericPositionFieldBasedSeriesIterator outerInstance)
                : base()
            {
                this.outerInstance = outerInstance;
            }

            protected internal override int Pos
            {
                get
                {
                    return outerInstance.myPos;
                }
            }

            protected internal override SeriesIteratorSupplier Supplier
            {
                get
                {
                    return outerInstance.mySupplier;
                }
            }

            protected internal override TimeSeriesField FilterDefaultField(TimeSeriesField field)
            {
                return outerInstance.FilterDefaultField(field);
            }

            protected internal override TimeSeriesField CheckAndReturnMappedField(TimeSeriesField field)
            {
                return outerInstance.CheckAndReturnMappedField(field);
            }

            protected internal override bool ShouldRequestFor(TimeSeriesField field, GenericBarData bar)
            {
                return outerInstance.ShouldRequestFor(field, bar);
            }

            protected internal override void RequestMoreDataFor(TimeSeriesField field, GenericBarData bar)
            {
                outerInstance.RequestMoreDataFor(field, bar);
            }

            protected internal override object ReadAdditionalFieldFor(GenericBarData bar, int offsetPos, TimeSeriesField field)
            {
                return outerInstance.OnReadAdditionalField(bar, offsetPos, field);
            }

            protected internal override int ReadAdditionalIntFieldFor(GenericBarData bar, int offsetPos, TimeSeriesField field)
            {
                return outerInstance.OnReadAdditionalIntField(bar, offsetPos, field);
            }

            protected internal override double ReadAdditionalDoubleFieldFor(GenericBarData bar, int offsetPos, TimeSeriesField field)
            {
                return outerInstance.OnReadAdditionalDoubleField(bar, offsetPos, field);
            }

            protected internal override object FilterReadDoubleField(GenericBarData bar, int offsetPos, TimeSeriesField field)
            {
                return outerInstance.OnFilterReadDoubleField(bar, offsetPos, field);
            }
        }
    }
}
