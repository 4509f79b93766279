using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using com.dallezo.jmaf.charts;
using fastJSON;
using LanriLia.IOHelpers;
using LanriLia.NetworkDataHandlers;

namespace com.dallezo.jmafkit.marketcenter.flexdatadictionary
{
    /// <summary>
    /// Turns a flex history reply (bars, packet 10/12 with flag 2, or time and sales, packet 76) into
    /// bars. The reply's schema is a JSON object: "fields" lists the columns in the order each row
    /// writes them, each as { "name": flex field id, "datatype": a FlexEnum.DataType key, optionally
    /// "structure": the FlexEnum.DataStructure the node comes from }; "forward": true marks the
    /// answer to a FORWARD request. The rows follow in the data bytes, big-endian (BYTEORDER=big),
    /// until the bytes end. The column named by a time series reference field gives the bar time.
    /// Per request (client data) it keeps the bar factory and the parsing hints set before sending;
    /// they are dropped with the complete reply or by RemoveAdditionalParsingInformation.
    /// </summary>
    public static class FlexDataParser
    {
        private static readonly object ourLock = new object();
        private static readonly Dictionary<int, BarDataFactory> ourBarDataFactories = new Dictionary<int, BarDataFactory>();
        private static readonly Dictionary<int, FlexParserAdditionalInfo> ourBarsParsingInfo = new Dictionary<int, FlexParserAdditionalInfo>();
        private static readonly Dictionary<int, List<FlexParserAdditionalInfo>> ourTickParsingInfo = new Dictionary<int, List<FlexParserAdditionalInfo>>();

        public static void SetBarDataFactoryFor(int clientData, BarDataFactory barDataFactory)
        {
            lock (ourLock)
            {
                ourBarDataFactories[clientData] = barDataFactory;
            }
        }

        /// <summary>
        /// The hints for a bars request, which asks for one field.
        /// </summary>
        public static void SetAdditionalParsingInformation(int clientData, FlexParserAdditionalInfo additionalInfo)
        {
            lock (ourLock)
            {
                ourBarsParsingInfo[clientData] = additionalInfo;
            }
        }

        /// <summary>
        /// A tick request asks for several fields, so their hints are collected.
        /// </summary>
        public static void AppendTickAdditionalParsingInformation(int clientData, FlexParserAdditionalInfo additionalInfo)
        {
            lock (ourLock)
            {
                if (!ourTickParsingInfo.ContainsKey(clientData))
                {
                    ourTickParsingInfo[clientData] = new List<FlexParserAdditionalInfo>();
                }
                ourTickParsingInfo[clientData].Add(additionalInfo);
            }
        }

        public static void RemoveAdditionalParsingInformation(int clientData)
        {
            lock (ourLock)
            {
                ourBarDataFactories.Remove(clientData);
                ourBarsParsingInfo.Remove(clientData);
                ourTickParsingInfo.Remove(clientData);
            }
        }

        /// <summary>
        /// Reads exactly dataLength bytes from the reader. A schema or row it cannot read throws;
        /// the callers report that as no data.
        /// </summary>
        public static FlexData ParseHistoryBarsData(int clientData, bool isComplete, string schema, int dataLength, NetworkBinaryReader reader, bool isTimeAndSales)
        {
            byte[] data = reader.ReadBytes(dataLength);
            if (data.Length < dataLength)
            {
                throw new EndOfStreamException();
            }

            BarDataFactory barDataFactory;
            List<FlexParserAdditionalInfo> infos = new List<FlexParserAdditionalInfo>();
            lock (ourLock)
            {
                ourBarDataFactories.TryGetValue(clientData, out barDataFactory);
                if (isTimeAndSales && ourTickParsingInfo.ContainsKey(clientData))
                {
                    infos.AddRange(ourTickParsingInfo[clientData]);
                }
                else if (!isTimeAndSales && ourBarsParsingInfo.ContainsKey(clientData))
                {
                    infos.Add(ourBarsParsingInfo[clientData]);
                }
                if (isComplete)
                {
                    ourBarDataFactories.Remove(clientData);
                    ourBarsParsingInfo.Remove(clientData);
                    ourTickParsingInfo.Remove(clientData);
                }
            }

            Dictionary<string, object> schemaObj = (Dictionary<string, object>)JSON.Instance.Parse(schema);
            ArrayList columns = (ArrayList)schemaObj["fields"];
            FlexEnum.DataType[] types = new FlexEnum.DataType[columns.Count];
            TimeSeriesField[] fields = new TimeSeriesField[columns.Count];
            bool[] isTimeReference = new bool[columns.Count];
            for (int i = 0; i < columns.Count; i++)
            {
                Dictionary<string, object> column = (Dictionary<string, object>)columns[i];
                string name = column["name"] as string;
                types[i] = FlexEnum.DataType.FromKey(column["datatype"] as string);
                if (types[i] == FlexEnum.DataType.NONE)
                {
                    throw new FormatException("Unknown flex data type " + column["datatype"] + " of column " + name);
                }
                isTimeReference[i] = FlexExchange.GetTimeSeriesReferenceFieldForName(name) != null;
                string structure = column.ContainsKey("structure") ? column["structure"] as string : null;
                fields[i] = FieldFor(name, structure, infos);
            }
            bool isFuture = schemaObj.ContainsKey("forward") && true.Equals(schemaObj["forward"]);

            List<GenericBarData> bars = new List<GenericBarData>();
            NetworkBinaryReader rows = new NetworkBinaryReader(new MemoryStream(data));
            while (rows.BaseStream.Position < data.Length)
            {
                GenericBarData bar = barDataFactory != null ? barDataFactory.CreateBar() : new GenericBarData();
                for (int i = 0; i < types.Length; i++)
                {
                    object value = ReadValue(rows, types[i]);
                    if (isTimeReference[i])
                    {
                        bar.DateTime = (DateTime)value;
                    }
                    else if (fields[i] != null)
                    {
                        bar.SetValueFor(fields[i], value);
                    }
                }
                bars.Add(bar);
            }

            return new FlexData(isFuture, bars.ToArray());
        }

