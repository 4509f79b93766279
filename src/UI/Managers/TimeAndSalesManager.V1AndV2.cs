/*
 * Two managers turn a time-and-sales request into a table of rows and write it to Excel. Before
 * retrieval, each one fills the request's Start, End and Count strings and enqueues usage
 * tracking. Each one also reads saved parameter values from a dictionary. When the reply is done,
 * the status handler builds one row per reply line against the columns "TIMELINE" and
 * SYMBOL.FIELD, sets the field type from the view, and writes the rows. TimeAndSalesManager_V2
 * also builds its own table service wired to OnChanged and OnInfo: OnInfo drives the progress bar,
 * and OnChanged takes a snapshot matrix once resolved and writes it, with a profiler event around
 * each step. Its WriteExcelData writes a header, then the cells column by column, then the
 * formats.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CU.Core;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Base.Enums;
using DORLABEX.Base.TimeAndSales;
using DORLABEX.Common;
using UI.Common.Data;
using UI.Common.Services;
using UI.Common.Utility;
using UI.TimeAndSales;
using XL.Common;
using XL.Services;

namespace UI.Managers
{
    // старый вариант
    public class TimeAndSalesManager_V1 : BaseManager<UI.TimeAndSales.TimeAndSales, TimeAndSalesXL, XLTimeAndSalesParams, XLTimeAndSalesParamsView, TTimeAndSalesView>
    {
        /// <summary>
        /// Passes the parameters file name and TimeAndSalesLong as the starting field type; the
        /// reply handler can replace the type later through SetFieldType.
        /// </summary>
        public TimeAndSalesManager_V1() : base("TimeAndSalesParams.json", FieldType.TimeAndSalesLong)
        {
        }

        protected override void ServiceReplyStatusChanged()
        {
            // Does nothing on error or until the reply view reports IsDone, so rows are built
            // once, from a complete reply.
            if (_service.IsError) return;

            // The cast throws InvalidCastException if the active service does not implement this
            // generic interface.
            var rp = ((INodeSvcT<XLTimeAndSalesParamsView, TTimeAndSalesView>)_service).RpView;

            if (rp.IsDone.Value)
            {
                IList<IList<object>> rows = new List<IList<object>>();

                // Column keys are "TIMELINE" followed by each symbol's fields in order; for
                // symbols ibm and msft with fields [last,size] and [last], they are TIMELINE,
                // IBM.LAST, IBM.SIZE, MSFT.LAST.
                var columns = new List<string> { "TIMELINE" };
                var par = _params.GetView();
                var symbolFields = par.SymbolFieldsList.AsEnumerable().ToArray();
                var symbols = par.SymbolList.GetStringArray();
                // symbolFields is indexed by the symbol index, so it must hold at least one entry
                // per symbol.
                for (int i = 0; i <= symbols.Length - 1; i++)
                {
                    foreach (var field in symbolFields[i].GetStringList())
                    {
                        columns.Add(symbols[i].ToUpper() + "." + field.ToUpper());
                    }
                }

                foreach (var line in rp.Values.AsEnumerable())
                {
                    // Each row gets exactly one cell per column, in column order, so every row has
                    // the same length as the header.
                    List<object> rowValues = new List<object>();
                    // This list holds the upper-cased names of the fields
                    // present in the line, so they match the upper-case column keys.
                    List<string> upperCaseNames = line.Names.Count > 0 ? line.Names.GetStringList().Select(x => x.ToUpper()).ToList() : new List<string>();
                    foreach (var col in columns)
                    {
                        if (upperCaseNames.Contains(col))
                        {
                            rowValues.Add(line.GetValue(col).ToValueObject());
                        }
                        else
                        {
                            // A null cell stands for a field the line did not carry, which keeps
                            // later cells in their columns.
                            rowValues.Add(null);
                        }
                    } // columns
                    rows.Add(rowValues);
                } // lines

                // The exact, case-sensitive strings SHORT and TICK pick their types; any other
                // view, including an empty one, gives TimeAndSalesLong.
                var viewType = par.View.Value;
                SetFieldType(viewType == "SHORT" ? FieldType.TimeAndSalesShort :
                    viewType == "TICK" ? FieldType.Tick :
                    FieldType.TimeAndSalesLong);
                // The field type is set before writing so the write step sees the type that
                // matches this view.
                WriteToExcelAndCloseView(rows);
            } // IsDone
        }

        // формируем строку вида "1/12/2017 2:00 AM" или "500RTE+0T" или "OA-вал.дата/вал.время+смещ+смещ;3260С+0Т+0Т" и записываем в строки "Start" и "End"
        protected override void DoBeforeRetrieveData()
        {
            // Whatever this helper leaves in Start, End or Count is replaced by the next call,
            // which clears and refills those three strings.
            ManagersSharedHelper.CreateTimeAndSalesTimesStrings(_params);

            // Для расчета конечных значений итогового сообщения.
            SetStartEndDatesForService(_params);

            UsageTrackingManager.Enqueue(_params.GetView(), _isRefreshMode);
        }

        /// <summary>
        ///     Заполнить перечитанные из запроса параметры заполненными по умолчанию
        /// </summary>
        /// <param name="values">Считанные из запроса значения параметров</param>
        /// <param name="parameters">параметры</param>
        protected override void ReadDefaultParams(Dictionary<string, object> values, XLTimeAndSalesParams parameters)
        {
            // Every key is optional, and a missing key leaves its parameter untouched; Convert
            // turns a null value into 0 or DateTime.MinValue and throws on text it cannot parse.
            object obj;

            if (values.TryGetValue("Price", out obj))
                parameters.PriceFilter.Set(obj);

            if (values.TryGetValue("Value", out obj))
                parameters.ValueFilter.Set(obj);

            if (values.TryGetValue("Size", out obj))
                parameters.SizeFilter.Set(obj);

            if (values.TryGetValue("BrokerId", out obj))
                parameters.BrokerID.Set(obj);

            if (values.TryGetValue("Conditions", out obj))
                parameters.ConditionsFilter.Set(obj);

            // Only the exact text OR is stored; any other value, such as AND, keeps the current
            // setting.
            if (values.TryGetValue("LogicalOperator", out obj) && obj.ToString() == "OR")
                parameters.ConditionsLogic.Set(obj);

            if (values.TryGetValue("ViewType", out obj))
                parameters.View.Set(obj);

            if (values.TryGetValue("SelectedFilter", out obj))
                parameters.TypeFilter.Set(Convert.ToInt32(obj));

            // The cast accepts any integer, even one with no named EAggregation member.
            if (values.TryGetValue("FromPeriod", out obj))
                parameters.StartPeriod.Period.Set((EAggregation)Convert.ToInt32(obj));

            // A null DateFrom becomes DateTime.MinValue, which SetStartEndDatesForService treats
            // as "no start date".
            if (values.TryGetValue("DateFrom", out obj))
                parameters.StartPeriod.Date.Set(Convert.ToDateTime(obj));

            if (values.TryGetValue("StartDelta", out obj))
                parameters.StartPeriod.Delta.Set(Convert.ToInt32(obj));

            if (values.TryGetValue("StartBars", out obj))
                parameters.StartPeriod.Bars.Set(Convert.ToInt32(obj));

            if (values.TryGetValue("ToPeriod", out obj))
                parameters.EndPeriod.Period.Set((EAggregation)Convert.ToInt32(obj));

            if (values.TryGetValue("DateTo", out obj))
                parameters.EndPeriod.Date.Set(Convert.ToDateTime(obj));

            if (values.TryGetValue("EndDelta", out obj))
                parameters.EndPeriod.Delta.Set(Convert.ToInt32(obj));

            if (values.TryGetValue("EndBars", out obj))
                parameters.EndPeriod.Bars.Set(Convert.ToInt32(obj));

            if (values.TryGetValue("ShowSymbolDescriptions", out obj))
                parameters.ShowSymbolDescriptions.Set(obj);
        }

        // формируем строку вида "1/12/2017 2:00 AM" или "500RTE+0T" или "OA-вал.дата/вал.время+смещ+смещ;3260С+0Т+0Т" и записываем в строки "Start" и "End"
        private void SetStartEndDatesForService(XLTimeAndSalesParams data)
        {
            // All three strings are cleared first, so exactly one start form survives: Count when
            // Bars > 0, else Start as a date, else Start as delta plus period code.
            data.Count.Set(string.Empty);
            data.End.Set(string.Empty);
            data.Start.Set(string.Empty);

            if (data.StartPeriod.Bars.Value > 0)
            {
                // Bars 500 gives Count "500" and leaves Start empty.
                data.Count.Set(data.StartPeriod.Bars.Value.ToString());
            }
            else if (data.StartPeriod.Date.Value > DateTime.MinValue)
            {
                // The date is sent as an OLE Automation day number in invariant culture: midnight
                // yields a whole number, and noon adds .5.
                data.Start.Set(data.StartPeriod.Date.Value.ToOADate().ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                // The sign of Delta is dropped, so -3 and 3 both give "3" followed by the period's
                // code.
                data.Start.Set(
                    Math.Abs(data.StartPeriod.Delta.Value) +
                    ManagersSharedHelper.TimeAndSalesStringUpperCode(data.StartPeriod.Period.Value));
            }

            // Without an end date, End stays empty here.
            if (data.EndPeriod.Date.Value > DateTime.MinValue)
                data.End.Set(data.EndPeriod.Date.Value.ToOADate().ToString(CultureInfo.InvariantCulture));
        }
    }

    // рабочий вариант
    public class TimeAndSalesManager_V2 : BaseManager<UI.TimeAndSales.TimeAndSales, TimeAndSalesXL, XLTimeAndSalesParams, XLTimeAndSalesParamsView, DORLABEX.Base.TTimeAndSalesView>
    {
        /// <summary>
        /// Same file name and starting field type as TimeAndSalesManager_V1; OnChanged sets the
        /// real type from the request.
        /// </summary>
        public TimeAndSalesManager_V2() : base("TimeAndSalesParams.json", FieldType.TimeAndSalesLong)
        {
        }

        // обработка ответов сервера
        protected override void ServiceReplyStatusChanged()
        {
            // Same column mapping as TimeAndSalesManager_V1's handler: only a finished, error-free
            // reply is turned into rows.
            if (_service.IsError) return;

            var rp = ((INodeSvcT<XLTimeAndSalesParamsView, TTimeAndSalesView>)_service).RpView;

            if (rp.IsDone.Value)
            {
                IList<IList<object>> rows = new List<IList<object>>();

                var columns = new List<string> { "TIMELINE" };
                var par = _params.GetView();
                var symbolFields = par.SymbolFieldsList.AsEnumerable().ToArray();
                var symbols = par.SymbolList.GetStringArray();
                // Needs one SymbolFieldsList entry per symbol, just as in TimeAndSalesManager_V1.
                for (int i = 0; i <= symbols.Length - 1; i++)
                {
                    foreach (var field in symbolFields[i].GetStringList())
                    {
                        columns.Add(symbols[i].ToUpper() + "." + field.ToUpper());
                    }
                }

                foreach (var line in rp.Values.AsEnumerable())
                {
                    List<object> rowValues = new List<object>();
                    // A line with no names gives an empty list, so every column of its row becomes
                    // null.
                    List<string> upperCaseNames = line.Names.Count > 0 ? line.Names.GetStringList().Select(x => x.ToUpper()).ToList() : new List<string>();
                    foreach (var col in columns)
                    {
                        if (upperCaseNames.Contains(col))
                        {
                            rowValues.Add(line.GetValue(col).ToValueObject());
                        }
                        else
                        {
                            rowValues.Add(null);
                        }
                    } // columns
                    rows.Add(rowValues);
                } // lines

                var viewType = par.View.Value;
                // Case-sensitive here, unlike resolveFieldType, which is used by OnChanged.
                SetFieldType(viewType == "SHORT" ? FieldType.TimeAndSalesShort :
                    viewType == "TICK" ? FieldType.Tick :
                    FieldType.TimeAndSalesLong);
                WriteToExcelAndCloseView(rows);
            } // IsDone
        }

        // заполнение списка с описаниями инструментов
        private void SetSymbolDescriptionList(XLTimeAndSalesParams data)
        {
            // Only when ShowSymbolDescriptions is on, one description per symbol is appended in
            // SymbolList order, so descriptions line up with symbols by index.
            var view = data.GetView();
            if (view.ShowSymbolDescriptions.Value)
            {
                var symbols = view.SymbolList;
                foreach (var symbol in symbols.GetStringArray())
                {
                    data.SymbolDescriptionList.Append(CommonUIDataService.Instance.GetSymbolDescription(symbol));
                }
            }
        }

        // формируем строку вида "1/12/2017 2:00 AM" или "500RTE+0T" или "OA-вал.дата/вал.время+смещ+смещ;3260С+0Т+0Т" и записываем в строки "Start" и "End"
        // и другие действия
        protected override void DoBeforeRetrieveData()
        {
            // Order matters: time strings first, then Start/End/Count, then descriptions, and
            // tracking last, so tracking sees the finished parameters.
            ManagersSharedHelper.CreateTimeAndSalesTimesStrings(_params);

            // Для расчета конечных значений итогового сообщения.
            SetStartEndDatesForService(_params);

            SetSymbolDescriptionList(_params);

            UsageTrackingManager.Enqueue(_params.GetView(), _isRefreshMode);
        }

        /// <summary>
        ///     Заполнить перечитанные из запроса параметры заполненными по умолчанию
        /// </summary>
        /// <param name="values">Считанные из запроса значения параметров</param>
        /// <param name="parameters">параметры</param>
        protected override void ReadDefaultParams(Dictionary<string, object> values, XLTimeAndSalesParams parameters)
        {
            object obj;
            // Same key handling as TimeAndSalesManager_V1, except for LogicalOperator.
            if (values.TryGetValue("Price", out obj))
                parameters.PriceFilter.Set(obj);

            if (values.TryGetValue("Value", out obj))
                parameters.ValueFilter.Set(obj);

            if (values.TryGetValue("Size", out obj))
                parameters.SizeFilter.Set(obj);

            if (values.TryGetValue("BrokerId", out obj))
                parameters.BrokerID.Set(obj);

            if (values.TryGetValue("Conditions", out obj))
                parameters.ConditionsFilter.Set(obj);

            // Unlike TimeAndSalesManager_V1, any LogicalOperator value is stored, including AND.
            if (values.TryGetValue("LogicalOperator", out obj))
                parameters.ConditionsLogic.Set(obj);

            if (values.TryGetValue("ViewType", out obj))
                parameters.View.Set(obj);

            if (values.TryGetValue("SelectedFilter", out obj))
                parameters.TypeFilter.Set(Convert.ToInt32(obj));

            if (values.TryGetValue("FromPeriod", out obj))
                parameters.StartPeriod.Period.Set((EAggregation)Convert.ToInt32(obj));

            if (values.TryGetValue("DateFrom", out obj))
                parameters.StartPeriod.Date.Set(Convert.ToDateTime(obj));

            if (values.TryGetValue("StartDelta", out obj))
                parameters.StartPeriod.Delta.Set(Convert.ToInt32(obj));

            if (values.TryGetValue("StartBars", out obj))
                parameters.StartPeriod.Bars.Set(Convert.ToInt32(obj));

            if (values.TryGetValue("ToPeriod", out obj))
                parameters.EndPeriod.Period.Set((EAggregation)Convert.ToInt32(obj));

            if (values.TryGetValue("DateTo", out obj))
                parameters.EndPeriod.Date.Set(Convert.ToDateTime(obj));

            if (values.TryGetValue("EndDelta", out obj))
                parameters.EndPeriod.Delta.Set(Convert.ToInt32(obj));

            if (values.TryGetValue("EndBars", out obj))
                parameters.EndPeriod.Bars.Set(Convert.ToInt32(obj));

            if (values.TryGetValue("ShowSymbolDescriptions", out obj))
                parameters.ShowSymbolDescriptions.Set(obj);
        }

        // конструктор свервиса-узла
        protected override INodeSvc ConstructActiveService()
        {
            // Both callbacks capture this manager, so the service reports resolved data to
            // OnChanged and progress records to OnInfo.
            return new TimeAndSalesTableSvc(_params,
                svc => OnChanged(svc),
                svc => OnInfo(svc)
                );
        }

        // преобразуем строку "SHORT" в перечислитель FieldType.TimeAndSalesShort и наоборот
        private static FieldType resolveFieldType(TStringView fieldTypeStr)
        {
            // Anything other than SHORT or TICK, an empty view included, maps to TimeAndSalesLong.
            return fieldTypeStr.IsEqual("SHORT", true) ? FieldType.TimeAndSalesShort :
                fieldTypeStr.IsEqual("TICK", true) ? FieldType.Tick :
                FieldType.TimeAndSalesLong;
        }

        // обработка сообщений от источника данных при готовности ответа
        private void OnChanged(TimeAndSalesTableSvc svc)
        {
            var st = svc.Status;
            // The service may call back several times; work starts only once the status is
            // resolved.
            if (!st.IsResolved) return;

            if (svc.IsError) return; // обработка ошибок

            var rqView = svc.RqView;

            // The type comes from the request view the service holds, so it matches what was
            // actually requested.
            FieldType curFieldType = resolveFieldType(rqView.View);
            SetFieldType(curFieldType);

            // время
            IProfilerEvent profileEvent = TProfiler.BeginEvent("TimeAndSalesManager:GetSnapshotMatrix");
            IList<IList<object>> rows;
            // The profiler event may be null, hence the guard; disposing it in finally ends the
            // timing even if the snapshot throws.
            try
            {
                var matrixData = svc.GetSnapshotMatrix(true);
                // The matrix is wrapped as IList<IList<object>> so it fits the same
                // WriteToExcelAndCloseView path as the reply handler's rows.
                rows = new CoreListOfListsProxy(matrixData);
            }
            finally
            {
                if (profileEvent != null) profileEvent.Dispose();
            }

            // A separate event times the write on its own, after the snapshot event is already
            // disposed.
            profileEvent = TProfiler.BeginEvent("TimeAndSalesManager:WriteToExcelAndCloseView");
            try
            {
                WriteToExcelAndCloseView(rows);
            }
            finally
            {
                if (profileEvent != null) profileEvent.Dispose();
            }
        }

        // запись строк в Excel
        protected override void WriteExcelData(IList<IList<object>> dt = null, DateTime[] timeline = null)
        {
            // Outside the Excel process, the base implementation is used instead.
            if (Helpers.IsInExcelProcess())
            {
                var xlContextFactory = new XLContextFactory(XLLink.Application);
                try
                {
                    var timeAndSalesXl = new TimeAndSalesXL(xlContextFactory);
                    // заголовок
                    var position = timeAndSalesXl.WriteHeaders(GetRefreshCellPosition(), dt.Count, _params.GetView());
                    // Headers are written even for zero rows, since WriteHeaders gets the row
                    // count; cells and formats are written only when rows exist.
                    if (dt.Count > 0)
                    {
                        // The column count comes from the first row, so all rows must be at least
                        // that long.
                        for (int c = 0; c <= dt.First().Count - 1; c++)
                        {
                            // Each column is copied into an n×1 array: 3 rows by 4 columns makes
                            // four writes of a 3×1 block, at offset c from position.
                            object[,] column = new object[dt.Count, 1];
                            for (int r = 0; r <= dt.Count - 1; r++)
                            {
                                column[r, 0] = dt[r][c];
                            }
                            timeAndSalesXl.WriteColumn(position, 0, c, _params.GetView(), column);
                        } // columns
                        // Formats use field definitions for GetFieldType(), which OnChanged or the
                        // reply handler set before writing.
                        timeAndSalesXl.WriteFormats(position, _params.GetView(), CommonUIDataService.Instance.GetFieldDefinitions(GetFieldType()));
                    } // if
                }
                finally
                {
                    // The factory is disposed in finally even if a header, column or format write
                    // throws.
                    if (xlContextFactory != null) xlContextFactory.Dispose();
                }
            } // in Excel process
            else
            {
                // ручной вход для разработки кода
                base.WriteExcelData(dt, timeline);
            }
        }

        // получение целого значения полей у строки с сообщением о прогрессе запроса
        private static int getVarRecordInt(TVarRecordView rec, TStringParam name) { return rec.GetValue(name).GetInt(); }

        // обработка сообщения о прогрессе запроса - прогресс-бар
        private void OnInfo(TimeAndSalesTableSvc svc)
        {
            // The four counters are read from the service's info record; current and total go
            // straight to the progress bar.
            var rec = svc.InfoView;
            var downloaded = rec.GetValue("Downloaded").GetInt();
            var unfiltered = rec.GetValue("Unfiltered").GetInt();
            var current = rec.GetValue("Current").GetInt();
            var total = rec.GetValue("Total").GetInt();

            // For symbols IBM and MSFT the title is "Retrieving Time&Sales for IBM, MSFT".
            var title = "Retrieving Time&Sales for " + String.Join(", ", svc.RqView.SymbolList.GetStringArray());
            var message = "Loading bars";

            // A negative downloaded count leaves out the "generated" part.
            if (downloaded >= 0)
                message += String.Format(", {0} generated", downloaded);

            // The received count appears only when it differs from downloaded and is positive:
            // downloaded 120 and unfiltered 150 give "Loading bars, 120 generated, (150
            // received)".
            if (downloaded != unfiltered && unfiltered > 0)
                message += String.Format(", ({0} received)", unfiltered);

            UpdateProgressInfo(title, message, current, total);
        }

        // формируем строку вида "1/12/2017 2:00 AM" или "500RTE+0T" или "OA-вал.дата/вал.время+смещ+смещ;3260С+0Т+0Т" и записываем в строки "Start" и "End"
        private void SetStartEndDatesForService(XLTimeAndSalesParams data)
        {
            // Same start logic as TimeAndSalesManager_V1; only the end differs.
            data.Count.Set(string.Empty);
            data.End.Set(string.Empty);
            data.Start.Set(string.Empty);

            if (data.StartPeriod.Bars.Value > 0)
            {
                data.Count.Set(data.StartPeriod.Bars.Value.ToString());
            }
            else if (data.StartPeriod.Date.Value > DateTime.MinValue)
            {
                data.Start.Set(data.StartPeriod.Date.Value.ToOADate().ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                data.Start.Set(
                    Math.Abs(data.StartPeriod.Delta.Value) +
                    ManagersSharedHelper.TimeAndSalesStringUpperCode(data.StartPeriod.Period.Value));
            }

            if (data.EndPeriod.Date.Value > DateTime.MinValue)
            {
                data.End.Set(data.EndPeriod.Date.Value.ToOADate().ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                // Without an end date, End is pinned to the local time at the moment
                // DoBeforeRetrieveData runs, so End is never empty here.
                data.End.Set(DateTime.Now.ToOADate().ToString(CultureInfo.InvariantCulture));
            }
        }
    }
}
