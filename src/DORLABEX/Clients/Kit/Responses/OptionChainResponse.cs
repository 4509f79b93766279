/*
 * Returns the list of option chain names for a request, optionally narrowed to a single entry
 * chosen by the cut-off number parsed from the request's search string. Skip and Count are
 * computed lazily on first use and cached, and the value setter applies them before storing the
 * strings.
 */
using CU.ShMem;
using DORLABEX.Clients.Common.Responses;
using DORLABEX.Clients.Kit.Requests;
using DORLABEX.Common.DLValues;
using DORLABEX.Common.Helpers;
using DORLABEX.ConnectionManager.Factory.Kit;
using System.Collections.Generic;
using System.Linq;

namespace DORLABEX.Clients.Kit.Responses
{
    public class OptionChainResponse : OptionBoardResponse<TStringArray>
    {
        #region Overrides of OptionBoardResponse<TStringArray>

        protected override EOBLinkType? UnderlierType => null;
        protected override EOBLinkType Type => EOBLinkType.EOBLTChain;

        /// <summary>
        /// Returns -1 when no cut-off applies, and the setter then leaves the sequence unskipped
        /// and untrimmed.
        /// </summary>
        private int Skip
        {
            get
            {
                if (!_skip.HasValue)
                    Initialize();

                return _skip.GetValueOrDefault(-1);
            }
        }

        private int Count
        {
            get
            {
                if (!_count.HasValue)
                    Initialize();

                return _count.GetValueOrDefault(-1);
            }
        }

        protected override object ObjValue
        {
            get { return null; }
            set
            {
                // A value that is not a string sequence stores an empty array but still sets OK
                // status.
                IEnumerable<string> g = value as IEnumerable<string>;
                if (g != null)
                {
                    int skip = Skip;
                    if (skip > 0)
                    {
                        g = g.Skip(skip);
                    }

                    int count = Count;
                    if (count >= 0)
                    {
                        g = g.Take(count);
                    }
                }

                // The existing array is cleared and refilled rather than replaced, so the same
                // Value instance is kept.
                if (Value == null)
                    Value = SMValueFactory.Instance.ConstructStringArray(g ?? Enumerable.Empty<string>());
                else
                {
                    Value.Clear();
                    if (g != null)
                        Value.AppendRange(g);
                }

                SetOKStatus();
            }
        }

        #endregion

        internal OptionChainResponse(OptionChainRequest request, IKitConnector dp)
            : base(request, dp)
        {
        }

        private void Initialize()
        {
            string searchString = base.Request.SearchString;
            if (!string.IsNullOrWhiteSpace(searchString))
            {
                SymbolParser.ParseChain(searchString, out var _, out var cutOffs);
                // A cut-off of n keeps only the n-th chain; for example, 3 skips 2 and takes 1.
                if (cutOffs > 0)
                {
                    _skip = cutOffs - 1;
                    _count = 1;
                    return;
                }
            }

            // Both fields are set to -1 rather than left null, so Initialize runs only once.
            _skip = (_count = -1);
        }

        private int? _skip;
        private int? _count;
    }
}
