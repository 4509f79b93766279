/*
 * Encodes a FlexRequestInputData into a binary request message. PrepareRequest builds the bar
 * variant and PrepareTickRequest builds the tick variant. Both write a request code byte, the
 * client data and the symbol, then start and end times, then a short count followed by key/value
 * option strings. ExtractStartTime and ExtractEndTime supply the time bounds; for a forward
 * request the end is derived as 15 years after the start. Option consumers registered in the base
 * class run after the built-in options and before the count is written. Subclasses can override
 * ConvertSymbolForMessage and FillUserDefinedSessionProperties.
 */
using System;
using LanriLia.IOHelpers;
using LanriLia.NetworkDataHandlers;
using com.dallezo.jmaf.charts;
using com.dallezo.jmafkit.marketcenter.flexdatadictionary;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace com.dallezo.jmafkit.marketcenter.seriesrequestor
{
    public class FlexRequestPreparator : DefaultRequestPreparator<IDictionary<string, string>>
    {
        /// <summary>
        /// The logger is obtained for the McFlexTimeSeries type, so these debug lines appear under
        /// that class.
        /// </summary>
        private static readonly RenviRio.Logger m_logger = RenviRio.LoggerFactory.GetLogger ( typeof ( McFlexTimeSeries ) );

        //-----------------------------------------------------------------
        protected internal override DateTime ExtractStartTime(IRequestInputData inputData)
        {
            // A forward request starts at the extractor-derived StartTime. A backward request
            // starts at the base input's range start instead.
            DateTime start = inputData.StartTime;
            return inputData.ForwardRequest ? start : inputData.RangeStartTime;
        }
        //-----------------------------------------------------------------
        private bool IsStartTimeInvalid(IRequestInputData inputData)
        {
            // MinValue is what FlexRequestInputData reports when no start extractor was set, so
            // this test detects a missing start.
            return inputData.StartTime == DateTime.MinValue;
        }
        //-----------------------------------------------------------------
        protected internal override DateTime ExtractEndTime(IRequestInputData inputData)
        {
            DateTime end = inputData.EndTime;
            if(!inputData.ForwardRequest)
            {
                return end;
            }
            else
            {
                DateTime start = ExtractStartTime(inputData);
                // A forward request has no real end bound, so the end is placed far ahead. A start
                // in year N gives an end in year N+15.
                return start.AddYears(15);
            }
        }
        //-----------------------------------------------------------------
        private bool IsEndTimeInvalid(IRequestInputData inputData)
        {
            DateTime end = inputData.EndTime;
            return false;
        }
        //-----------------------------------------------------------------
        public override IRequestOutputData PrepareRequest(IRequestInputData inputData)
        {
            // The cast throws InvalidCastException for any input that is not a
            // FlexRequestInputData.
            FlexRequestInputData data = (FlexRequestInputData) inputData;

            TimeSeriesField field = data.TickField;
            Aggregation agg = data.Aggregation;

            // Daily-and-larger aggregations encode times as dates rather than times.
            bool isCurrentAggregationAlsoDateType = Aggregation.IsDailyAndLarger(agg);

            MemoryStream stream = new MemoryStream();
            NetworkBinaryWriter writer = new NetworkBinaryWriter(stream);

            ((BinaryWriter) writer).Write(data.ClientToServerRequestCode);
            // Fields are written in a fixed sequence: request code byte, client data, symbol,
            // start, an optional intraday byte, end, option count, then the options.
            writer.Write(data.ClientData);
            IOHelpers.writeByteEncodedPascalString ( writer, ConvertSymbolForMessage ( data.SymbolName ) );

            StringBuilder debugSb = new StringBuilder ( 100 );
            debugSb.Append ( "cData: " ).Append ( data.ClientData ).Append ( ", sym: " ).Append ( data.SymbolName ).Append ( ", fld: " ).Append ( data.TickField );
            debugSb.Append ( ", agg: " ).Append ( data.Aggregation ).Append ( data.Intraday );

            DateTime startTime = ExtractStartTime(inputData);
            DateTime endTime = ExtractEndTime(inputData);

            // Start is sent as 0 when there is no explicit range start and either the start is
            // MinValue or the request is backward. So a backward request without a range start
            // always sends 0.
            bool isStartTimeInvalid = !inputData.HasRangeStartTimeDefined() && ( IsStartTimeInvalid(inputData) || !inputData.ForwardRequest );
            // A static field is treated as date type even under intraday aggregation.
            bool isDateType = isCurrentAggregationAlsoDateType || field.StaticField;
            // When the session supports protocol 285, intraday non-static times are written as
            // epoch seconds. Otherwise they go through ConvertDate or ConvertTime depending on
            // isDateType.
            if ( !isDateType && McSession.SupportsProtocol(285) )
            {
                writer.Write ( isStartTimeInvalid ? 0 : IOHelpers.GetEpochSeconds ( startTime ) );
            }
            else
            {
                writer.Write ( isStartTimeInvalid ? 0 : isDateType ? IOHelpers.ConvertDate ( startTime ) : IOHelpers.ConvertTime ( startTime ) );
            }

            // The extra byte 1 sits between the start and end values, and only for intraday
            // requests on non-static fields.
            if ( agg == Aggregation.INTRADAY && !field.StaticField )
            {
                ((BinaryWriter) writer).Write ( (byte) 1 );
            }

            // A forward request without a range end sends 0. In that case the 15-year end from
            // ExtractEndTime only appears in the debug log.
            bool isEndTimeInvalid = !inputData.HasRangeEndTimeDefined() && ( IsEndTimeInvalid(inputData) || inputData.ForwardRequest );
            if ( !isDateType && McSession.SupportsProtocol(285) )
            {
                writer.Write ( isEndTimeInvalid ? 0 : IOHelpers.GetEpochSeconds ( endTime ) );
            }
            else
            {
                writer.Write ( isEndTimeInvalid ? 0 : isDateType ? IOHelpers.ConvertDate ( endTime ) : IOHelpers.ConvertTime ( endTime ) );
            }

            debugSb.Append ( ", range:[" ).Append ( startTime ).Append ( " - " ).Append ( endTime ).Append ( "]" );

            Dictionary<string, string> queryParams = new Dictionary<string, string>();
            // MAXBARS is fixed, while NBARS carries the caller's request size.
            queryParams["MAXBARS"] = "2000";
            queryParams["NBARS"] = Convert.ToString(data.RequestSize);
            // Check if we need contract chart strategy in the query
            if(data.SymbolName.StartsWith("%"))
            {
                // The symbol already starts with '%', so any '!' sits at index 1 or later and this
                // test only checks that '!' is present. For example, "%X!Y" gives 2 and turns on
                // CONTCHART and FULLSEGMENT.
                int expIndex = data.SymbolName.IndexOf('!');
                if(expIndex > 0)
                {
                    queryParams["CONTCHART"] = "T";
                    queryParams["FULLSEGMENT"] = "T";

                    // BACKADJT is added only when the field's internal name is "last", ignoring
                    // case. Its value comes from the request information for TickField.
                    if("last".Equals(field.RealInternalName, StringComparison.CurrentCultureIgnoreCase))
                    {
                        queryParams["BACKADJT"] = Convert.ToString(data.LastBackAdjustmentForTickField);
                    }
                }
            }
            if(agg != Aggregation.INTRADAY)
            {
                // Ordinals 4, 5, 10 and 11 map to Weekly, Monthly, Quarterly and Yearly. Ordinal 3
                // and any other ordinal keep "Daily".
                string sAgg = "Daily";
                switch(agg.Ordinal)
                {
                case 4:
                    sAgg = "Weekly";
                    break;
                case 5:
                    sAgg = "Monthly";
                    break;
                case 10:
                    sAgg = "Quarterly";
                    break;
                case 11:
                    sAgg = "Yearly";
                    break;
                case 3:
                    break;
                }
                // The shift options are only considered for non-intraday aggregation.
                if(data.ShouldApplyVolumeShiftLogic())
                {
                    queryParams["SHIFTVOL"] = "T";
                }
                if(data.ShouldApplyOpenInterestShiftLogic())
                {
                    queryParams["SHIFTOI"] = "T";
                }
                queryParams["BARINTV"] = sAgg;
            }
            else if(!field.StaticField)
            {
                // For intraday non-static requests, BAR_LENGTH is the intraday value and the
                // subclass hook may add session options. NOCLOSETIME is set unless the time
                // reference is DMA type.
                queryParams["BAR_LENGTH"] = Convert.ToString(data.Intraday);
                FillUserDefinedSessionProperties ( queryParams );
                if(!data.TimeReferenceFieldDMAType)
                {
                    queryParams["NOCLOSETIME"] = "T";
                }
            }
            else
            {
                // A static field under intraday aggregation is requested as daily bars.
                queryParams["BARINTV"] = "Daily";
            }
            queryParams["COLUMNS"] = field.RealInternalName;
            queryParams["FLEX"] = "T";
            queryParams["TIMESERIESREF"] = data.TimeReferenceField.InternalName;
            queryParams["BYTEORDER"] = "big";

            // Consumers run after every built-in option, so they can add keys or overwrite any of
            // them before the count is taken.
            if ( HasAdditionalOptions() )
            {
                foreach ( Action<IDictionary<string, string>, IRequestInputData> queryParamsConsumer in AdditionalOptionsConsumers )
                {
                    queryParamsConsumer.Invoke ( queryParams, data );
                }
            }

            debugSb.Append ( ", opt:[" );

            // The count is taken from the final dictionary, after the consumers ran, and is
            // written as a short ahead of the pairs.
            writer.Write((short) queryParams.Count);
            foreach(KeyValuePair<string, string> entry in queryParams)
            {
                IOHelpers.writeByteEncodedPascalString(writer, entry.Key);
                // Keys always use a byte length prefix. Values use an int length prefix only when
                // protocol 280 is supported.
                if (McSession.SupportsProtocol(280))
                {
                    IOHelpers.writeIntEncodedPascalString(writer, entry.Value);
                }
                else
                {
                    IOHelpers.writeByteEncodedPascalString(writer, entry.Value);
                }
                debugSb.Append ( entry.Key ).Append("=").Append(entry.Value).Append("|");
            }
            debugSb.Append ( "]" );

            if ( m_logger.DebugEnabled ) m_logger.debug ( "FlexRequestPreparator: BAR -> " + debugSb.ToString ());

            // MemoryStream.ToArray still returns the written bytes after the stream is closed, so
            // the close does not lose the buffer.
            writer.Flush();
            writer.Close();

            return new BytesRequestOutputData(stream.ToArray());
        }
        //-----------------------------------------------------------------
        protected internal virtual void FillUserDefinedSessionProperties(IDictionary<string, string> @params) {}
        //-----------------------------------------------------------------
        public override IRequestOutputData PrepareTickRequest(IRequestInputData inputData)
        {
            FlexRequestInputData data = (FlexRequestInputData) inputData;

            MemoryStream stream = new MemoryStream();
            NetworkBinaryWriter writer = new NetworkBinaryWriter(stream);

            ((BinaryWriter) writer).Write(data.ClientToServerRequestCode);
            writer.Write(data.ClientData);
            IOHelpers.writeByteEncodedPascalString(writer, ConvertSymbolForMessage(data.SymbolName));

            StringBuilder debugSb = new StringBuilder ( 100 );
            debugSb.Append ( "cData: " ).Append ( data.ClientData ).Append ( ", sym: " ).Append ( data.SymbolName );
            debugSb.Append ( ", agg: " ).Append ( data.Aggregation ).Append ( data.Intraday );

            DateTime startTime = ExtractStartTime(inputData);
            DateTime endTime = ExtractEndTime(inputData);

            // Unlike bar requests, tick requests always use ConvertTime for both bounds and never
            // substitute 0.
            writer.Write(IOHelpers.ConvertTime(startTime));
            writer.Write(IOHelpers.ConvertTime(endTime));

            debugSb.Append ( ", range:[" ).Append ( startTime ).Append ( " - " ).Append ( endTime ).Append ( "]" );

            FlexDictionaryManager dictMgr = FlexDictionaryManager.Instance;
            IDictionary<string, string> queryParams = new Dictionary<string, string>();
            // NTICS carries the request size.
            queryParams["NTICS"] = Convert.ToString(data.RequestSize);

            StringBuilder sb = new StringBuilder();
            foreach(TimeSeriesField tickField in data.TickFields)
            {
                // Append ParserAdditionalInformation for field if applicable
                if(dictMgr.HasParserAdditionalInfoFor(data.ExchangeName, tickField))
                {
                    // Parser additional info is handed to FlexDataParser under the request's
                    // client data while the request is prepared, before anything is sent.
                    FlexParserAdditionalInfo info = dictMgr.GetParserAdditionalInfoFor(data.ExchangeName, tickField);
                    FlexDataParser.AppendTickAdditionalParsingInformation(data.ClientData, info);
                }
                // Static fields still register parser info above but are left out of the COLUMNS
                // list.
                if (!tickField.StaticField)
                {
                    sb.Append(tickField.RealInternalName).Append(',');
                }
            }
            if(sb.Length > 0)
            {
                sb.Remove(sb.Length - 1, 1); // remove any ending comma (',')
            }
            // A list of up to 255 characters goes into a single COLUMNS entry. A longer list is
            // cut into 255-character pieces named COLUMNS1, COLUMNS2 and so on; for example, 600
            // characters gives pieces of 255, 255 and 90. A cut can fall inside a field name.
            if (sb.Length <= 255)
            {
                queryParams["COLUMNS"] = sb.ToString();
            }
            else
            {
                //more than 255 columns requested - break columns into additional key-value pairs
                string columns = sb.ToString();
                int colNbr = 0;

                do
                {
                    int endIndex = columns.Length > 255 ? 255 : columns.Length;
                    queryParams["COLUMNS" + ++colNbr] = columns.Substring(0, endIndex);
                    columns = columns.Substring(endIndex, columns.Length - endIndex);
                }
                while (columns.Length > 0);
            }

            // These options are set after the column keys, and the consumers below can still
            // overwrite them.
            queryParams["BYTEORDER"] = "big";
            queryParams["FLEX"] = "T";
            queryParams["TIMESERIESREF"] = data.TimeReferenceField.InternalName;

            FlexEnum.FieldTimeResolution timeResolution = data.TickFieldsTimeResolution;
            // FILTERS is added only when the resolution carries a non-blank code.
            if(!string.IsNullOrWhiteSpace(timeResolution.TimeResolutionCode))
            {
                queryParams["FILTERS"] = "INTERVAL_TYPE=" + timeResolution.TimeResolutionCode;
            }

            if ( HasAdditionalOptions() )
            {
                foreach ( Action<IDictionary<string, string>, IRequestInputData> queryParamsConsumer in AdditionalOptionsConsumers )
                {
                    queryParamsConsumer.Invoke ( queryParams, data );
                }
            }


            debugSb.Append ( ", opt:[" );

            writer.Write((short) queryParams.Count);
            foreach(KeyValuePair<string, string> entry in queryParams)
            {
                // Numbered column keys are written back as plain COLUMNS, so the message can hold
                // several COLUMNS pairs, in the order the dictionary enumerates them.
                IOHelpers.writeByteEncodedPascalString(writer, entry.Key.StartsWith("COLUMNS") ? "COLUMNS" : entry.Key);
                if (McSession.SupportsProtocol(280))
                {
                    IOHelpers.writeIntEncodedPascalString(writer, entry.Value);
                }
                else
                {
                    IOHelpers.writeByteEncodedPascalString(writer, entry.Value);
                }
                // Values longer than 50 characters are shortened in the debug log only; the
                // message carries the full value.
                debugSb.Append ( entry.Key ).Append("=").Append(entry.Value.Length <= 50 ? entry.Value : entry.Value.Substring(0, 50) + "...").Append("|");
            }
            debugSb.Append ( "]" );

            if ( m_logger.DebugEnabled ) m_logger.debug ( "FlexRequestPreparator: TICK -> " + debugSb.ToString ());

            writer.Flush();
            writer.Close();

            return new BytesRequestOutputData(stream.ToArray());
        }
        //-----------------------------------------------------------------
        protected internal virtual string ConvertSymbolForMessage(string symbol)
        {
            // The default passes the symbol through unchanged. Subclasses override this to rewrite
            // it for the message.
            return symbol;
        }
    }
}
