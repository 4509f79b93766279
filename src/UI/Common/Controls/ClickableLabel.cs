/*
 * A label that a right-button click hides: any button press captures the mouse, and a right-button
 * release while it still holds capture and the pointer is over it sets it Hidden.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;

namespace UI.Common.Controls
{
    public class ClickableLabel : Label
    {
        public ClickableLabel()
            : base()
        {
            
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            this.CaptureMouse();
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);

            if (this.IsMouseCaptured)
            {
                this.ReleaseMouseCapture();

                if (this.IsMouseOver && e.ChangedButton == MouseButton.Right)
                {
                    this.Visibility = Visibility.Hidden;
                }
            }
        }
    }
}
