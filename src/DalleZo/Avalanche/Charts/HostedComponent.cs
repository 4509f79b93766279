using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;

using CommonUtility;

namespace DalleZo.Avalanche.Charts {
	/// <summary>
	/// Abstract base class for all GUI components that shall be inserted and managed
	/// by a ComponentHost. 
	/// Contains the API for navigation and rendering.
	/// </summary>
	public abstract class HostedComponent : IDisposable {

		/// <summary>
		/// Set only by OnDisposed, not by Dispose.
		/// </summary>
		private bool amIDisposed = false;
		/// <summary>
		/// Nesting depth of SuspendLayout calls; layout counts as suspended while this is above
		/// zero.
		/// </summary>
		private int myLayoutSuspensionCount = 0;
		private bool myLayoutDependsOnChildren = false;
		private readonly ComponentHost myHost;
		
		/// <summary> 
		/// This method allows to use a HostedComponent as a simple hosted UI component.
		/// When using the render method, the graphics and profiling services are available (but not used).
		/// You have to be extremely careful when using this way of rendering: The class using a Render 
		/// method has to make sure that it is calling the Render method explicitly whenever the 
		/// surroundings change which do influence the consumed space of that Render call.
		/// </summary>
		public abstract void Render(Graphics g, RenderingContext context);

		/// <summary>
		///  Exact visualization and behaviour of a HostedComponent
		///  depend on the host the HostedComponent currently resides in.
		/// </summary>
		protected bool RepaintOnFocusChange = true;
		
		/// <summary>
		/// The host must not be null. The component registers itself as the host's component, and
		/// the host cannot be replaced afterwards.
		/// </summary>
		public HostedComponent(ComponentHost host) {
			Param.Check(host != null);
			myHost = host;
			myHost.HostedComponent = this;
		}
		
		/// <summary>
		/// This method must be called by any derived class
		/// that overrides this method. 
		/// </summary>
		public virtual void OnDisposed() {
			amIDisposed = true;
		}
				
		/// <summary>
		///  Tells the component to select the next control if selectable
		/// </summary>
		public void SelectNextControl() {
			Host.SelectNextControl();
		}
		
		/// <summary>
		///  Tells the component to select the previous control if selectable
		/// </summary>
		public void SelectPreviousControl() {
			Host.SelectPreviousControl();
		}
		
		public void PerformLayout() {
			Host.PerformLayout();
		}

		/// <summary>
		/// Only disposes the host; IsDisposed turns true when OnDisposed runs.
		/// </summary>
		public void Dispose() {
			Host.Dispose();
		}
		
		public bool IsDisposed {
		  get {
			return amIDisposed;
		  }
		}
		
		/// <summary>
		///  Provides access to the "parent" component's ComponentHost. May be null.
		///  (We cannot return the "parent" component itself here because only the
		///  ComponentHost knows which HostedComponent is located "over" this component.)
		/// </summary>
		public ComponentHost Host
		{
			get
			{
				return myHost;
			}
		}
		
		/// <summary>
		///  Provides access to the "parent" component. May be null.
		/// </summary>
		public HostedComponent Parent
		{
			get
			{
				// Null when the host has no parent, so callers of Parent must expect null at the
				// root.
				ComponentHost parentInfo = myHost.GetParent();
				if (parentInfo == null) return null;
				return parentInfo.HostedComponent;
			}
		}

		/// <summary>
		///  Determines whether the component should be part of the automatic tabbing loop.
		/// </summary>
		public bool TabStop
		{
			get { return myHost.TabStop; }
			set { myHost.TabStop = value; }
		}
		
		public bool Selectable
		{
			get
			{
				return myHost.Selectable;
			}
			set
			{
				myHost.Selectable = value;
			}
		}
		
		/// <summary>
		///  Returns whether the component (or any of its children) has focus or not.
		/// </summary>
		public bool Focused
		{ 
			get { return myHost.Focused; }
		}
		
