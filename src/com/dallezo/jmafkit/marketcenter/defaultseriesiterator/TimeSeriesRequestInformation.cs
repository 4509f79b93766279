/*
 * Keeps per-field bookkeeping for loading a time series: which fields are supported, which are
 * requested, each field's earliest end and latest start time, backward and forward completion, and
 * the requests in flight keyed by an int client id. The supported fields are the keys of
 * myFieldsToComplete, set up from tickFields in the constructor; the Field setter adds dates and
 * requested entries but no completion entry. A request is registered with ApplyClientData, marked
 * done with ApplyComplete, which routes forward requests to the future-finished flag, and dropped
 * with RemoveClientData. UseDefaultOrSearchAnotherAppropriateField picks the next field to work on
 * by setting Field.
 */
using com.dallezo.jmaf.charts;
using System;
using System.Collections.Generic;

namespace com.dallezo.jmafkit.marketcenter.defaultseriesiterator
{
    public class TimeSeriesRequestInformation
    {

        /// <summary>
        /// Consulted only by UseDefaultOrSearchAnotherAppropriateField, for the preferred field and
        /// for whether the full list of supported fields may be searched.
        /// </summary>
        public interface RequestInformationSupplier
        {
            TimeSeriesField SpecialDefaultField { get; }

            bool Empty { get; }
        }

        private TimeSeriesField myField;

        /// <summary>
        /// DateTime.MinValue marks an unset end time; UpdateEndDateTime only ever moves a set value
        /// earlier.
        /// </summary>
        private readonly Dictionary<TimeSeriesField, DateTime> myFieldsToEndDateTime = new Dictionary<TimeSeriesField, DateTime>();
        /// <summary>
        /// Its keys decide HasSupportForField and which fields can count as complete or be picked
        /// by UseDefaultOrSearchAnotherAppropriateField.
        /// </summary>
        private readonly Dictionary<TimeSeriesField, bool> myFieldsToComplete = new Dictionary<TimeSeriesField, bool>();
        /// <summary>
        /// May hold fields with no completion entry, for example those added through the Field
        /// setter or AddRequestedTickFields.
        /// </summary>
        protected internal HashSet<TimeSeriesField> myRequestedFields = new HashSet<TimeSeriesField>();

        /// <summary>
        /// Starts as all tick fields; HasSnapShootField returns true while a field is still in this
        /// set.
        /// </summary>
        private readonly HashSet<TimeSeriesField> myNonSnapShootedFields = new HashSet<TimeSeriesField>();
        private readonly RequestInformationSupplier mySupplier;

        private readonly Dictionary<TimeSeriesField, DateTime> myFieldsToStartDateTime = new Dictionary<TimeSeriesField, DateTime>();
        private readonly Dictionary<TimeSeriesField, bool> myFieldsToFutureFinished = new Dictionary<TimeSeriesField, bool>();
        private readonly Dictionary<int, TimeSeriesField> myCurrentRequests = new Dictionary<int, TimeSeriesField>();
        /// <summary>
        /// Maps a field to the client id of its latest request; RemoveClientData removes every
        /// field mapped to a given id.
        /// </summary>
        private readonly Dictionary<TimeSeriesField, int> myCurrentRequestsInverse = new Dictionary<TimeSeriesField, int>();
        /// <summary>
        /// Only ApplyClientData fills this, so requests taken over by
        /// ApplyCurrentlyRequestedFieldsFrom count as backward.
        /// </summary>
        private readonly Dictionary<int, bool> myCurrentRequestIsForward = new Dictionary<int, bool>();
        /// <summary>
        /// Filled only for tick fields, so reading it for any other field throws
        /// KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<TimeSeriesField, int> myLastBackAdjustment = new Dictionary<TimeSeriesField, int>();

        public TimeSeriesRequestInformation(TimeSeriesField[] tickFields, RequestInformationSupplier supplier)
            : this(tickFields, supplier, new HashSet<TimeSeriesField>())
        {
        }

