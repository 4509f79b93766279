// Stand-in for the VSTO ribbon runtime (Microsoft.Office.Tools.Ribbon, Microsoft.Office.Tools.Common;
// with Office's Microsoft.Office.Core.RibbonControlSize). Office is the host that loads the add-in,
// shows the ribbon and raises its events; no registry serves these assemblies. Only the members the
// ribbon (XL.Ribbon) calls: plain controls holding their properties, and the factory that makes them; and the
// host's calls into the ribbon: showing it (Load), clicking a control (Click) and closing it (Close).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace Microsoft.Office.Core
{
    public enum RibbonControlSize
    {
        RibbonControlSizeRegular = 0,
        RibbonControlSizeLarge = 1
    }
}

namespace Microsoft.Office.Tools.Ribbon
{
    public class RibbonControlEventArgs : EventArgs
    {
        public RibbonControlEventArgs(RibbonControl control) { Control = control; }
        public RibbonControl Control { get; }
    }

    public delegate void RibbonControlEventHandler(object sender, RibbonControlEventArgs e);

    public class RibbonUIEventArgs : EventArgs
    {
        public RibbonUIEventArgs(IRibbonUI ribbonUI) { RibbonUI = ribbonUI; }
        public IRibbonUI RibbonUI { get; }
    }

    public delegate void RibbonUIEventHandler(object sender, RibbonUIEventArgs e);

    /// <summary>The host's handle on the shown ribbon.</summary>
    public interface IRibbonUI
    {
        void InvalidateControl(string controlID);
    }

    public abstract class RibbonComponent : Component
    {
        public string Name { get; set; }
        public string Label { get; set; }
        /// <summary>The group or split button that holds this control.</summary>
        public RibbonComponent Parent { get; internal set; }
    }

    /// <summary>A container's controls; each added control gets the container as its Parent.</summary>
    public class RibbonControlList : System.Collections.ObjectModel.Collection<RibbonControl>
    {
        private readonly RibbonComponent myOwner;

        public RibbonControlList(RibbonComponent owner) { myOwner = owner; }

        protected override void InsertItem(int index, RibbonControl item)
        {
            item.Parent = myOwner;
            base.InsertItem(index, item);
        }
    }

    public abstract class RibbonControl : RibbonComponent
    {
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
    }

    public class RibbonButton : RibbonControl
    {
        public Image Image { get; set; }
        public string ScreenTip { get; set; }
        public bool ShowImage { get; set; }
        public Microsoft.Office.Core.RibbonControlSize ControlSize { get; set; }
        public event RibbonControlEventHandler Click;

        /// <summary>
        /// The host's click: Office raises Click only on a control that is enabled and visible, as are
        /// the group or split button holding it.
        /// </summary>
        public void PerformClick()
        {
            for (RibbonComponent c = this; c != null; c = c.Parent)
                if (c is RibbonControl rc && (!rc.Enabled || !rc.Visible))
                    return;
            Click?.Invoke(this, new RibbonControlEventArgs(this));
        }
    }

    public class RibbonSplitButton : RibbonButton
    {
        public RibbonSplitButton() { Items = new RibbonControlList(this); }
        public IList<RibbonControl> Items { get; }
    }

    public class RibbonSeparator : RibbonControl
    {
    }

    public class RibbonGroup : RibbonControl
    {
        public RibbonGroup() { Items = new RibbonControlList(this); }
        public IList<RibbonControl> Items { get; }
        public void SuspendLayout() { }
        public void ResumeLayout(bool performLayout) { }
        public void PerformLayout() { }
    }

    public class RibbonTab : RibbonControl
    {
        public IList<RibbonGroup> Groups { get; } = new List<RibbonGroup>();
        public void SuspendLayout() { }
        public void ResumeLayout(bool performLayout) { }
        public void PerformLayout() { }
    }

    /// <summary>Makes the ribbon's controls (VSTO hands one to each ribbon it creates).</summary>
    public class RibbonFactory
    {
        public RibbonTab CreateRibbonTab() => new RibbonTab();
        public RibbonGroup CreateRibbonGroup() => new RibbonGroup();
        public RibbonButton CreateRibbonButton() => new RibbonButton();
        public RibbonSplitButton CreateRibbonSplitButton() => new RibbonSplitButton();
        public RibbonSeparator CreateRibbonSeparator() => new RibbonSeparator();
    }

    /// <summary>A ribbon designed in the add-in; the host shows it and raises Load.</summary>
    public abstract class RibbonBase : Component
    {
        protected RibbonBase(RibbonFactory factory) { Factory = factory; }

        public RibbonFactory Factory { get; }
        /// <summary>Set by the host when it shows the ribbon.</summary>
        public IRibbonUI RibbonUI { get; set; }
        public string Name { get; set; }
        public string RibbonType { get; set; }
        public IList<RibbonTab> Tabs { get; } = new List<RibbonTab>();
        public event RibbonUIEventHandler Load;
        public event EventHandler Close;

        /// <summary>The host shows the ribbon: it hands over its handle and raises Load.</summary>
        public void OnLoad(IRibbonUI ribbonUI)
        {
            RibbonUI = ribbonUI;
            Load?.Invoke(this, new RibbonUIEventArgs(ribbonUI));
        }

        /// <summary>The host closes the ribbon (the add-in unloads): it raises Close.</summary>
        public void OnClose()
        {
            Close?.Invoke(this, EventArgs.Empty);
        }

        public void SuspendLayout() { }
        public void ResumeLayout(bool performLayout) { }
    }
}