		/// <summary>
		///  Tries to transfer the focus to the component.
		///  To have that actually happen, the component must be selectable and 
		///  we must be within an active form.
		/// </summary>
		public bool Focus()
		{ 
			return myHost.Focus(); 
		}
		
		/// <summary>
		///  Determines the tab sorting order within hosted component's
		///  parent container.
		/// </summary>
		public int TabIndex
		{
			get { return myHost.TabIndex; }
			set { myHost.TabIndex = value; }
		} 

		/// <summary> 
		/// Invalidation needs to be called only on the component to 
		/// invalidate. Invalidation includes repaint.
		/// </summary>
		public void Invalidate() {
			// Passing true invalidates the children as well. Invalidated subscribers are notified
			// after the host call.
			Host.InvalidateContents(true);
			if (Invalidated != null) Invalidated();
		}
		
		/// <summary>
		/// Unlike the other two overloads, this one does not raise Invalidated.
		/// </summary>
		public void Invalidate(Rectangle rect) {
			Host.InvalidateContents(rect);
		}

		/// <summary>
		///  Repaints the component: that is, invalidate the component's own
		///  area, but not of its children (if any).
		/// </summary>
		/// <remarks>
		///  This should not normally be called from client code unless there is
		///  some specific reason we need a repaint of the own component only that
		///  won't adversely affect any child components. 
		///  It should be used only when there is an external 
		///  condition that changed and which we know to only affect the appearance of the
		///  own component but to not affect the appearance of any child.
		/// </remarks>
		public void InvalidateSelfOnly()
		{
			// Passing false limits invalidation to this component's own area; Invalidated is still
			// raised.
			Host.InvalidateContents(false);
			if (Invalidated != null) Invalidated();
		}
		
		/// <summary>
		///  Forces an immediate refresh (Paint event handling) of the
		///  component and all child components.
		///  This should normally not be called by client code, but after a 
		///  Invalidate has been handled by the component.
		/// </summary>
		public void Update()
		{
			Host.Update();
		}
		
		/// <summary>
		///  Converts the specified screen point to a client point.
		/// </summary>
		public Point PointToClient(Point p)
		{
			return Host.PointToClient(p);
		}		

		/// <summary>
		///  client code can subscribe to this event to be informed whenever this component becomes invalidated
		///  by our client code.
		/// </summary>
		public event MethodInvoker Invalidated;

		/****************************************************************************
		 *
		 *  Layout and size
		 *  
		 ***************************************************************************/

		/// <summary>
		/// Recomputes the location and size of the hosted control
		/// <para> 
		/// Also this signals that there was a change with the size of the component. This may be necessary 
		/// for component that have their size intentionally set to defaults depending on surroundings, like 
		/// StudyContainers. They may also have been deliberately hidden which would actually make this 
		/// sensible for all components.
		/// </para>
		/// <para>The update happens recursively from the root component down to all its children.</para>
		/// </summary>
		public virtual void DoLayout(Graphics g, RenderingContext c) {}
		
		/// <summary>
		///  update layout of all children
		/// </summary>
		public void DoLayoutWithChildren(Graphics g, RenderingContext c)
		{
			// Each component lays itself out before its children, which follow recursively in the
			// order they were added.
			DoLayout(g, c);
			for ( int i=0; i<myChildren.Count; i++ ) {
				((HostedComponent)myChildren[i]).DoLayoutWithChildren(g, c);
			}
		}

		/// <summary>
		/// Calls nest. After two SuspendLayout calls and one ResumeLayout, layout is still
		/// suspended.
		/// </summary>
		public virtual void SuspendLayout()
		{
			myLayoutSuspensionCount++;
		}
		
		public virtual void ResumeLayout()
		{
			// Every ResumeLayout must match an earlier SuspendLayout; a surplus call fails the
			// check.
			Param.Check(myLayoutSuspensionCount > 0);
			myLayoutSuspensionCount--;
		}
		