        /// <summary>
        /// Every tick field starts with unset dates, not complete, not future-finished and an
        /// adjustment of 0; requestedFields is copied into the set, not kept.
        /// </summary>
        public TimeSeriesRequestInformation(TimeSeriesField[] tickFields, RequestInformationSupplier supplier, HashSet<TimeSeriesField> requestedFields)
        {
            myRequestedFields.UnionWith(requestedFields);
            foreach (TimeSeriesField field in tickFields)
            {
                myFieldsToEndDateTime[field] = DateTime.MinValue;
                myFieldsToStartDateTime[field] = DateTime.MinValue;
                myFieldsToComplete[field] = false;
                myFieldsToFutureFinished[field] = false;
                myLastBackAdjustment[field] = 0;
            }
            myNonSnapShootedFields.UnionWith(myFieldsToEndDateTime.Keys);
            mySupplier = supplier;
        }

        public virtual bool HasSupportForField(TimeSeriesField tickField)
        {
            return myFieldsToComplete.ContainsKey(tickField);
        }

        public virtual TimeSeriesField Field
        {
            get => myField;
            // Adds the field to the requested set and seeds unset dates if missing, but gives it
            // no completion entry, so a field set here is not supported unless it was a tick
            // field.
            set
            {
                myField = value;
                if (!myRequestedFields.Contains(value))
                {
                    myRequestedFields.Add(value);
                }
                if (!myFieldsToEndDateTime.ContainsKey(value))
                {
                    myFieldsToEndDateTime[value] = DateTime.MinValue;
                }
                if (!myFieldsToStartDateTime.ContainsKey(value))
                {
                    myFieldsToStartDateTime[value] = DateTime.MinValue;
                }
            }
        }

        public virtual DateTime GetEndDateTime(TimeSeriesField tickField)
        {
            // Throws for a field that has no end time entry.
            return myFieldsToEndDateTime[tickField];
        }