        /// <summary>
        /// A column is the hints' redefined field, a field its structure mapping names, one of the
        /// hints' additional fields, or else the dictionary's field of that id; null when none is
        /// known, and the column is then skipped.
        /// </summary>
        private static TimeSeriesField FieldFor(string name, string structure, List<FlexParserAdditionalInfo> infos)
        {
            FlexDictionaryManager manager = FlexDictionaryManager.Instance;
            FlexEnum.DataStructure dataStructure = FlexEnum.DataStructure.RT_BarData;
            bool hasStructure = structure != null && Enum.TryParse(structure, out dataStructure);
            foreach (FlexParserAdditionalInfo info in infos)
            {
                if (info.IsRedefinitionFor(name))
                {
                    return manager.GetTimeSeriesFieldFor(info.RedefinitionFor);
                }
                if (hasStructure && info.HasStructureMappingFor(dataStructure, name))
                {
                    return manager.GetTimeSeriesFieldFor(info.GetStructureMappingFor(dataStructure, name));
                }
                foreach (TimeSeriesField additionalField in info.AdditionalFields)
                {
                    if (name.Equals(additionalField.RealInternalName))
                    {
                        return additionalField;
                    }
                }
            }
            return manager.GetTimeSeriesFieldFor(name);
        }

        /// <summary>
        /// Times follow the history packets: epoch seconds, 64-bit from protocol 285 on and 32-bit
        /// before; "timeval" adds the microseconds in the same width, "timemicro" is 64-bit
        /// microseconds since 1970, "date" a 32-bit yyyymmdd. Strings are byte-length Pascal strings.
        /// </summary>
        private static object ReadValue(NetworkBinaryReader rows, FlexEnum.DataType type)
        {
            if (type == FlexEnum.DataType.DOUBLE)
            {
                return rows.ReadDouble();
            }
            if (type == FlexEnum.DataType.INTEGER || type == FlexEnum.DataType.UINT32)
            {
                return rows.ReadInt32();
            }
            if (type == FlexEnum.DataType.INT64 || type == FlexEnum.DataType.UINT64)
            {
                return rows.ReadInt64();
            }
            if (type == FlexEnum.DataType.STRING)
            {
                return rows.readByteEncodedPascalString();
            }
            if (type == FlexEnum.DataType.DATE)
            {
                return ((long)rows.ReadInt32()).ConvertDate();
            }
            if (type == FlexEnum.DataType.TIME_MICRO)
            {
                long micros = rows.ReadInt64();
                return micros == long.MinValue || micros == long.MaxValue ? DateTime.MinValue : new DateTime(1970, 1, 1).AddTicks(micros * 10);
            }
            bool wide = McSession.SupportsProtocol(285);
            DateTime time = wide ? rows.ReadInt64().ConvertTime() : rows.ReadInt32().ConvertTime();
            if (type == FlexEnum.DataType.TIME_VAL)
            {
                long micros = wide ? rows.ReadInt64() : rows.ReadInt32();
                time = time == DateTime.MinValue ? time : time.AddTicks(micros * 10);
            }
            return time;
        }
    }
}