		// Checks if layout updates are currently suspended for the component
		public virtual bool IsLayoutSuspended()
		{
			return myLayoutSuspensionCount > 0;
		}
		
		// hosted components that inherit from panel need to keep their own list of logical 
		// children components; this needs to be known by that component
		private ArrayList myChildren = new ArrayList(); 
		
		/// <summary>
		/// Adding the same child twice is rejected. The logical list and the host tree are updated
		/// together so they stay in step.
		/// </summary>
		protected void AddChild(HostedComponent c) {
			Param.NotNull(c);
			Param.NotPartOf(myChildren, c);
			myChildren.Add(c);
			myHost.AddChild(c.Host);
		}
		
		/// <summary>
		/// The child must already be in the list, and it is removed from both the list and the host
		/// tree.
		/// </summary>
		protected void RemoveChild(HostedComponent c) {
			Param.NotNull(c);
			Param.PartOf(myChildren, c);
			myChildren.Remove(c);
			myHost.RemoveChild(c.Host);
		}

		public bool LayoutDependsOnChilderen {
			get {
				return myLayoutDependsOnChildren;
			} set {
				myLayoutDependsOnChildren = value;
			} 
		}

		/// <summary> 
		/// Invalidates the layout of this hosted component. 
		/// If the component is hosted inside a container (like a StudyContainer or ChartArea) and the current 
		/// layout depends on the layout of the children, the Layout of the parent will be invalidated also, by 
		/// delegating the call upwards. A side effect of this is, that the relative changes within the designed 
		/// view 
		/// will automatically be updated. Working with a snapshot or a print drawer does not guarantee that 
		/// changing the viewport will result in such an update. In these cases, you need to invalidate yourself, 
		/// which propagates the call till this method and to the upper container.
		/// <para>
		/// Setting a new size on a StudyContainer or another component hosted in a container config
		/// </para>
		/// </summary>
		public void InvalidateLayout() {
			// Climbs while the parent's layout depends on its children, and only the last
			// component reached has its host invalidated. With A over B over C, where only B
			// depends on its children, a call on C invalidates B's host.
			if (Parent != null && Parent.LayoutDependsOnChilderen) {
				Parent.InvalidateLayout();
			} else {
				myHost.InvalidateLayout();
			}
		}

		/// <summary>
		///  returns true if the child is part of the form which is currently active
		/// </summary>
		public bool IsPartOfActiveForm() {
			return myHost.IsPartOfActiveForm();
		}
		
		/// <summary>
		///  Gets or sets the mouse cursor currently used by the component.
		/// </summary>
		public Cursor Cursor {
			get {
				return myHost.Cursor;
			} set {
				myHost.Cursor = value;
			}
		}

		/// <summary>
		///  Determines the tooltip to use for this hosted component.
		/// </summary>
		public string ToolTipText {
			get {
				return myHost.ToolTipText;
			} set {
				myHost.ToolTipText = value;
			}
		} 


		/****************************************************************************
		 *
		 *  Events
		 *  
		 * IMPORTANT: 
		 * 
		 * Each public event defined by us as well as the corresponding protected OnXXepr method
		 * must be mapped to a host event in the ComponentHost class.
		 * 
		 * Naming convention:
		 *   Everything starting with an Uppercase letter is public.
		 ***************************************************************************/

		/// <summary>
		/// Occurs when the mouse pointer enters the control.
		/// </summary>
		public event EventHandler MouseEnter;
		
		/// <summary>
		///  Allows derived components to handle the MouseEnter event, e.g. to turn into
		///  hot tracking.
		///  If overridden by a derived class, make sure to call the base class OnMouseEnter 
		///  method!!
		/// </summary>
		public virtual void OnMouseEnter(EventArgs args) {
			if (MouseEnter != null) MouseEnter(this, args);
		}
		
		/// <summary>
		/// A mouse button is pressed while the mouse pointer is over the 
		/// hosted control. 
		/// </summary>
		public event MouseEventHandler MouseDown;
		
