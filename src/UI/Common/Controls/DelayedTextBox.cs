using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace UI.Common.Controls
{
    /// <summary>
    /// A text box that raises DelayedTextChanged once the text has stopped changing for Delay, so a
    /// search runs once per pause in typing rather than once per key.
    /// </summary>
    public class DelayedTextBox : TextBox
    {
        private readonly DispatcherTimer timer;

        public DelayedTextBox()
        {
            timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(500) };
            timer.Tick += (s, e) =>
            {
                timer.Stop();
                DelayedTextChanged?.Invoke(this, EventArgs.Empty);
            };
        }

        public event EventHandler DelayedTextChanged;

        public TimeSpan Delay
        {
            get { return timer.Interval; }
            set { timer.Interval = value; }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            timer.Stop();
            timer.Start();
        }
    }
}
