/*
 * A text box for search input that raises three bubbling routed events: Search when the search
 * icon border is clicked, AddItem when the add icon border is clicked while text is present, and
 * DelayedSearch after typing pauses. In Instant mode each text change restarts a DispatcherTimer,
 * so DelayedSearch fires once per pause rather than once per keystroke, and CancelDelayedSearch
 * suppresses the pending tick. The two icon borders and a ClickableLabel placeholder come from the
 * template and are found by name once it is applied. Both borders share one IsMouseLeftButtonDown
 * flag, so a click counts only when press and release happen without the pointer leaving the
 * border.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;

namespace UI.Common.Controls
{
    public class SearchTextBox : TextBox
    {
        public static DependencyProperty IsVisibleProgressBarProperty;
        public static DependencyProperty LabelTextProperty;
        public static DependencyProperty LabelTextColorProperty;
        public static DependencyProperty SearchModeProperty;

        /// <summary>
        /// HasText and IsMouseLeftButtonDown are read-only: the keys stay private so only this
        /// class can set them, while the public properties let the template trigger on them.
        /// </summary>
        private static DependencyPropertyKey HasTextPropertyKey;
        public static DependencyProperty HasTextProperty;

        private static DependencyPropertyKey IsMouseLeftButtonDownPropertyKey;
        public static DependencyProperty IsMouseLeftButtonDownProperty;

        public static DependencyProperty SearchEventTimeDelayProperty;

        /// <summary>
        /// All three events bubble, so handlers can be attached on any ancestor element as well as
        /// on the box itself.
        /// </summary>
        public static readonly RoutedEvent SearchEvent;
        public static readonly RoutedEvent DelayedSearchEvent;
        public static readonly RoutedEvent AddEvent;

        /// <summary>
        /// Debounce timer for DelayedSearch, created per instance in the constructor; its Interval
        /// follows SearchEventTimeDelay.
        /// </summary>
        private DispatcherTimer searchEventDelayTimer;
        /// <summary>
        /// Set by CancelDelayedSearch so the next tick raises nothing; cleared again by each text
        /// change that restarts the timer.
        /// </summary>
        private bool myIsDelayedSearchCanceled;

        static SearchTextBox()
        {
            IsVisibleProgressBarProperty = DependencyProperty.Register("IsVisibleProgressBar", typeof(Visibility),
                                                                       typeof(SearchTextBox),
                                                                       new UIPropertyMetadata(Visibility.Collapsed));

            LabelTextProperty = DependencyProperty.Register("LabelText", typeof(string), typeof(SearchTextBox));

            LabelTextColorProperty = DependencyProperty.Register("LabelTextColor", typeof(Brush), typeof(SearchTextBox));

            SearchModeProperty = DependencyProperty.Register("SearchMode", typeof(SearchMode), typeof(SearchTextBox),
                                                               new PropertyMetadata(SearchMode.Instant));

            HasTextPropertyKey = DependencyProperty.RegisterReadOnly("HasText", typeof(bool), typeof(SearchTextBox),
                                                                     new PropertyMetadata());
            HasTextProperty = HasTextPropertyKey.DependencyProperty;

            IsMouseLeftButtonDownPropertyKey = DependencyProperty.RegisterReadOnly("IsMouseLeftButtonDown",
                                                                                   typeof(bool), typeof(SearchTextBox),
                                                                                   new PropertyMetadata());
            IsMouseLeftButtonDownProperty = IsMouseLeftButtonDownPropertyKey.DependencyProperty;

            // The default delay is 500 ms; the change callback pushes new values into the
            // instance's timer.
            SearchEventTimeDelayProperty =
                DependencyProperty.Register("SearchEventTimeDelay", typeof(Duration), typeof(SearchTextBox),
                                            new FrameworkPropertyMetadata(new Duration(new TimeSpan(0, 0, 0, 0, 500)),
                                                                          OnSearchEventTimeDelayChanged));

            SearchEvent = EventManager.RegisterRoutedEvent("Search", RoutingStrategy.Bubble,
                                                           typeof(RoutedEventHandler), typeof(SearchTextBox));

            DelayedSearchEvent = EventManager.RegisterRoutedEvent("DelayedSearch", RoutingStrategy.Bubble,
                                                                  typeof(RoutedEventHandler), typeof(SearchTextBox));

            AddEvent = EventManager.RegisterRoutedEvent("AddItem", RoutingStrategy.Bubble,
                                                                  typeof(RoutedEventHandler), typeof(SearchTextBox));

            // Points the default style lookup at this type, so a theme style keyed on
            // SearchTextBox supplies the template with the named parts.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SearchTextBox),
                                                     new FrameworkPropertyMetadata(typeof(SearchTextBox)));
        }

        /// <summary>
        /// When false, text changes no longer start the timer, so typing does not raise
        /// DelayedSearch.
        /// </summary>
        public bool IsPopupEnabled { get; set; }

        public SearchTextBox()
        {
            IsPopupEnabled = true;

            searchEventDelayTimer = new DispatcherTimer();
            // Takes the value current at construction; later changes arrive through
            // OnSearchEventTimeDelayChanged.
            searchEventDelayTimer.Interval = SearchEventTimeDelay.TimeSpan;
            searchEventDelayTimer.Tick += OnSeachEventDelayTimerTick;
        }

        /// <summary>
        /// Only suppresses a tick that is already pending and does not stop the timer; the next
        /// text change clears the flag and starts a new wait.
        /// </summary>
        public void CancelDelayedSearch()
        {
            myIsDelayedSearchCanceled = true;
        }

        /// <summary>
        /// Stopping first makes the timer one-shot, giving one tick per restart from OnTextChanged.
        /// </summary>
        private void OnSeachEventDelayTimerTick(object o, EventArgs e)
        {
            searchEventDelayTimer.Stop();

            if (!myIsDelayedSearchCanceled)
            {
                myIsDelayedSearchCanceled = false;
                RaiseDelayedSearchEvent();
            }
        }

        /// <summary>
        /// The timer is stopped after the interval changes, so a search pending under the old delay
        /// is dropped; the next keystroke starts the new delay.
        /// </summary>
        private static void OnSearchEventTimeDelayChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            SearchTextBox tb = o as SearchTextBox;

            if (tb != null)
            {
                tb.searchEventDelayTimer.Interval = ((Duration) e.NewValue).TimeSpan;
                tb.searchEventDelayTimer.Stop();
            }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);

            HasText = Text.Length != 0;

            // The label only exists once the template is applied, so before that the lookup yields
            // null and is skipped. A label hidden by right-click shows again on the next change
            // that leaves the box empty.
            ClickableLabel cl = GetTemplateChild("LabelTextName") as ClickableLabel;

            if (cl != null)
            {
                if (HasText)
                {
                    cl.Visibility = Visibility.Hidden;
                }
                else
                {
                    cl.Visibility = Visibility.Visible;
                }
            }

            // Stopping and then starting resets the countdown: typing "abc" at 100 ms intervals
            // with the 500 ms default raises one DelayedSearch about 500 ms after the c.
            if (IsPopupEnabled && SearchMode == SearchMode.Instant)
            {
                searchEventDelayTimer.Stop();
                myIsDelayedSearchCanceled = false;
                searchEventDelayTimer.Start();
            }
        }

        /// <summary>
        /// Handlers are attached only to the borders the template defines; a template without a
        /// part simply lacks that click.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            Border iconBorder = GetTemplateChild("PART_SearchIconBorder") as Border;

            if (iconBorder != null)
            {
                iconBorder.MouseLeftButtonDown += IconBorder_MouseLeftButtonDown;
                iconBorder.MouseLeftButtonUp += IconBorder_MouseLeftButtonUp;
                iconBorder.MouseLeave += IconBorder_MouseLeave;
            }
            Border iconAddBorder = GetTemplateChild("PART_AddIconBorder") as Border;

            if (iconAddBorder != null)
            {
                iconAddBorder.MouseLeftButtonDown += IconAddBorder_MouseLeftButtonDown;
                iconAddBorder.MouseLeftButtonUp += IconAddBorder_MouseLeftButtonUp;
                iconAddBorder.MouseLeave += IconAddBorder_MouseLeave;
            }
        }

        private void IconBorder_MouseLeftButtonDown(object obj, MouseButtonEventArgs e)
        {
            IsMouseLeftButtonDown = true;
        }

        private void IconBorder_MouseLeftButtonUp(object obj, MouseButtonEventArgs e)
        {
            // A release with no prior press on this border raises nothing, for example a press
            // that began outside it or one cleared by MouseLeave.
            if (!IsMouseLeftButtonDown)  { return; }

            RaiseSearchEvent();

            IsMouseLeftButtonDown = false;
        }

        private void IconBorder_MouseLeave(object obj, MouseEventArgs e)
        {
            IsMouseLeftButtonDown = false;
        }

        private void IconAddBorder_MouseLeftButtonDown(object obj, MouseButtonEventArgs e)
        {
            IsMouseLeftButtonDown = true;
        }

        private void IconAddBorder_MouseLeftButtonUp(object obj, MouseButtonEventArgs e)
        {
            if (!IsMouseLeftButtonDown) { return; }

            // AddItem is raised only when the box holds text; the flag is cleared either way.
            if (HasText)
                RaiseAddEvent();
            IsMouseLeftButtonDown = false;
        }

        private void IconAddBorder_MouseLeave(object obj, MouseEventArgs e)
        {
            IsMouseLeftButtonDown = false;
        }

        /// <summary>
        /// In Instant mode Escape clears the text and skips the base handler. Clearing runs
        /// OnTextChanged, which shows the placeholder and restarts the timer. In other modes Escape
        /// is handled normally.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Escape && SearchMode == SearchMode.Instant)
            {
                this.Text = "";
                return;
            }

            base.OnKeyDown(e);
        }

        private void RaiseSearchEvent()
        {
            RoutedEventArgs eventArgs = new RoutedEventArgs(SearchEvent);
            this.RaiseEvent(eventArgs);
        }

        private void RaiseDelayedSearchEvent()
        {
            RoutedEventArgs eventArgs = new RoutedEventArgs(DelayedSearchEvent);
            this.RaiseEvent(eventArgs);
        }

        private void RaiseAddEvent()
        {
            RoutedEventArgs eventArgs = new RoutedEventArgs(AddEvent);
            this.RaiseEvent(eventArgs);
        }

        public event RoutedEventHandler Search
        {
            add { this.AddHandler(SearchEvent, value); }
            remove { this.RemoveHandler(SearchEvent, value); }
        }

        public event RoutedEventHandler DelayedSearch
        {
            add { this.AddHandler(DelayedSearchEvent, value); }
            remove { this.RemoveHandler(DelayedSearchEvent, value); }
        }

        public event RoutedEventHandler AddItem
        {
            add { this.AddHandler(AddEvent, value); }
            remove { this.RemoveHandler(AddEvent, value); }
        }

        public Visibility IsVisibleProgressBar
        {
            get { return (Visibility) GetValue(IsVisibleProgressBarProperty); }
            set { SetValue(IsVisibleProgressBarProperty, value); }
        }

        public string LabelText
        {
            get { return (string) GetValue(LabelTextProperty); }
            set { SetValue(LabelTextProperty, value); }
        }

        public bool WithoutDescriptionMode { get; set; }

        public Brush LabelTextColor
        {
            get { return (Brush) GetValue(LabelTextColorProperty); }
            set { SetValue(LabelTextColorProperty, value); }
        }

        public SearchMode SearchMode
        {
            get { return (SearchMode) GetValue(SearchModeProperty); }
            set { SetValue(SearchModeProperty, value); }
        }
        /// <summary>
        /// Reads and writes the border's Visibility directly, so it is not bindable and only works
        /// after the template is applied: before that the getter reports Collapsed and the setter
        /// does nothing.
        /// </summary>
        public Visibility PlusVisibility
        {
            get {
                Border iconb = GetTemplateChild("PART_AddIconBorder") as Border;
                if (iconb != null)  return iconb.Visibility;

                return Visibility.Collapsed;
            }
            set {
                Border iconb = GetTemplateChild("PART_AddIconBorder") as Border;
                if (iconb != null)  iconb.Visibility = value;
            }
        }
        /// <summary>
        /// Same pattern as PlusVisibility, for the search icon border.
        /// </summary>
        public Visibility SearchVisibility
        {
            get {
                Border iconb = GetTemplateChild("PART_SearchIconBorder") as Border;
                if (iconb != null)  return iconb.Visibility;

                return Visibility.Collapsed;
            }
            set {
                Border iconb = GetTemplateChild("PART_SearchIconBorder") as Border;
                if (iconb != null)  iconb.Visibility = value;
            }
        }

        public bool HasText
        {
            get { return (bool) GetValue(HasTextProperty); }
            // Writing through the private key is the only way to set a read-only dependency
            // property.
            private set { SetValue(HasTextPropertyKey, value); }
        }

        public Duration SearchEventTimeDelay
        {
            get { return (Duration) GetValue(SearchEventTimeDelayProperty); }
            set { SetValue(SearchEventTimeDelayProperty, value); }
        }

        public bool IsMouseLeftButtonDown
        {
            get { return (bool) GetValue(IsMouseLeftButtonDownProperty); }
            private set { SetValue(IsMouseLeftButtonDownPropertyKey, value); }
        }
    }
}