		/// <summary>
		/// Allows derived components to handle the MouseDown event.
		/// If overridden by a derived class, make sure to call the base class OnMouseDown
		/// method!!
		/// </summary>
		public virtual void OnMouseDown(MouseEventArgs args) {
			if (MouseDown != null) MouseDown(this, args);
		}
		
		/// <summary>
		/// A mouse button is released while the pointer is over the hosted control. 
		/// </summary>
		public event MouseEventHandler MouseUp;
		
		/// <summary>
		/// Allows derived components to handle the MouseUp event.
		/// If overridden by a derived class, make sure to call the base class OnMouseUp
		/// method!!
		/// </summary>
		public virtual void OnMouseUp(MouseEventArgs args) {
			if (MouseUp != null) MouseUp(this, args);
		}
		
		/// <summary>
		/// Occurs when the mouse pointer is moved over the hosted control. 
		/// </summary>
		public event MouseEventHandler MouseMove;
		
		/// <summary>
		/// Allows derived components to handle the MouseMove event.
		/// If overridden by a derived class, make sure to call the base class OnMouseMove
		/// method!!
		/// </summary>
		public virtual void OnMouseMove(MouseEventArgs args) {
			if (MouseMove != null) MouseMove(this, args);
		}

		/// <summary>
		/// Occurs when the mouse pointer hovers over the control.
		/// </summary>
		public event EventHandler MouseHover;

		/// <summary>
		/// Allows derived components to handle the MouseHover event, e.g. to turn into
		/// hot tracking.
		/// If overridden by a derived class, make sure to call the base class OnMouseHover
		/// method!!
		/// </summary>
		public virtual void OnMouseHover(EventArgs args) {
			if (MouseHover != null) MouseHover(this, args);
		}
		
		/// <summary>
		/// Occurs when the mouse wheel was over the control.
		/// </summary>
		public event MouseEventHandler MouseWheel;
		
		/// <summary>
		/// If overridden by a derived class, make sure to call the base class OnMouseWheel
		/// method!!
		/// </summary>
		public virtual void OnMouseWheel(MouseEventArgs args) {
			if (MouseWheel != null) MouseWheel(this, args);
		}
		
		/// <summary>
		/// Occurs when the mouse pointer leaves the control.
		/// </summary>
		public event EventHandler MouseLeave;
		
		/// <summary>
		/// Allows derived components to handle the MouseLeave event.
		/// If overridden by a derived class, make sure to call the base class OnMouseLeave
		/// method!!
		/// </summary>
		public virtual void OnMouseLeave(EventArgs args) {
			if (MouseLeave != null) MouseLeave(this, args);
		}

		/// <summary>
		/// Occurs when a key is pressed while the control has focus. 
		/// </summary>
		public event KeyEventHandler KeyDown;

		/// <summary>
		/// Allows derived components to handle the KeyDown event. If the event is
		/// marked as handled already, then this event is not raised.
		/// If overridden by a derived class, make sure to call the base class OnKeyDown
		/// method!!
		/// </summary>
		public virtual void OnKeyDown(KeyEventArgs key) {
			// Handlers are skipped when an earlier stage already marked the key as handled.
			if (KeyDown != null && !key.Handled) KeyDown(this, key);
		}


		/// <summary>
		/// Occurs when a character, space or backspace key is pressed while the control has focus.
		/// </summary>
		public event KeyPressEventHandler KeyPress;

		/// <summary>
		/// Allows derived components to handle the KeyPress event. If the event is
		/// marked as handled already, then this event is not raised.
		/// If overridden by a derived class, make sure to call the base class OnKeyPress
		/// method!!
		/// </summary>
		public virtual void OnKeyPress(KeyPressEventArgs key) {
			// Same rule as OnKeyDown: a handled key press is not passed on.
			if (KeyPress != null && !key.Handled) KeyPress(this, key);
		}
		
		/// <summary>
		/// Occurs when a key is released while the control has focus. 
		/// </summary>
		public event KeyEventHandler KeyUp;
		
