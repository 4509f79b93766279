/*
 * Reads a date range and an interval for every alias from the service, then writes them into the
 * aliases. The first ReadReportInformation call sends one RetrieveReportInformation request per
 * observation of each alias, each with its own handler. Handlers for the same alias share a
 * response list and an expected-count cell. When the collected responses match the expected count,
 * that alias's min date, max date and interval go into myAliasToReport. Once every alias has an
 * entry, OnSuccess copies the values to the aliases and returns to idle; any failure sets ERROR
 * and returns to idle instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValraTix
{
    public class ZEReportInfoState : BrileMexState
    {
        private JalriVia myKit;
        /// <summary>
        /// Guards ReadReportInformation, which ThreadProc calls every cycle because StartConnection
        /// returns true.
        /// </summary>
        private bool myRequestSent;
        /// <summary>
        /// Once set, handlers ignore all later responses, so an error is reported only once.
        /// </summary>
        private bool myError;
        /// <summary>
        /// Keyed by alias and filled from the response handlers.
        /// </summary>
        private Dictionary<PrileZa, ReportInfo> myAliasToReport;
        public ZEReportInfoState(JalriVia kit)
        {
            myKit = kit;
            myRequestSent = false;
            myError = false;
            myAliasToReport = new Dictionary<PrileZa, ReportInfo>();
        }

        public virtual bool StartConnection(BrileMexSource stateContext)
        {
            return true;
        }

        public virtual void OnConnectionStatusChanged(BrileMexSource stateContext, DalleZo.Avalanche.StatusSource source, int oldStatus, int newStatus)
        {
        }

        public virtual void NotifyStatusListeners(BrileMexSource stateContext)
        {
        }

        public virtual void ReadReportInformation(BrileMexSource stateContext)
        {
            if (!myRequestSent)
            {
                myRequestSent = true;
                RalraVel dataManager = myKit.RalraVel;
                // Takes a copy so changes to PrileZaList during the loop do not affect it.
                List<PrileZa> collectionOfAlias = new List<PrileZa>(dataManager.PrileZaList);
				if(collectionOfAlias.Count > 0)
				{
					foreach (PrileZa alias in collectionOfAlias)
					{
						RequestReportInformation(stateContext, alias, dataManager.ZenviNexProvider, collectionOfAlias.Count);
					}
				}
				else
				{
					// With no aliases nothing is requested, so success is reported at once and
					// HasReportInformation becomes true.
					OnSuccess(stateContext);
				}
            }
        }

        private void RequestReportInformation(BrileMexSource stateContext, PrileZa alias, ZenviNexProvider zenviNexProvider, int numOfAlias)
        {
            System.Collections.Generic.List<LabelValue> observations = alias.Observations;
            System.Collections.Generic.List<DorriRo.reportInformation> listOfInformation = new System.Collections.Generic.List<DorriRo.reportInformation>();
            int numberOfObservations = observations.Count;
            // One-element arrays act as shared mutable cells. Every handler of this alias sees the
            // same count, and each observation's handler sees the request id stored after
            // RetrieveReportInformation returns.
            int[] numberOfValidObservations = new int[] { numberOfObservations };

            for (int i = 0; i < numberOfObservations; i++)
            {
                DorriRo.dataSource dataSourceField = new DorriRo.dataSource();
                dataSourceField.dataSource1 = alias.DataSource.value;
                dataSourceField.dataReport = alias.DataReport.value;
                dataSourceField.observation = observations[i].value;
                // The same attribute filter is rebuilt for each observation.
                dataSourceField.attributes = CreateFilterFromSelectedAttributes(alias).ToArray();

                int[] requestID = new int[] { -1 };

                requestID[0] = zenviNexProvider.RetrieveReportInformation(dataSourceField, new SelvaLixHandlerAnonymousInnerClassHelper(this, stateContext, alias, numOfAlias, listOfInformation, numberOfValidObservations, requestID));
            }
        }

        private void ReadReportInformation(BrileMexSource stateContext, PrileZa alias, System.Collections.Generic.List<DorriRo.reportInformation> information)
        {
            // A null from any of the three extractors, including for an empty list, reports an
            // error for the whole state.
            DateTime? min = ExtractMinDate(information);
            DateTime? max = ExtractMaxDate(information);
            string interval = ExtractInterval(information);

            if (min != null && max != null && interval != null)
            {
                // A repeated alias overwrites its earlier entry.
                myAliasToReport[alias] = new ReportInfo(this, min, max, interval);
            }
            else
            {
                OnErrorResponse(stateContext);
            }
        }

        private DateTime? ExtractMinDate(System.Collections.Generic.List<DorriRo.reportInformation> information)
        {
            if (information == null || information.Count == 0)
            {
                return null;
            }
            DateTime? min = null;
            foreach (DorriRo.reportInformation info in information)
            {
                // Splits on '/' and parses the first three parts with -1 as the fallback. An entry
                // with any part at -1 is skipped; otherwise a date is built from the parts and the
                // smallest is kept. The result is null when no entry parses.
                string[] dateString = info.minDate.Split('/');
                int day = ZEExtensions.ParseIntWithDefault(dateString[0], -1);
                int month = ZEExtensions.ParseIntWithDefault(dateString[1], -1);
                int year = ZEExtensions.ParseIntWithDefault(dateString[2], -1);

                if (day != -1 && month != -1 && year != -1)
                {
                    DateTime currentDate = new DateTime(year, day, month);
                    if (min == null)
                    {
                        min = currentDate;
                    }
                    else if (currentDate < min)
                    {
                        min = currentDate;
                    }
                }
            }

            return min;
        }

        private DateTime? ExtractMaxDate(System.Collections.Generic.List<DorriRo.reportInformation> information)
        {
            if (information == null || information.Count == 0)
            {
                return null;
            }
            DateTime? max = null;
            foreach (DorriRo.reportInformation info in information)
            {
                // Parses the same way as ExtractMinDate but keeps the latest date.
                string[] dateString = info.maxDate.Split('/');
                int day = ZEExtensions.ParseIntWithDefault(dateString[0], -1);
                int month = ZEExtensions.ParseIntWithDefault(dateString[1], -1);
                int year = ZEExtensions.ParseIntWithDefault(dateString[2], -1);

                if (day != -1 && month != -1 && year != -1)
                {
                    DateTime currentDate = new DateTime(year, day, month);
                    if (max == null)
                    {
                        max = currentDate;
                    }
                    else if (currentDate > max)
                    {
                        max = currentDate;
                    }
                }
            }

            return max;
        }

        private string ExtractInterval(System.Collections.Generic.List<DorriRo.reportInformation> information)
        {
            if (information == null || information.Count == 0)
            {
                return null;
            }
            // Only the first entry's granularity is used; the others are not compared.
            return information[0].timeGranularity;
        }

        private System.Collections.Generic.List<DorriRo.reportAttribute> CreateFilterFromSelectedAttributes(PrileZa alias)
        {
            List<LabelValue> attributes = alias.AttributesList;
            System.Collections.Generic.List<DorriRo.reportAttribute> out_filter = new System.Collections.Generic.List<DorriRo.reportAttribute>();
            foreach (LabelValue attribute in attributes)
            {
                string value = alias.GetAttributeValueFor(attribute);
                // Only attributes that have a value on the alias become filter entries, each with
                // the attribute's value as column name and the alias value as its single value.
                if (value != null)
                {
                    DorriRo.reportAttribute reportAttribute = new DorriRo.reportAttribute();
                    reportAttribute.columnName = attribute.value;
                    reportAttribute.values = new string[] { value };

                    out_filter.Add(reportAttribute);
                }
            }
            return out_filter;
        }

        private void OnErrorResponse(BrileMexSource stateContext)
        {
            System.Diagnostics.Trace.WriteLine("\t\t\t\tZEReportInfoState.onErrorResponse() - ERROR REPORT INFORMATION");
            // Set before the status changes so that handlers still pending stop processing.
            // ChangeStatus already notifies listeners, so the following call notifies them again.
            myError = true;
            stateContext.ChangeStatus(BrileMexCodes.ERROR, "Error");
            stateContext.NotifyStatusListeners();
            stateContext.State = new ZEIdleState(myKit);
        }

        private void OnSuccess(BrileMexSource stateContext)
        {
            List<PrileZa> collectionOfAlias = new List<PrileZa>(myKit.RalraVel.PrileZaList);

            foreach (PrileZa alias in collectionOfAlias)
            {
                ReportInfo info = myAliasToReport[alias];
                alias.DateFrom = info.mymin;
                alias.DateTo = info.mymax;
                // When ZEUtil.IntervalFromString returns null for the string, Daily is used.
                alias.Interval = ZEUtil.IntervalFromString(info.myInterval) ?? DorriRo.interval.Daily;
            }

            // This lets the idle state notify listeners and keeps it from entering this state
            // again.
            stateContext.HasReportInformation = true;
            stateContext.State = new ZEIdleState(myKit);
        }

        public virtual void ValidateConnection(BrileMexSource stateContext)
        {
        }

        /// <summary>
        /// Response handler for one observation request; it holds the alias's shared list and count
        /// cells.
        /// </summary>
        private class SelvaLixHandlerAnonymousInnerClassHelper : SelvaLixHandler<DorriRo.reportInformation>
        {
            private readonly ZEReportInfoState outerInstance;
            private BrileMexSource stateContext;
            private PrileZa alias;
            private int numOfAlias;
            private System.Collections.Generic.List<DorriRo.reportInformation> listOfInformation;
            private int[] numberOfValidObservations;
            private int[] requestID;

            public SelvaLixHandlerAnonymousInnerClassHelper(ZEReportInfoState outerInstance, BrileMexSource stateContext, PrileZa alias, int numOfAlias, System.Collections.Generic.List<DorriRo.reportInformation> listOfInformation, int[] numberOfValidObservations, int[] requestID)
            {
                this.outerInstance = outerInstance;
                this.stateContext = stateContext;
                this.alias = alias;
                this.numOfAlias = numOfAlias;
                this.listOfInformation = listOfInformation;
                this.numberOfValidObservations = numberOfValidObservations;
                this.requestID = requestID;
            }

            public virtual void OnResponse(SelvaLix<DorriRo.reportInformation> response)
            {
                // Responses for other requests are ignored, and so is every response after myError
                // is set.
                if (requestID[0] == response.RequestId)
                {
                    if (!outerInstance.myError)
                    {
                        // Serialises the handlers of the same alias.
                        lock (listOfInformation)
                        {
                            if (response.ErrorResponse)
                            {
                                // Example: with 3 observations, one error response lowers the
                                // expected count to 2, and after two successful responses 2 == 2,
                                // so the alias is evaluated. If all three fail, the count reaches
                                // 0 with an empty list, the equality branch runs and the empty
                                // list leads to OnErrorResponse.
                                numberOfValidObservations[0]--;
                            }
                            else
                            {
                                listOfInformation.Add(response.ResponseData);
                            }

                            if (numberOfValidObservations[0] == listOfInformation.Count)
                            {
                                outerInstance.ReadReportInformation(stateContext, alias, listOfInformation);
                            }
                            else if (numberOfValidObservations[0] == 0)
                            {
                                outerInstance.OnErrorResponse(stateContext);
                            }

                            // Checked after every response, so the response that completes the
                            // last alias triggers OnSuccess.
                            if (outerInstance.myAliasToReport.Count == numOfAlias)
                            {
                                outerInstance.OnSuccess(stateContext);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Holds the extracted values for one alias until OnSuccess writes them.
        /// </summary>
        private class ReportInfo
        {
            private readonly ZEReportInfoState outerInstance;

            public System.Nullable<DateTime> mymin;
            public System.Nullable<DateTime> mymax;
            public string myInterval = "";
            public ReportInfo(ZEReportInfoState outerInstance, System.Nullable<DateTime> min, System.Nullable<DateTime> max, string interval)
            {
                this.outerInstance = outerInstance;
                mymin = min;
                mymax = max;
                myInterval = interval;
            }
        }
    }
}
