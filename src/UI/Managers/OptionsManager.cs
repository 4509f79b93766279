/*
 * Requests option chains through a BaseManager subclass, with a flag that selects stock options.
 * The flag is given to the constructor and copied into the request parameters once they are
 * created. Before retrieval, it decides how the symbol root alias is translated. Default values
 * from a key-value dictionary fill the title, row count, rates and price fields. The static
 * Execute builds a manager whose flag matches the request.
 */
using System;
using System.Collections.Generic;
using CU.Core.Test;
using CU.ShMem;
using CU.WPF;
using DORLABEX.Base;
using DORLABEX.Common;
using UI.Common.Data;
using UI.Common.Services;
using UI.Options;
using XL.Services;

namespace UI.Managers
{
    public class OptionsManager : BaseManager<UI.Options.Options, OptionsXL, XLOptionsParams, XLOptionsParamsView, TVarView>
    {
        private bool _isStockOption;

        public OptionsManager() : base("OptionsDefaultParams.json", FieldType.Quotes )
        {
        }

        /// <summary>
        /// A call with no arguments binds to the parameterless constructor, so _isStockOption stays
        /// false. This overload is reached only with an explicit argument.
        /// </summary>
        public OptionsManager( bool isStockOption = false) : this()
        {
            _isStockOption = isStockOption;
        }

        protected override void DoAfterParametersCreated(XLOptionsParams parameters)
        {
            // Copies the constructor flag so the request parameters and translateAliasesInRequest
            // see the same stock-option setting.
            parameters.IsStockOption.Set(_isStockOption);
        }

        protected override void ReadDefaultParams(Dictionary<string, object> values, XLOptionsParams parameters)
        { 
            object val;
            if (values.TryGetValue("Title", out val))
            {
                parameters.Title.Set(val);
            }
            if (values.TryGetValue("UseDefaultBSParameters", out val))
            {
                parameters.UseDefaultBSParameters.Set(val);
            }
            // The RowCount key maps to NumberOfDisplayedOptions, and the two rates are converted
            // to double. The remaining keys are passed through unconverted.
            if (values.TryGetValue("RowCount", out val))
            {
                parameters.NumberOfDisplayedOptions.Set(Convert.ToInt32(val));
            }
            if (values.TryGetValue("InterestRate", out val))
            {
                parameters.InterestRate.Set(Convert.ToDouble(val));
            }
            if (values.TryGetValue("DividendRate", out val))
            {
                parameters.DividendRate.Set(Convert.ToDouble(val));
            }
            if (values.TryGetValue("UnderlyingPrice", out val))
            {
                parameters.UnderlyingPriceField.Set(val);
            }
            if (values.TryGetValue("OptionsPrice", out val))
            {
                parameters.OptionPriceField.Set(val);
            }
        }

        protected override void DoBeforeRetrieveData()
        {
            translateAliasesInRequest();
            UsageTrackingManager.Enqueue(_params.GetView(), _isRefreshMode);
        }

        private void translateAliasesInRequest()
        {
            try
            {
                // The two branches differ only in the second GetAliasTranslation argument: false
                // for stock options, true otherwise. A blank SymbolRoot skips translation in both.
                if (_params.IsStockOption.Value)
                {
                    if (!string.IsNullOrWhiteSpace(_params.SymbolRoot.Value))
                    {
                        IList<string> res = CommonUIDataService.Instance.GetAliasTranslation(new string[] { _params.SymbolRoot.Value }, false);
                        // The comparison ignores case, so a translation that differs only in case
                        // changes nothing. Otherwise every occurrence of the old root in Symbol is
                        // replaced case-sensitively: root ABC translated to XYZ turns ABC-C100
                        // into XYZ-C100.
                        if (string.Compare(_params.SymbolRoot.Value, res[0], true) != 0)
                        {
                            string oldValue = _params.SymbolRoot.Value;

                            _params.SymbolRoot.Value = res[0];

                            if (!string.IsNullOrWhiteSpace(_params.Symbol.Value))
                            {
                                _params.Symbol.Value = _params.Symbol.Value.Replace(oldValue, _params.SymbolRoot.Value);
                            }
                        }
                    }
                }
                else
                {
                    if (!string.IsNullOrWhiteSpace(_params.SymbolRoot.Value))
                    {
                        IList<string> res = CommonUIDataService.Instance.GetAliasTranslation(new string[] { _params.SymbolRoot.Value }, true);
                        if (string.Compare(_params.SymbolRoot.Value, res[0], true) != 0)
                        {
                            string oldValue = _params.SymbolRoot.Value;

                            _params.SymbolRoot.Value = res[0];

                            if (!string.IsNullOrWhiteSpace(_params.Symbol.Value))
                            {
                                _params.Symbol.Value = _params.Symbol.Value.Replace(oldValue, _params.SymbolRoot.Value);
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }
        
        public static bool Execute(ref string statusText, TestResultRecord dstMatrix, XLOptionsParams rq, int toutMs)
        {
            // The manager takes its stock-option flag from the request, so alias translation uses
            // the matching mode.
            using (OptionsManager man = new OptionsManager( rq.IsStockOption.Value))
            {
                TestResultRecord.Current = dstMatrix;
                bool result = man.GetResultMatrix(ref statusText, dstMatrix, rq, toutMs);
                TestResultRecord.Current = null;
                return result;
            }
        }
    }
}
