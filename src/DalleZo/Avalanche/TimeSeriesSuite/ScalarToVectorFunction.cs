using System;
using System.Collections;
using System.Reflection;

using CU;
using DalleZo.Avalanche.TimeSeriesSuite.Studies;

namespace DalleZo.Avalanche.TimeSeriesSuite
{
    /// <summary>
    /// 
    /// NOTE: If you are implementing the computeNext function from within 
    /// an overriden class whose constructor is a preferred (not empty)
    /// one. You may encounter the CLR datatype mismatch when using 
    /// casting notation. The compilation works ok, but the
    /// runtime fails to call the function argument directly.
    /// In order to avoid this casting is implemented using the
    /// 'as' operator.
    /// 
    /// similar problems exists in using boxing.	
    /// CLR unboxing throws an InvalidCastException even when unboxed value is "as a matter of fact" of type DateTime.
    /// </summary>
    public abstract class ScalarToVectorFunction : VectorFunction
    {
        #region c_tor
        
        /// <summary>
        /// ConstructInputFunctions runs inside this base constructor, before any derived
        /// constructor body. Derived field initializers have already run, so fields set that way
        /// are collected. A field assigned in a derived constructor body is still null here and
        /// enters InputFunctions as null.
        /// </summary>
        public ScalarToVectorFunction()
            : base(0, 0)
        {
            InputFunctions = ConstructInputFunctions(); 
        }

        #endregion // c_tor

        public override void SetInputRequirements()
        {
            // Every collected input is asked for the same ExternalHistory that this function was
            // given.
            foreach (VectorFunction vf in InputFunctions)
                vf.RequireHistory(ExternalHistory);
        }

        private VectorFunction[] ConstructInputFunctions()
        {
            ArrayList list = new ArrayList();

            // GetFields on the runtime type returns its own public and non-public instance fields
            // and the inherited public and protected ones. Private fields of base classes are not
            // returned, and reflection does not guarantee any order.
            FieldInfo[] fields = this.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);

            foreach (FieldInfo field in fields)
            {
                // Only VectorFunction fields count. A FieldBoundTimeSeriesIterator field is not a
                // VectorFunction and is ignored.
                if (typeof(VectorFunction).IsAssignableFrom(field.FieldType))
                {
                    VectorFunction function = (VectorFunction)field.GetValue(this);
                    list.Add(function);
                }
            }
            return (VectorFunction[])list.ToArray(typeof(VectorFunction));
        }
    }

    #region regression/test functions

    /// <summary>
    /// Returns the same value on every step, whether or not initial is set.
    /// </summary>
    public abstract class ConstFunction : ScalarToVectorFunction
    {
      private double myVal;

        public ConstFunction(double val)
        {
          myVal = val;
        }

        public override double ComputeNext(bool initial)
        {
          return myVal;
        }
    } // ConstFunction
    #endregion // regression/test functions

    public class FieldBoundTimeSeriesIterator : MarshalByRefObject
    {
      #region SnD

      private TimeSeriesIterator myIterator;

      private TimeSeriesField myField;

      #endregion

      #region c_tor

      public FieldBoundTimeSeriesIterator(
        TimeSeriesIterator it,
        TimeSeriesField fld)
      {
        myIterator = it;
        myField = fld;

      }

      #endregion

      #region Object lifetime management

      /// <summary>
      /// Prevents perpetual lifetime.
      /// </summary>
      public override object InitializeLifetimeService()
      {
        // According to: http://msdn.microsoft.com/library/en-us/cpguide/html/cpconremotingremoteobjectlifetime.asp
        // This method should be overridden to return null in order to get an infinite lease.

        return null;
      }

      #endregion // object lifetime management

      #region instance scope

      public bool IsAtHead()
      {
        return myIterator.IsAtHead();
      }

      /// <summary>
      /// 
      /// </summary>
      /// <returns>System.Double.NaN if iterator is at head.</returns>
      public double ReadDoubleField()
      {
        // At head the field is never read, and NaN is returned instead.
        if (!myIterator.IsAtHead())
        {
          return myIterator.ReadDoubleField(myField);
        }
        else
        {
          return System.Double.NaN;
        }
      }

      #endregion // instance scope

      #region Properties

      public TimeSeriesField Field
      {
        get{ return myField; }
      }

      #endregion // Properties

      #region Request class compliance

      public static bool operator == (FieldBoundTimeSeriesIterator i1, FieldBoundTimeSeriesIterator i2)
      {
        // Equal only when both wrap the very same iterator object and equal fields.
        // StructuralEquals relies on this.
        if ((object)i1 == null || (object)i2 == null)
          return (object)i1 == (object)i2;
        return ((object)i1.myIterator == (object)i2.myIterator && i1.myField == i2.myField);
      }

      public static bool operator != (FieldBoundTimeSeriesIterator i1, FieldBoundTimeSeriesIterator i2)
      {
        return !(i1 == i2);
      }

      #endregion // Request class compliance

      public void ReplaceInputIterator (TimeSeriesIterator newIterator)
      {
        this.myIterator = newIterator;
      }
    }

    #region FieldBoundIteratorValueFunction

    public class FieldBoundIteratorValueFunction : ScalarToVectorFunction
    {
      #region SnD
      #region private

      private FieldBoundTimeSeriesIterator myIterator;

      #endregion // private

      #endregion // SnD

      #region c_tor

      public FieldBoundIteratorValueFunction (FieldBoundTimeSeriesIterator it)
      {
        myIterator = it;
      }

      #endregion // c_tor

      #region ScalarToVectorFunction Members

      public override double ComputeNext (bool initial)
      {
        return myIterator.ReadDoubleField();
      }

      #endregion // ScalarToVectorFunction Members

      #region ICloneable Members

      public override bool StructuralEquals (object o)
      {
        FieldBoundIteratorValueFunction rhs = o as FieldBoundIteratorValueFunction;
        // Equal when o is the same type and the wrapped iterators are equal under the operator
        // above.
        return (object)rhs != null && (this.myIterator == rhs.myIterator);
      }

      #endregion // ICloneable Members

      #region Properties

      public FieldBoundTimeSeriesIterator Iterator
      {
        get{ return myIterator; }
        set{ myIterator = value; }
      }

      #endregion // Properties

      public void ReplaceInputIterator (TimeSeriesIterator newIterator)
      {
        // Swaps the source inside the shared wrapper, so every function holding this
        // FieldBoundTimeSeriesIterator sees the new iterator.
        myIterator.ReplaceInputIterator (newIterator);
      }
    } // FieldBoundIteratorValueFunction

    #endregion // FieldBoundIteratorValueFunction
}
