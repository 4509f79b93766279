using System;
using System.Windows;
using System.Windows.Media;

namespace UI.Common.Helpers
{
    /// <summary>Small helpers for the windows: visibility from a flag and look-ups in the visual tree.</summary>
    public static class GUIHelper
    {
        public static Visibility BoolToVisibility(this bool visible)
        {
            return visible ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>The first descendant of the given type, depth first, or null.</summary>
        public static T FindVisualChild<T>(DependencyObject parent) where T : DependencyObject
        {
            if (parent == null) return null;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                if (child is T found) return found;
                T inner = FindVisualChild<T>(child);
                if (inner != null) return inner;
            }
            return null;
        }

        /// <summary>The first descendant of the given type (and name, when one is given), or null.</summary>
        public static Visual GetDescendantByType(Visual element, Type type, string name = null)
        {
            if (element == null) return null;
            if (type.IsInstanceOfType(element) && (name == null || (element as FrameworkElement)?.Name == name))
                return element;
            (element as FrameworkElement)?.ApplyTemplate();
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                Visual found = GetDescendantByType(VisualTreeHelper.GetChild(element, i) as Visual, type, name);
                if (found != null) return found;
            }
            return null;
        }
    }
}
