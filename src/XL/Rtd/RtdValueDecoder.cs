/*
 * Converts shared-memory values into objects a cell can display, with no state of its own. Both
 * GetObject overloads end in the same decodeValue switch on the storage id. A TVarView is first
 * copied by varValueViewFromView into a TVarValueView of the same type, so sentinel handling lives
 * in one place for both view kinds. EnsureLocalTimeIfDateTime is a separate entry point that
 * passes an already-built value object to CUDateTimeUtil.ToLocalTime.
 */
using CU;
using CU.ShMem;
using System;
using System.Text;

namespace XL.Rtd
{
    /// <summary>
    /// Turns stored values into cell values. Each type's sentinel becomes RtdSettings.MissingValue:
    /// int.MinValue, long.MinValue, DateTime.MinValue, an undefined date, or NaN.
    /// </summary>
    class RtdValueDecoder
    {
        #region Public Members

        /// <summary>
        /// QuoteCellS calls this with its service's result view. The view is decoded directly, with
        /// no copy.
        /// </summary>
        public static object GetObject(TVarValueView valueView)
        {
            return decodeValue(valueView);
        }
        /// <summary>
        /// Takes the longer path: the view is copied by storage type, and then the copy is decoded.
        /// </summary>
        public static object GetObject(TVarView valueView)
        {
            return decodeValue(valueView);
        }

        /// <summary>
        /// WaterfallCell calls this on its value object, after that object has passed its own
        /// undefined check.
        /// </summary>
        public static object EnsureLocalTimeIfDateTime(object objValue)
        {
            return CUDateTimeUtil.ToLocalTime(objValue);
        }
        #endregion

        #region Private Members
        static object decodeBool(TVarValueView valueView)
        {
            return valueView.GetBool();
        }

        static object decodeByte(TVarValueView valueView)
        {
            return valueView.GetByte();
        }

        static object decodeShort(TVarValueView valueView)
        {
            return valueView.GetShort();
        }

        /// <summary>
        /// A stored -2147483648 returns MissingValue. Any other value, such as 0 or -1, comes back
        /// boxed as an int.
        /// </summary>
        static object decodeInt(TVarValueView valueView)
        {
            var value = valueView.GetInt();
            if (value == int.MinValue)
                return RtdSettings.MissingValue;

            return value;
        }
        /// <summary>
        /// Same rule as decodeInt, with long.MinValue as the only sentinel.
        /// </summary>
        static object decodeLong(TVarValueView valueView)
        {
            var value = valueView.GetLong();
            if (value == long.MinValue)
                return RtdSettings.MissingValue;

            return value;
        }
        static object decodeDateTime(TVarValueView valueView)
        {
            // Date-times that are not missing are converted to local time, while plain dates are
            // not.
            var value = valueView.GetDateTime();
            if (value == DateTime.MinValue)
                return RtdSettings.MissingValue;

            return value.ToLocalTime();
        }

        static object decodeDate(TVarValueView valueView)
        {
            var value = valueView.GetDate();
            // The date's own IsUndefined flag decides here, rather than a comparison with a fixed
            // value.
            if (value.IsUndefined)
                return RtdSettings.MissingValue;

            return value.ToDateTime();
        }

        static object decodeDouble(TVarValueView valueView)
        {
            var value = valueView.GetDouble();
            // double.IsNaN is needed because NaN never compares equal to itself, so an == test
            // would never match.
            if (double.IsNaN(value))
                return RtdSettings.MissingValue;

            return value;
        }
        static object decodeString(TVarValueView valueView)
        {
            return valueView.GetString();
        }

        static object decodeError(TVarValueView valueView)
        {
            return valueView.GetErrorString();
        }

        /// <summary>
        /// Bool, byte, short, string and error values have no sentinel and pass through as they
        /// are. An unknown storage id is treated as missing.
        /// </summary>
        static object decodeValue(TVarValueView valueView)
        {
            var storageID = valueView.FlatType.StorageID;
            // Each storage id maps to exactly one decoder, so the order of the cases does not
            // change the result.
            switch (storageID)
            {
                case FlatStorageID.Bool:
                    return decodeBool(valueView);

                case FlatStorageID.Byte:
                    return decodeByte(valueView);

                case FlatStorageID.Short:
                    return decodeShort(valueView);

                case FlatStorageID.Int:
                    return decodeInt(valueView);

                case FlatStorageID.Long:
                    return decodeLong(valueView);

                case FlatStorageID.Date:
                    return decodeDate(valueView);

                case FlatStorageID.DateTime:
                    return decodeDateTime(valueView);

                case FlatStorageID.Double:
                    return decodeDouble(valueView);


                case FlatStorageID.String:
                    return decodeString(valueView);

                case FlatStorageID.Error:
                    return decodeError(valueView);

                // Any storage id with no case here, including one added to the enum later, shows
                // as the missing-value marker.
                default:
                    return RtdSettings.MissingValue;
            }
        }

        /// <summary>
        /// Copies a view into a value view of the same storage type, so both overloads share a
        /// single decoding path. Unknown types become TVarValueView.Null.
        /// </summary>
        static TVarValueView varValueViewFromView(TVarView varView)
        {
            var t = varView.FlatType.StorageID;

            // Each case reads with the getter that matches the storage id and wraps the result
            // with TVarValueView.FromValue. decodeValue then switches on the copy's storage id
            // again.
            switch (t)
            {
                case FlatStorageID.Bool:
                    return TVarValueView.FromValue(varView.GetBool());

                case FlatStorageID.Byte:
                    return TVarValueView.FromValue(varView.GetByte());

                case FlatStorageID.Short:
                    return TVarValueView.FromValue(varView.GetShort());

                case FlatStorageID.Int:
                    return TVarValueView.FromValue(varView.GetInt());

                case FlatStorageID.Long:
                    return TVarValueView.FromValue(varView.GetLong());

                case FlatStorageID.Date:
                    return TVarValueView.FromValue(varView.GetDate());

                case FlatStorageID.DateTime:
                    return TVarValueView.FromValue(varView.GetDateTime());


                case FlatStorageID.Double:
                    return TVarValueView.FromValue(varView.GetDouble());

                case FlatStorageID.String:
                    return TVarValueView.FromValue(varView.GetString());

                // The copy holds the raw value from GetError. decodeError later turns it into text
                // through GetErrorString.
                case FlatStorageID.Error:
                    return TVarValueView.FromValue(varView.GetError());

                default:
                    return TVarValueView.Null;
            }
        }
        /// <summary>
        /// Overload resolution picks this method for a TVarView and the other one for a
        /// TVarValueView, so the inner call goes to the value-view switch.
        /// </summary>
        static object decodeValue(TVarView varView)
        {
            return decodeValue(varValueViewFromView(varView));
        }
        #endregion
    }
}
