/*
 * Records formatting settings as delayed setters, keyed by property name, and replays them onto an
 * Excel range later. Each setter stores a lambda: given a range, it writes the value to that
 * range; given null, it just returns the value. Getters call the lambda with null, so reading a
 * value never touches Excel. Assigning null removes the entry, so an unset property is neither
 * reported nor applied. Apply runs every stored lambda against one range, and Equals compares the
 * values the lambdas return when called with null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using XL.Core.Block.Interfaces;

namespace XL.Core.Block.Components
{
    public class XLProperties : IXLProperties
    {
        /// <summary>
        /// The keys come from CallerMemberName, so each property has one entry under its own name,
        /// and a later set replaces the earlier one.
        /// </summary>
        private readonly IDictionary<string, Func<Range, object>> _propertyValues
            = new Dictionary<string, Func<Range, object>>();

        public virtual bool? IsItalic
        {
            get => GetValue<bool?>();

            set
            {
                if (value.HasValue)
                {
                    // The null-range branch returns the captured value, which is what GetValue
                    // reads back.
                    SetValue(range => range != null ? range.Font.IsItalic = value.Value : value);
                }
                else
                {
                    ResetValue();
                }
            }
        }

        public virtual bool? IsBold
        {
            get => GetValue<bool?>();

            set
            {
                if (value.HasValue)
                {
                    SetValue(range => range != null ? range.Font.IsBold = value.Value : value);
                }
                else
                {
                    ResetValue();
                }
            }
        }

        public virtual Microsoft.Office.Interop.Excel.XlUnderlineStyle? UnderlineStyle
        {
            get => GetValue<Microsoft.Office.Interop.Excel.XlUnderlineStyle?>();

            set
            {
                if (value.HasValue)
                {
                    SetValue(range => range != null ? range.Font.UnderlineStyle = value.Value : value);
                }
                else
                {
                    ResetValue();
                }
            }
        }

        public virtual object NumberFormat
        {
            get => GetValue<object>();

            set
            {
                if (value != null)
                {
                    // Any non-null format object is stored as it is, without checking it.
                    SetValue(range => range != null ? range.NumberFormat = value : value);
                }
                else
                {
                    ResetValue();
                }
            }
        }

        public virtual object NumberFormatLocal
        {
            get => GetValue<object>();

            set
            {
                if (value != null)
                {
                    SetValue(range => range != null ? range.NumberFormatLocal = value : value);
                }
                else
                {
                    ResetValue();
                }
            }
        }

        public virtual Microsoft.Office.Interop.Excel.XlHAlign? HorizontalAlignment
        {
            get => GetValue<Microsoft.Office.Interop.Excel.XlHAlign?>();

            set
            {
                if (value.HasValue)
                {
                    SetValue(range => range != null ? range.HorizontalAlignment = value.Value : value);
                }
                else
                {
                    ResetValue();
                }
            }
        }

        public virtual Microsoft.Office.Interop.Excel.XlVAlign? VerticalAlignment
        {
            get => GetValue<Microsoft.Office.Interop.Excel.XlVAlign?>();

            set
            {
                if (value.HasValue)
                {
                    SetValue(range => range != null ? range.VerticalAlignment = value.Value : value);
                }
                else
                {
                    ResetValue();
                }
            }
        }

        public virtual bool? IsMerged
        {
            get => GetValue<bool?>();

            set
            {
                if (value.HasValue)
                {
                    // With a range, true calls Merge and false calls UnMerge. With null, the
                    // stored bool is returned.
                    SetValue(range => range != null ? value.Value ? range.Merge() : !range.UnMerge() : value);
                }
                else
                {
                    ResetValue();
                }
            }
        }

        #region Public API

        /// <summary>
        /// A missing key gives default(T), which is null for every property type used here.
        /// </summary>
        private T GetValue<T>([CallerMemberName] string property = null)
        {
            return _propertyValues.TryGetValue(property, out var value) ? (T)value(null) : default;
        }

        private void SetValue(
            Func<Range, object> value,
            [CallerMemberName] string property = null)
        {
            _propertyValues[property] = value;
        }

        /// <summary>
        /// Returns whether an entry was removed; the property setters ignore this result.
        /// </summary>
        private bool ResetValue([CallerMemberName] string property = null)
        {
            return _propertyValues.Remove(property);
        }

        /// <summary>
        /// The lambdas run in the dictionary's enumeration order, not in the order the properties
        /// are declared.
        /// </summary>
        void IXLProperties.Apply(Range range)
        {
            foreach (var valueRange in _propertyValues.Values)
            {
                valueRange(range);
            }
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Both objects must hold the same number of entries, every key must be in both, and the
        /// values read back are compared with Equals.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is XLProperties properties) || properties._propertyValues.Count != _propertyValues.Count)
            {
                return false;
            }

            foreach (var pair in _propertyValues)
            {
                if (!properties._propertyValues.ContainsKey(pair.Key))
                {
                    return false;
                }

                // The stored lambdas are called with null, so comparing reads no range.
                var first = pair.Value?.Invoke(null);
                var second = properties._propertyValues[pair.Key]?.Invoke(null);

                if (first != null)
                {
                    if (second == null || !first.Equals(second))
                    {
                        return false;
                    }
                }
                else if (second == null)
                {
                    return false;
                }
            }

            return true;
        }

        #endregion
    }
}
