/*
 * Shows log lines in a WinForms ListView with optional colour filters. Append and Clear may run on
 * any thread; they update a full history list and a pending queue under lock(this). A 100 ms timer
 * tick on the UI thread passes pending lines through ApplyFilter into the control. SetFilter swaps
 * the filter rows and rebuilds the view from the history, so new filters apply to lines already
 * shown. FilterLoggerRow holds one filter's text, mode, colours and checked state, reports some
 * edits through INotifyPropertyChanged, and reads and writes itself as XML.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;

namespace DradaVo.Core.Logging
{
    // custom targets

    public class RFLogTarget_ListView : ILogTarget, IDisposable
    {
        bool myPendingClear = false;
        bool myAutoRegister;
        ListView myListView = null;
        Timer myTimer = null;

        /// <summary>
        /// Every line since the last Clear, used by GetText and SetFilter; it grows until Clear.
        /// </summary>
        List<string> myItems = new List<string>();
        /// <summary>
        /// Lines not yet shown; each line sits in both lists until the next tick drains this one.
        /// </summary>
        List<string> myPendingItems = new List<string>();
        /// <summary>
        /// Starts empty, so lines are shown unfiltered until SetFilter supplies rows.
        /// </summary>
        private ObservableCollection<FilterLoggerRow> myFilters = new ObservableCollection<FilterLoggerRow>();

        public RFLogTarget_ListView(ListView lv, bool autoRegister = true)
        {
            myListView = lv;
            myAutoRegister = autoRegister;
            initTimer();

            if(myAutoRegister)
            {
                RFLogger.Instance.AddLogTarget(this);
            }
        }

        /// <summary>
        /// Queued lines are not shown after this; only registration and the timer are torn down.
        /// </summary>
        public void Dispose()
        {
            RFLogger.Instance.RemoveLogTarget(this);
            deinitTimer();
        }

        public bool IsLogging { get { return myListView != null; } }

        public void Append(string line)
        {
            lock(this)
            {
                myPendingItems.Add(line);
                myItems.Add(line);
            }
        }

        public void Append(string[] lines)
        {
            lock(this)
            {
                myPendingItems.AddRange(lines);
                myItems.AddRange(lines);
            }
        }

        /// <summary>
        /// Empties both lists and defers the control clear to the next tick on the UI thread.
        /// </summary>
        public void Clear()
        {
            lock(this)
            {
                myItems.Clear();
                myPendingItems.Clear();
                myPendingClear = true;
            }
        }

        /// <summary>
        /// Built from the history, so it includes queued lines and lines hidden by filters, without
        /// colours.
        /// </summary>
        public string GetText()
        {
            StringBuilder sb = new StringBuilder();
            lock(this)
            {
                foreach(var it in myItems)
                {
                    sb.AppendLine(it);
                }
            }
            return sb.ToString();
        }


        void initTimer()
        {
            myTimer = new Timer();
            myTimer.Interval = 100;
            myTimer.Tick += OnGuiTimer;
            myTimer.Start();
        }

        void deinitTimer()
        {
            if(myTimer != null)
            {
                myTimer.Stop();
                myTimer.Dispose();
                myTimer = null;
            }
        }

        /// <summary>
        /// The clear runs before the adds so lines appended after a Clear survive it.
        /// </summary>
        void OnGuiTimer(object sender, EventArgs e)
        {
            lock(this)
            {
                if(myPendingClear)
                {
                    myListView.Items.Clear();
                    myPendingClear = false;
                }


                if(myPendingItems.Count > 0)
                {
                    foreach(string it in myPendingItems)
                    {
                        ApplyFilter(it);
                    }
                    myPendingItems.Clear();
                }
            }
        }


        /// <summary>
        /// Returns the live collection, not a copy; edits affect lines added on later ticks, while
        /// rows already shown keep their look until SetFilter rebuilds them.
        /// </summary>
        public ObservableCollection<FilterLoggerRow> GetFilter()
        {
            return myFilters;
        }

        /// <summary>
        /// Touches the ListView directly, so it belongs on the UI thread like the tick. The history
        /// replay already shows pending lines, so they are dropped here; keeping them would show
        /// them twice.
        /// </summary>
        public void SetFilter(ObservableCollection<FilterLoggerRow> filters)
        {
            lock(this)
            {
                myFilters = filters;
                myListView.Items.Clear();
                foreach(var item in myItems)
                {
                    ApplyFilter(item);
                }
                myPendingItems.Clear();
            }
        }

        /// <summary>
        /// Three cases: no rows adds the plain string; rows but none checked adds a plain item with
        /// default colours; otherwise only matching checked rows add items.
        /// </summary>
        private void ApplyFilter(string str)
        {
            if(myFilters.Count < 1)
            {
                myListView.Items.Add(str);
                return;
            }

            if(myFilters != null && myFilters.Count > 0 && myFilters.Where(it => it.Checked).Any())
            {
                // Each matching row adds its own coloured copy, so a line matching two rows shows
                // twice and a line matching none is hidden; only checked rows are applied.
                foreach(var filter in myFilters)
                {
                    if(filter.Checked && filter.CheckFilter(str))
                    {
                        var newItem = new ListViewItem();
                        newItem.BackColor = filter.Background;
                        newItem.ForeColor = filter.Foreground;
                        newItem.Text = str;
                        myListView.Items.Add(newItem);
                    }
                }
            }
            else
            {
                var item = new ListViewItem();
                item.Text = str;
                myListView.Items.Add(item);
            }
        }

        /// <summary>
        /// Include keeps lines that contain the row's text, Exclude keeps lines that do not.
        /// </summary>
        public enum EFilterLoggerType
        {
            Include = 0,
            Exclude = 1
        }

        /// <summary>
        /// One filter row; only Content, BoundValue and IsInEditMode raise PropertyChanged, and
        /// only when their value actually changes.
        /// </summary>
        public class FilterLoggerRow : INotifyPropertyChanged
        {
            /// <summary>
            /// Defaults: white on white, Include, unchecked.
            /// </summary>
            public FilterLoggerRow()
            {
                Foreground = Background = Color.White;
                FilterType = EFilterLoggerType.Include;
            }

            private string myContent;
            public string Content
            {
                get { return myContent; }
                set
                {
                    if(myContent != value)
                    {
                        myContent = value;
                        OnPropertyChanged("Content");
                    }
                }
            }

            public EFilterLoggerType FilterType { get; set; }
            public bool Checked { get; set; }
            public Color Foreground { get; set; }
            public Color Background { get; set; }

            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// Case-sensitive substring test. With Content "ERR", "ERR: disk" passes an Include row
            /// and fails an Exclude row.
            /// </summary>
            public bool CheckFilter(string s)
            {
                var keep = false;
                switch(FilterType)
                {
                    case EFilterLoggerType.Include:
                        // A null Content is treated as an empty string.
                        if(s.Contains(Content ?? string.Empty))
                            keep = true;
                        break;
                    case EFilterLoggerType.Exclude:
                        // Every line contains the empty string, so an Include row without content
                        // matches everything and an Exclude row matches nothing.
                        if(!s.Contains(Content ?? string.Empty))
                            keep = true;
                        break;
                }
                return keep;
            }

            public override string ToString()
            {
                // Null when Content was never set.
                return Content;
            }

            /// <summary>
            /// Appends one FilterLoggerRow child to parentElement and returns it; the type is
            /// stored by enum name, colours as HTML strings such as "#FF0000" or a known colour
            /// name, and Checked as true or false.
            /// </summary>
            public XElement Serialize(XElement parentElement)
            {
                var fltElement = new XElement("FilterLoggerRow");
                fltElement.Add(new XElement("Content", Content));
                fltElement.Add(new XElement("Type", FilterType));
                fltElement.Add(new XElement("Foreground", ColorTranslator.ToHtml(Foreground)));
                fltElement.Add(new XElement("Background", ColorTranslator.ToHtml(Background)));
                fltElement.Add(new XElement("Checked", Checked));
                parentElement.Add(fltElement);
                return fltElement;
            }

            /// <summary>
            /// Returns a default row when the element has another name, and each missing child
            /// keeps its default. An unknown type name makes Enum.Parse throw; an unreadable
            /// Checked value asserts and leaves the row unchecked.
            /// </summary>
            public static FilterLoggerRow Deserialize(XElement categoryElement)
            {
                var res = new FilterLoggerRow();

                if(categoryElement.Name != "FilterLoggerRow")
                    return res;

                var cntElement = categoryElement.Element("Content");
                if(cntElement != null)
                {
                    res.Content = (string)cntElement;
                }

                var tpeElement = categoryElement.Element("Type");
                if(tpeElement != null)
                {
                    res.FilterType = (EFilterLoggerType)Enum.Parse(typeof(EFilterLoggerType), (string)tpeElement);
                }

                var fgElement = categoryElement.Element("Foreground");
                if(fgElement != null)
                {
                    res.Foreground = ColorTranslator.FromHtml((string)fgElement);
                }

                var bgElement = categoryElement.Element("Background");
                if(bgElement != null)
                {
                    res.Background = ColorTranslator.FromHtml((string)bgElement);
                }

                var chkElement = categoryElement.Element("Checked");
                if(chkElement != null)
                {
                    var isChecked = false;
                    if(bool.TryParse((string)chkElement, out isChecked))
                    {
                        res.Checked = isChecked;
                    }
                    else
                    {
                        RFDebug.Assert(false);
                    }
                }
                return res;
            }

            private void OnPropertyChanged(string propertyName)
            {
                if(PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }

            private int m_BoundValue;

            public int BoundValue
            {
                get { return m_BoundValue; }
                set
                {
                    if(m_BoundValue != value)
                    {
                        m_BoundValue = value;
                        OnPropertyChanged("BoundValue");
                    }
                }

            }

            private bool myIsInEditMode;

            public bool IsInEditMode
            {
                get { return myIsInEditMode; }
                set
                {
                    if(myIsInEditMode != value)
                    {
                        myIsInEditMode = value;
                        OnPropertyChanged("IsInEditMode");
                    }
                }

            }

        }
    }
}