		/// <summary>
		/// Allows derived components to handle the KeyUp event. If the event is
		/// marked as handled already, then this event is not raised.
		/// If overridden by a derived class, make sure to call the base class OnKeyUp
		/// method!!
		/// </summary>
		public virtual void OnKeyUp(KeyEventArgs key) {
			// Same rule as OnKeyDown: a handled key release is not passed on.
			if (KeyUp != null && !key.Handled) KeyUp(this, key);
		}

		/// <summary>
		/// A mouse click event occurred, but only with a RIGHT mouse button.
		/// </summary>
		public event MouseEventHandler ContextMenu;
		
		/// <summary>
		/// Allows derived components to handle the ContextMenu event.
		/// If overridden by a derived class, make sure to call the base class OnContextMenu
		/// method!!
		/// </summary>
		public virtual void OnContextMenu(MouseEventArgs args) {
			// Control.MouseButtons reads the live button state, not the button carried in args.
			if (ContextMenu != null 
				&& (Control.MouseButtons & MouseButtons.Left) == 0)  // avoid raising context menu event if the left mouse button is still down!
			{
				ContextMenu(this, args);	
			}
		}
		
		/// <summary>
		/// Not virtual, so overrides of the one-argument version are bypassed. Handlers receive
		/// eventSource as sender instead of this component.
		/// </summary>
		public void OnContextMenu(MouseEventArgs args, object eventSource) {
			if (ContextMenu != null
				&& (Control.MouseButtons & MouseButtons.Left) == 0) { // avoid raising context menu event if the left mouse button is still down!
				ContextMenu(eventSource, args);	
			}		
		}

		/// <summary>
		/// A mouse click event occurred.
		/// </summary>
		public event MouseEventHandler Click;
		
		/// <summary>
		/// Allows derived components to handle the MouseClick event.
		/// If overridden by a derived class, make sure to call the base class OnMouseClick
		/// method!!
		/// </summary>
		public virtual void OnClick(MouseEventArgs args) {
			// Focus runs before the handlers, so they see the component focused when focusing
			// succeeds. Its result is ignored; it does nothing outside an active form or when the
			// component is not selectable.
			Focus();
			if (Click != null) Click(this, args);
		}
		
		/// <summary>
		/// A mouse double click event occurred.
		/// </summary>
		public event MouseEventHandler DoubleClick;
		
		/// <summary>
		/// Allows derived components to handle the DoubleClick event.
		/// If overridden by a derived class, make sure to call the base class OnMouseDoubleClick
		/// method!!
		/// </summary>
		public virtual void OnDoubleClick(MouseEventArgs args) {
			if (DoubleClick != null) DoubleClick(this, args);
		}
		
		/// <summary>
		/// This method receives double click events directed to the real source of a double click.
		/// </summary>
		/// <param name="sender">The real source of the double click.</param>
		/// <param name="args">Mouse arguments in the format of a real source.</param>
		public virtual void OnDoubleClick(object sender, MouseEventArgs args) {
			// Passes the original sender through, unlike the one-argument overload, which sends
			// this component.
			if (DoubleClick != null) DoubleClick(sender, args);
		}

		
		public event MouseEventHandler DragStart;
		
		/// <summary>
		///  only send by the ComponentHost itself: Will raise the DragEvents when
		///  we're being drag and drop'ed
		/// </summary>
		public virtual void OnDragStart(MouseEventArgs args) {
			if (DragStart != null) DragStart(this, args);
		}
		
		
		public event MouseEventHandler Drag;
		
		/// <summary>
		///  only send by the ComponentHost itself: Will raise the DragEvents when
		///  we're being drag and drop'ed
		/// </summary>
		public virtual void OnDrag(MouseEventArgs args) {
			if (Drag != null) Drag(this, args);
		}
		
		/// <summary>
		///  only send by the ComponentHost itself: Will raise the DragEvents when
		///  we're being drag and drop'ed
		/// </summary>
		public event MouseEventHandler DragEnd;
		