        public virtual bool Complete
        {
            get
            {
                // With no supported fields this returns false, unlike the composite Complete of
                // the iterator.
                if (myFieldsToComplete.Count == 0)
                {
                    return false;
                }
                foreach (bool complete in myFieldsToComplete.Values)
                {
                    if (!complete)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public virtual bool IsComplete(TimeSeriesField tickField)
        {
            return myFieldsToComplete.ContainsKey(tickField) && myFieldsToComplete[tickField];
        }

        public virtual HashSet<TimeSeriesField> AllRequestedTickFields => new HashSet<TimeSeriesField>(myRequestedFields);

        public virtual HashSet<TimeSeriesField> AllRequestedTickChildrenFields
        {
            get
            {
                // Each special field adds its children and also itself.
                HashSet<TimeSeriesField> set = new HashSet<TimeSeriesField>();
                foreach (TimeSeriesField field in myRequestedFields)
                {
                    if (field is SpecialTimeSeriesField)
                    {
                        set.UnionWith(((SpecialTimeSeriesField)field).Children);
                    }
                    set.Add(field);
                }
                return set;
            }
        }

        public virtual void AddRequestedTickFields(HashSet<TimeSeriesField> tickFields)
        {
            myRequestedFields.UnionWith(tickFields);
        }

        public virtual void RemoveFromRequested(TimeSeriesField tickField)
        {
            myRequestedFields.Remove(tickField);
        }

        public virtual void UpdateEndDateTime(DateTime endDateTime, TimeSeriesField field)
        {
            // Keeps the earliest end: with 10:00 stored, an update to 09:00 replaces it and one to
            // 11:00 is ignored; the first update after MinValue always sets it.
            if (myFieldsToEndDateTime[field] == DateTime.MinValue || endDateTime < myFieldsToEndDateTime[field])
            {
                myFieldsToEndDateTime[field] = endDateTime;
            }
        }

        public virtual void ApplyComplete(TimeSeriesField tickField)
        {
            // -1 stands for no pending request, which IsFutureRequest reports as backward unless
            // -1 was itself registered.
            int clientId = myCurrentRequestsInverse.ContainsKey(tickField) ? myCurrentRequestsInverse[tickField] : -1;
            if (IsFutureRequest(clientId))
            {
                ApplyFutureComplete(tickField);
                return;
            }
            myFieldsToComplete[tickField] = true;
        }

        public virtual void Clear()
        {
            myFieldsToEndDateTime.Clear();
            myFieldsToComplete.Clear();
            myRequestedFields.Clear();
            myFieldsToStartDateTime.Clear();
            // Reassigning myField after the clear puts the current field back into the requested
            // set with unset dates, while snapshot state and back adjustments stay as they were.
            Field = myField;
            myFieldsToFutureFinished.Clear();
            myCurrentRequests.Clear();
            myCurrentRequestsInverse.Clear();
            myCurrentRequestIsForward.Clear();
        }

        /// <summary>
        /// Tries, in order: the supplier's default field if supported and incomplete; a requested,
        /// supported, incomplete field with no pending request; then, if the supplier is empty or
        /// the counts of requested and supported fields match, any incomplete supported field, even
        /// one with a pending request.
        /// </summary>
        public virtual bool UseDefaultOrSearchAnotherAppropriateField()
        {
            if (myFieldsToComplete.ContainsKey(mySupplier.SpecialDefaultField) && !myFieldsToComplete[mySupplier.SpecialDefaultField])
            {
                Field = mySupplier.SpecialDefaultField;
                return true;
            }

            foreach (TimeSeriesField field in myRequestedFields)
            {
                if (myFieldsToComplete.ContainsKey(field) && !myFieldsToComplete[field] && !myCurrentRequestsInverse.ContainsKey(field))
                {
                    Field = field;
                    return true;
                }
            }

            // A non-empty supplier with only part of the supported fields requested stops the
            // search here.
            if (!mySupplier.Empty && myRequestedFields.Count != myFieldsToComplete.Count)
            {
                return false;
            }

            foreach (TimeSeriesField field in myFieldsToComplete.Keys)
            {
                if (!myFieldsToComplete[field])
                {
                    Field = field;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Throws for fields that were not tick fields.
        /// </summary>
        public virtual int GetLastBackAdjustmentFor(TimeSeriesField tickField)
        {
            return myLastBackAdjustment[tickField];
        }

        public virtual void SetLastBackAdjustmentFor(TimeSeriesField tickField, int backAdjustment)
        {
            myLastBackAdjustment[tickField] = backAdjustment;
        }

        public virtual DateTime GetStartDateTime(TimeSeriesField field)
        {
            return myFieldsToStartDateTime[field];
        }

        public virtual bool IsFutureComplete(TimeSeriesField field)
        {
            return myFieldsToFutureFinished.ContainsKey(field) && myFieldsToFutureFinished[field];
        }

        public virtual void ApplyFutureComplete(TimeSeriesField field)
        {
            myFieldsToFutureFinished[field] = true;
        }

        public virtual void UpdateStartDateTime(DateTime startDateTime, TimeSeriesField field)
        {
            // Keeps the latest start, the mirror of UpdateEndDateTime: with 10:00 stored, 11:00
            // replaces it and 09:00 is ignored.
            if (myFieldsToStartDateTime[field] == DateTime.MinValue || startDateTime > myFieldsToStartDateTime[field])
            {
                myFieldsToStartDateTime[field] = startDateTime;
            }
        }

        /// <summary>
        /// A snapshot of the field of each pending request; a field appears once per client id that
        /// maps to it.
        /// </summary>
        public virtual TimeSeriesField[] CurrentlyRequestedFields => new List<TimeSeriesField>(myCurrentRequests.Values).ToArray();

        /// <summary>
        /// Takes over only the requests whose field this instance supports, also marking those
        /// fields requested.
        /// </summary>
        public virtual void ApplyCurrentlyRequestedFieldsFrom(TimeSeriesRequestInformation other)
        {
            foreach (int clientId in other.myCurrentRequests.Keys)
            {
                TimeSeriesField field = other.myCurrentRequests[clientId];
                if (myFieldsToComplete.ContainsKey(field))
                {
                    myCurrentRequests[clientId] = field;
                    myCurrentRequestsInverse[field] = clientId;
                    myRequestedFields.Add(field);
                }
            }
        }

        public virtual TimeSeriesField ApplyClientData(int clientData, TimeSeriesField tickField)
        {
            return ApplyClientData(clientData, tickField, false);
        }

        /// <summary>
        /// Overwrites any earlier field stored for the same client id, records the direction, and
        /// through the Field setter makes the field current and requested.
        /// </summary>
        public virtual TimeSeriesField ApplyClientData(int clientData, TimeSeriesField tickField, bool isForward)
        {
            myCurrentRequests[clientData] = tickField;
            myCurrentRequestsInverse[tickField] = clientData;
            myCurrentRequestIsForward[clientData] = isForward;
            Field = tickField;
            return tickField;
        }

        public virtual bool HasClientData(int clientData)
        {
            return myCurrentRequests.ContainsKey(clientData);
        }

        public virtual void RemoveClientData(int clientData)
        {
            // An unknown id skips the field cleanup, but its direction flag is still removed
            // below.
            TimeSeriesField field = myCurrentRequests.ContainsKey(clientData) ? myCurrentRequests[clientData] : null;
            if (field != null)
            {
                myCurrentRequests.Remove(clientData);
                // Removes every field whose inverse entry holds this id, not only the field stored
                // for the id in myCurrentRequests.
                HashSet<TimeSeriesField> remove = new HashSet<TimeSeriesField>();
                foreach (KeyValuePair<TimeSeriesField, int> keyValue in myCurrentRequestsInverse)
                {
                    if (keyValue.Value == clientData)
                    {
                        remove.Add(keyValue.Key);
                    }
                }

                // ReSharper disable once LoopCanBeConvertedToQuery
                foreach (TimeSeriesField childAsked in remove)
                {
                    myCurrentRequestsInverse.Remove(childAsked);
                }
            }
            myCurrentRequestIsForward.Remove(clientData);
        }

        public virtual void RemoveClientDataFor(TimeSeriesField tickField)
        {
            if (myCurrentRequestsInverse.ContainsKey(tickField))
            {
                int clientId = myCurrentRequestsInverse[tickField];
                RemoveClientData(clientId);
            }
        }

        public virtual bool HasPendingRequests()
        {
            return myCurrentRequests.Count > 0;
        }

        public virtual bool HasPendingRequestFor(TimeSeriesField tickField)
        {
            return myCurrentRequestsInverse.ContainsKey(tickField);
        }

        public virtual bool IsFutureRequest(int clientData)
        {
            if (!myCurrentRequestIsForward.ContainsKey(clientData))
            {
                return false;
            }
            return myCurrentRequestIsForward[clientData];
        }

        public virtual TimeSeriesField GetUpdateField(int clientData)
        {
            // Throws for an id with no pending request.
            return myCurrentRequests[clientData];
        }

        public virtual HashSet<TimeSeriesField> GetUpdateFields(int clientData)
        {
            // Collects all fields whose latest request carries this client id.
            HashSet<TimeSeriesField> set = new HashSet<TimeSeriesField>();
            foreach (KeyValuePair<TimeSeriesField, int> keyValue in myCurrentRequestsInverse)
            {
                if (keyValue.Value == clientData)
                {
                    set.Add(keyValue.Key);
                }
            }
            return set;
        }

        public virtual bool HasSnapShootField(TimeSeriesField field)
        {
            return myNonSnapShootedFields.Contains(field);
        }

        public virtual void RemoveSnapShootField(TimeSeriesField field)
        {
            myNonSnapShootedFields.Remove(field);
        }

        public virtual bool HasMoreSnapShootFields()
        {
            return myNonSnapShootedFields.Count > 0;
        }

        public virtual void ClearNonSnapShootedFieldsForTick()
        {
            myNonSnapShootedFields.Clear();
        }

        public virtual void RequestingForAllFields()
        {
            // Marks every supported field as requested.
            myRequestedFields.UnionWith(myFieldsToComplete.Keys);
        }

        public virtual TimeSeriesRequestInformation Initialize(TimeSeriesField[] tickFields)
        {
            return this;
        }
    }
}
