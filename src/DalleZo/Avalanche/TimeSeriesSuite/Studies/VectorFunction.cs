using System;
using System.Collections;

namespace DalleZo.Avalanche.TimeSeriesSuite.Studies
{
    /// <summary>
    /// A function of the study language that yields one double per bar. StudyIterator drives it
    /// bar by bar (InitData, ScrollData, SetInitial, EnsureCalculated); ComputeNext gives the
    /// value of the current bar, and this[n] reads the value n bars back. The values are kept for
    /// as many bars back as the function itself needs (History attribute) or its callers asked
    /// for (RequireHistory, ExternalHistory); Settle more bars run before the first needed one so
    /// the values can settle. Compiled study functions derive from it (see the study language
    /// compiler), ScalarToVectorFunction adapts plain values.
    /// </summary>
    public abstract class VectorFunction : MarshalByRefObject
    {
        /// <summary>
        /// The functions this one reads; set by the derived constructor once its fields are.
        /// </summary>
        public VectorFunction[] InputFunctions = new VectorFunction[0];

        /// <summary>
        /// Traversal mark used by the study iterator and data source while walking the inputs.
        /// </summary>
        public bool Marked;

        private readonly int myHistory;
        private readonly int mySettle;
        private int myExternalHistory;

        private double[] myValues = new double[] { double.NaN };
        private int myCurrent;
        private bool myCalculated;
        private bool myInitial = true;

        public VectorFunction(int history, int settle)
        {
            myHistory = history;
            mySettle = settle;
        }

        /// <summary>
        /// The constructor compiled study functions call; the list is the creation context that
        /// the compiled code hands on to the functions it creates. The new function joins it, so
        /// a later call with the same parameters (see the compiled static factory) shares it.
        /// </summary>
        public VectorFunction(ArrayList context, int history, int settle)
            : this(history, settle)
        {
            if (context != null)
                context.Add(this);
        }

        public override object InitializeLifetimeService()
        {
            // Functions may live in the study code's AppDomain; the lease lasts as long as the study.
            return null;
        }

        public abstract double ComputeNext(bool initial);

        /// <summary>
        /// Passes on to the inputs how many bars back they must keep (RequireHistory).
        /// </summary>
        public abstract void SetInputRequirements();

        public virtual bool StructuralEquals(object o)
        {
            return ReferenceEquals(this, o);
        }

        /// <summary>
        /// Bars back that the callers read of this function's values.
        /// </summary>
        public int ExternalHistory
        {
            get { return myExternalHistory; }
        }

        public int Settle
        {
            get { return mySettle; }
        }

        public void RequireHistory(int bars)
        {
            if (bars > myExternalHistory)
                myExternalHistory = bars;
        }

        /// <summary>
        /// Called by compiled code for a vector parameter read up to bound bars back: the input
        /// must keep that many bars beyond what the caller's own callers need.
        /// </summary>
        public static void RequreHistoryByCaller(VectorFunction input, int bound, VectorFunction caller)
        {
            input.RequireHistory(caller.ExternalHistory + bound);
        }

        public void InitData()
        {
            myValues = new double[Math.Max(myHistory, myExternalHistory) + 1];
            for (int i = 0; i < myValues.Length; i++)
                myValues[i] = double.NaN;
            myCurrent = 0;
            myCalculated = false;
        }

        /// <summary>
        /// Moves to the next bar; its value is computed on first demand.
        /// </summary>
        public void ScrollData()
        {
            myCurrent = (myCurrent + 1) % myValues.Length;
            myValues[myCurrent] = double.NaN;
            myCalculated = false;
        }

        public void SetInitial(bool initial)
        {
            myInitial = initial;
        }

        public void EnsureCalculated()
        {
            if (myCalculated)
                return;
            // Marked first, so a function reading its own current value does not recurse.
            myCalculated = true;
            myValues[myCurrent] = ComputeNext(myInitial);
        }

        /// <summary>
        /// The value barsAgo bars back (0: the current bar); NaN beyond what is kept.
        /// </summary>
        public double this[int barsAgo]
        {
            get
            {
                if (barsAgo == 0)
                    EnsureCalculated();
                if (barsAgo < 0 || barsAgo >= myValues.Length)
                    return double.NaN;
                return myValues[(myCurrent - barsAgo + myValues.Length) % myValues.Length];
            }
        }
    }
}