		public virtual void OnDragEnd(MouseEventArgs args) {
			if (DragEnd != null) DragEnd(this, args);
		}
		
		/// <summary>
		///  Raised if we receive a MouseUp event in between a DragStart and a DragEnd.
		///  It usually comes in from the DragInterruptedHandler
		/// </summary>
		public event EventHandler DragInterrupted;
		
		/// <summary>
		/// Raised when a MouseUp arrives between DragStart and DragEnd.
		/// </summary>
		public virtual void OnDragInterrupted (EventArgs args) {
			if (DragInterrupted != null) DragInterrupted(this, args);
		}
		


		/// <summary>
		///  You can monitor the system drag and drop by subscribing to these events.
		/// </summary>
		public event MouseEventHandler SystemDragStart;
		
		/// <summary>
		///  If you want to derive from the Hosted Component, you may override this
		///  method to get a chance to process the event. However, you have to make sure
		///  that you call this base method as well to make sure anybody else 
		///  on the outside gets a chance to receive the message as well.
		/// </summary>
		public virtual void OnSystemDragStart(MouseEventArgs args) {
			if (SystemDragStart != null) SystemDragStart(this, args);
		}
		
		public event DragEventHandler SystemDragEnter;
		public virtual void OnSystemDragEnter(DragEventArgs args) {
			if (SystemDragEnter != null) SystemDragEnter(this, args);
		}
		
		public event DragEventHandler SystemDragOver;
		public virtual void OnSystemDragOver(DragEventArgs args) {
			if (SystemDragOver != null) SystemDragOver(this, args);
		}
		
		public event DragEventHandler SystemDragDrop;
		public virtual void OnSystemDragDrop(DragEventArgs args) {
			if (SystemDragDrop != null) SystemDragDrop(this, args);
		}
		
		public event EventHandler SystemDragLeave;
		public virtual void OnSystemDragLeave(EventArgs args) {
			if (SystemDragLeave != null) SystemDragLeave(this, args);
		}

		public event QueryContinueDragEventHandler SystemQueryContinueDrag;
		public virtual void OnSystemQueryContinueDrag(QueryContinueDragEventArgs args) {
			if (SystemQueryContinueDrag != null) SystemQueryContinueDrag(this, args);
		}
		
		/// <summary>
		/// Occurs when control's size has changed.
		/// </summary>
		public event EventHandler SizeChanged;
		
		/// <summary>
		/// Allows derived components to handle the SizeChanged event.
		/// If overridden by a derived class, make sure to call the base class OnSizeChanged
		/// method!!
		/// </summary>
		public virtual void OnSizeChanged(EventArgs args) {
			if (SizeChanged != null) SizeChanged(this, args);
		}

		/// <summary>
		/// Occurs when control gets focus.
		/// </summary>
		public event EventHandler GotFocus;
		
		/// <summary>
		/// Allows derived components to handle the GotFocus event.
		/// If overridden by a derived class, make sure to call the base class OnGotFocus
		/// method!!
		/// </summary>
		public virtual void OnGotFocus(EventArgs args) {
			// Handlers run first, then the repaint. The repaint also raises Invalidated unless
			// RepaintOnFocusChange is turned off.
			if (GotFocus != null) GotFocus(this, args);
			if (RepaintOnFocusChange) Invalidate();			
		}
		
		/// <summary>
		/// Occurs when control looses focus.
		/// </summary>
		public event EventHandler LostFocus;
		
		/// <summary>
		/// Allows derived components to handle the LostFocus event.
		/// If overridden by a derived class, make sure to call the base class OnLostFocus
		/// method!!
		/// </summary>
		public virtual void OnLostFocus(EventArgs args) {
			// Same order as OnGotFocus: handlers first, then the optional repaint.
			if (LostFocus != null) LostFocus(this, args);
			if (RepaintOnFocusChange) Invalidate();			
		}
	}
}
