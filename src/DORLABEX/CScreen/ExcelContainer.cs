namespace DORLABEX.CScreen
{
    using System;
    using System.Collections.Concurrent;
    using System.Linq;

    /// <summary>
    /// Class represents container for maintainance excel cells.
    /// </summary>
    public class ExcelContainer
    {
        /// <summary>
        /// Gets an instance of excel container.
        /// </summary>
        /// <returns>
        /// An instance of excel container.
        /// </returns>
        public static ExcelContainer Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// The instance is created when the type is first used, so every caller shares one cell
        /// registry for the process.
        /// </summary>
        private static readonly ExcelContainer _instance = new ExcelContainer();

        /// <summary>
        /// Represents an excel cell location where the <c>CScreen.API</c> function was called.
        /// </summary>
        public class ExcelCell
        {
            /// <summary>
            /// Gets a name of a workbook.
            /// </summary>
            /// <returns>
            /// A name of a workbook.
            /// </returns>
            public string WorkbookName
            {
                get { return _workbookName; }
            }

            private readonly string _workbookName;

            /// <summary>
            /// Gets a name of a worksheet.
            /// </summary>
            /// <returns>
            /// A name of a worksheet.
            /// </returns>
            public string Worksheet
            {
                get { return _worksheet; }
            }

            private readonly string _worksheet;

            /// <summary>
            /// Gets a cell address in worksheet.
            /// </summary>
            /// <returns>
            /// A cell address in worksheet.
            /// </returns>
            public string CellAddress
            {
                get { return _cellAddress; }
            }

            private readonly string _cellAddress;

            /// <summary>
            /// Initializes a new instance of the <see cref="ExcelCell"/> class.
            /// </summary>
            public ExcelCell(string workbookName, string worksheet, string cellAddress)
            {
                _workbookName = workbookName;
                _worksheet = worksheet;
                _cellAddress = cellAddress;
            }

            /// <summary>
            /// The hash joins the three parts with commas, so cells whose names contain commas can
            /// hash alike; Equals still compares each part, so they remain distinct keys.
            /// </summary>
            public override int GetHashCode()
            {
                return $"{_workbookName},{_worksheet},{_cellAddress}".GetHashCode();
            }

            public override bool Equals(object obj)
            {
                var excel = obj as ExcelCell;
                if (excel == null)
                {
                    return false;
                }

                // Names are compared ordinally and case-sensitively, so two spellings of one sheet
                // that differ only by case are separate cells.
                return _workbookName == excel._workbookName && _worksheet == excel._worksheet && _cellAddress == excel._cellAddress;
            }
        }

        private readonly ConcurrentDictionary<ExcelCell, object> _excels = new ConcurrentDictionary<ExcelCell, object>();
        private readonly ConcurrentDictionary<ExcelCell, long> _registrationOrder = new ConcurrentDictionary<ExcelCell, long>();
        private long _registrations;

        private ExcelContainer() { }

        /// <summary>
        /// Registers a new excel cell.
        /// </summary>
        /// <param name="workbookName">A workbook name.</param>
        /// <param name="worksheet">A worksheet name.</param>
        /// <param name="cellAddress">A cell address.</param>
        /// <param name="parameter">A associated object.</param>
        /// <returns>A registered excel cell.</returns>
        public ExcelCell Register(string workbookName, string worksheet, string cellAddress, object parameter = null)
        {
            var excel = new ExcelCell(workbookName, worksheet, cellAddress);
            // Registering the same cell again replaces its parameter. With no parameter, the cell
            // itself is stored, so TryGetParameter<ExcelCell> still finds it.
            _excels[excel] = parameter ?? excel;
            _registrationOrder[excel] = System.Threading.Interlocked.Increment(ref _registrations);
            return excel;
        }

        /// <summary>
        /// Unregisters an excel cell.
        /// </summary>
        /// <param name="excel">An excel cell to unregister.</param>
        public void Unegister(ExcelCell excel)
        {
            if (excel != null)
            {
                object obj;
                _excels.TryRemove(excel, out obj);
                long order;
                _registrationOrder.TryRemove(excel, out order);
            }
        }

        /// <summary>
        /// Gets a last registered cell without removing them.
        /// </summary>
        /// <returns>
        /// A last registered cell if there is any; otherwise <c>null</c>.
        /// </returns>
        public ExcelCell Peek()
        {
            // ConcurrentDictionary does not keep insertion order, so each cell's registration
            // number is kept and the highest one is the most recently registered cell.
            return _registrationOrder.OrderBy(x => x.Value).LastOrDefault().Key;
        }

        /// <summary>
        /// Gets all registered cells.
        /// </summary>
        public System.Collections.Generic.IEnumerable<ExcelCell> GetAll()
        {
            // The reversed order is an unordered key snapshot, so callers must not rely on
            // registration order.
            return _excels.Keys.Reverse();
        }

        /// <summary>
        /// Gets an associated parameter for specified excel cell.
        /// </summary>
        /// <typeparam name="T">The type of the parameter.</typeparam>
        /// <param name="workbookName">A workbook name.</param>
        /// <param name="worksheet">A worksheet name.</param>
        /// <param name="cellAddress">A cell address.</param>
        /// <param name="value">An associated value or <c>null</c> if association does not exist.</param>
        /// <returns>
        /// <c>true</c> if associatation does exist; otherwise <c>false</c>.
        /// </returns>
        public bool TryGetParameter<T>(string workbookName, string worksheet, string cellAddress, out T value) where T : class
        {
            var excel = new ExcelCell(workbookName, worksheet, cellAddress);
            object parameter;
            if (_excels.TryGetValue(excel, out parameter))
            {
                // If the stored object is not of type T, this returns false even though the cell
                // is registered.
                value = parameter as T;
                return value != null;
            }

            value = null;
            return false;
        }
    }
}
