using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using DorlaBex.MediaLoader.ViewModels;
using System.Windows.Controls.Primitives;

namespace DorlaBex.MediaLoader.Presentation
{
    /// <summary>
    /// Primary class that manages much of the IDrag and IDrop functionality for the application
    /// </summary>
    public static class DragDropBehavior
    {
        // Drag Drop mouse stuff
        static Point _startPoint;
        /// <summary>
        /// _isDragging and _canDrag are shared by every attached element, so only one drag can be
        /// tracked at a time across the whole application.
        /// </summary>
        static bool _isDragging = false;
        static bool _canDrag = false;

        // Drag Drop drawing stuff
        static object _mouseOverObject;
        /// <summary>
        /// Captured by the item drag-over handlers and handed to the drop handler through DropInfo,
        /// because the Drop event itself does not say which item was under the cursor or which half
        /// of it.
        /// </summary>
        static bool _dropAtBottom;
        /// <summary>
        /// At most one drop marker line exists at a time; a new item drag-enter replaces the
        /// reference, and AdornerCleanup removes whichever one is current.
        /// </summary>
        static DraglineAdorner _adorner;
        #region Property : DropTargetHandler
        /// <summary>
        /// Get the defined drop target handler for the current drop control
        /// </summary>
        /// <param name="element">The dependency object to set</param>
        /// <returns>Returns an IDropTarget tyoe handler</returns>
        public static IDropTarget GetDropTargetHandler(DependencyObject element)
        {
            return (IDropTarget)element.GetValue(DropTargetHandlerProperty);
        }

        /// <summary>
        /// Set the defined drop target handler for the applicable element
        /// </summary>
        /// <param name="element">The element that has the setting</param>
        /// <param name="dropTargetHandler">The IDropTarget that is to be assigned</param>
        public static void SetDropTargetHandler(DependencyObject element, IDropTarget dropTargetHandler)
        {
            element.SetValue(DropTargetHandlerProperty, dropTargetHandler);
        }

        /// <summary>
        /// Dependency property that sets the IDing drop target handler for the current behavior
        /// </summary>
        public static readonly DependencyProperty DropTargetHandlerProperty =
            DependencyProperty.RegisterAttached("DropTargetHandler",
                typeof(IDropTarget), typeof(DragDropBehavior), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(
                    delegate(DependencyObject sender, DependencyPropertyChangedEventArgs e)
                    {
                        // The cast result is used without a null check, so attaching this property
                        // to a DependencyObject that is not a FrameworkElement throws a
                        // NullReferenceException.
                        FrameworkElement targetElement = sender as FrameworkElement;
                        // Old handlers are detached before new ones are attached, so swapping one
                        // handler object for another never leaves the element subscribed twice.
                        if (e.OldValue != null)
                        {
                            targetElement.DragEnter -= DragEventHandler;
                            targetElement.DragOver -= DragEventHandler;
                            targetElement.Drop -= DropHandler;
                            targetElement.AllowDrop = false;
                        }
                        if (e.NewValue != null)
                        {
                            targetElement.DragEnter += DragEventHandler;
                            targetElement.DragOver += DragEventHandler;
                            targetElement.Drop += DropHandler;
                            targetElement.AllowDrop = true;
                        }
                    })));
        #endregion

        #region Property : DragSourceHandler
        /// <summary>
        /// Gets the defined drag source handler for the current element
        /// </summary>
        /// <param name="element">The element of whom cares ;) </param>
        /// <returns>The IDragSource that is being checked</returns>
        public static IDragSource GetDragSourceHandler(DependencyObject element)
        {
            return (IDragSource)element.GetValue(DragSourceHandlerProperty);
        }

        /// <summary>
        /// Sets the defined IDragSource handler for the element in question
        /// </summary>
        /// <param name="element">The element in consideration</param>
        /// <param name="dragSourceHandler">The IDragSource handler to be set</param>
        public static void SetDragSourceHandler(DependencyObject element, IDragSource dragSourceHandler)
        {
            element.SetValue(DragSourceHandlerProperty, dragSourceHandler);
        }

        /// <summary>
        /// Dependency Property that sets the IDrag source handler for the current behavior
        /// </summary>
        public static readonly DependencyProperty DragSourceHandlerProperty =
            DependencyProperty.RegisterAttached("DragSourceHandler",
                typeof(IDragSource), typeof(DragDropBehavior), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(
                    delegate(DependencyObject sender, DependencyPropertyChangedEventArgs e)
                    {
                        // Same pattern as the drop target: detach on the old value, attach on the
                        // new, so a replaced handler never doubles the mouse subscriptions.
                        FrameworkElement sourceElement = sender as FrameworkElement;
                        if (e.OldValue != null)
                        {
                            sourceElement.PreviewMouseLeftButtonDown -= PreviewMouseLeftButtonDownHandler;
                            sourceElement.PreviewMouseLeftButtonUp -= PreviewMouseLeftButtonUpHandler;
                            // Preview (tunnelling) events are used so the drag start is seen
                            // before child controls such as list items can mark the mouse events
                            // handled.
                            sourceElement.PreviewMouseMove -= PreviewMouseMoveDragStartHandler;
                        }
                        if (e.NewValue != null)
                        {
                            sourceElement.PreviewMouseLeftButtonDown += PreviewMouseLeftButtonDownHandler;
                            sourceElement.PreviewMouseLeftButtonUp += PreviewMouseLeftButtonUpHandler;
                            sourceElement.PreviewMouseMove += PreviewMouseMoveDragStartHandler;
                        }
                    })));
        #endregion

        #region Property : IsItemDropTarget
        /// <summary>
        /// Gets the defined drag drop behavior for the item in the ItemsControl
        /// </summary>
        /// <param name="element">The element that has the behavior defined</param>
        /// <returns>A boolean indicating whether or not the current drag/drop behavior should be assigned</returns>
        public static bool GetIsItemDropTarget(DependencyObject element)
        {
            return (bool)element.GetValue(IsItemDropTargetProperty);
        }

        /// <summary>
        /// Sets the desired drag/drop behavior that the IsItemDropTarget property should obey
        /// </summary>
        /// <param name="element">The element to set the behavior on</param>
        /// <param name="isItemDropTarget">The boolean value that defines the behavior to be applied</param>
        public static void SetIsItemDropTarget(DependencyObject element, bool isItemDropTarget)
        {
            element.SetValue(IsItemDropTargetProperty, isItemDropTarget);
        }

        /// <summary>
        /// Dependency property that defines a specified drag and drop behavior
        /// </summary>
        public static readonly DependencyProperty IsItemDropTargetProperty =
            DependencyProperty.RegisterAttached("IsItemDropTarget",
                typeof(bool), typeof(DragDropBehavior), new FrameworkPropertyMetadata(
                    false, new PropertyChangedCallback(
                        delegate(DependencyObject sender, DependencyPropertyChangedEventArgs e)
                        {
                            FrameworkElement element = sender as FrameworkElement;
                            // Unlike the handler properties, this subscribes or unsubscribes on
                            // every change of the bool, so setting true twice in a row adds the
                            // handlers twice.
                            if ((bool)e.NewValue)
                            {
                                element.PreviewDragEnter += PreviewItemDragEnterEventHandler;
                                element.PreviewDragOver += PreviewItemDragEventHandler;
                                element.PreviewDragLeave += PreviewItemDragLeaveEventHandler;
                            }
                            else
                            {
                                element.PreviewDragEnter -= PreviewItemDragEnterEventHandler;
                                element.PreviewDragOver -= PreviewItemDragEventHandler;
                                element.PreviewDragLeave -= PreviewItemDragLeaveEventHandler;
                            }
                        })));


        #endregion

        #region Property : FocusTabOnDrag
        /// <summary>
        /// Gets the current settings for FocusTabOnDrag in the TabItems
        /// </summary>
        /// <param name="element">The calling dependency object element to determine the setting from</param>
        /// <returns></returns>
        public static bool GetFocusTabOnDrag(DependencyObject element)
        {
            return (bool)element.GetValue(FocusTabOnDragProperty);
        }

        /// <summary>
        /// Sets the logical value for the current dependency object element that determines the FocusTabOnDrag behavior for TabItems
        /// </summary>
        /// <param name="element">The current dependency object element to set the behavior</param>
        /// <param name="focusTabOnDrag">The FocusTabOnDrag behavior to set</param>
        public static void SetFocusTabOnDrag(DependencyObject element, bool focusTabOnDrag)
        {
            element.SetValue(FocusTabOnDragProperty, focusTabOnDrag);
        }

        /// <summary>
        /// Dependency Property that sets the IDing FocusTabOnDrag behavior for the current dependency object element
        /// </summary>
        public static readonly DependencyProperty FocusTabOnDragProperty =
        DependencyProperty.RegisterAttached("FocusTabOnDrag",
            typeof(bool), typeof(DragDropBehavior), new FrameworkPropertyMetadata(
                false, new PropertyChangedCallback(
                    delegate(DependencyObject sender, DependencyPropertyChangedEventArgs e)
                    {
                        // This event is used on a TabItem to select the tab
                        // while an item is dragged over it.
                        TabItem tabItem = sender as TabItem;
                        if(tabItem == null)
                        {
                            // Thrown from the property-changed callback, so a misplaced attachment
                            // shows up as soon as the XAML sets the value.
                            throw new InvalidCastException("FocusTabOnDrag can only be set on TabItem controls");
                        }
                        
                        if ((bool)e.NewValue)
                        {
                            tabItem.AllowDrop = true;
                            tabItem.DragEnter += TabDragEnterEventHandler;
                            // DragOver is wired too because DragEnter fires once on entry;
                            // hovering keeps reselecting the tab for the rest of the drag.
                            tabItem.DragOver += TabDragEnterEventHandler;
                        }
                        else
                        {
                            tabItem.DragEnter -= TabDragEnterEventHandler;
                            tabItem.DragOver -= TabDragEnterEventHandler;
                            tabItem.AllowDrop = false;
                        }
                    }
                )));
        #endregion

        #region Property : ExpandTreeItemOnDrag
        /// <summary>
        /// Gets the value indicating whether or not the node will expand when a tree item is
        /// dragged over the top of it
        /// </summary>
        /// <param name="element">The ExpandTreeItemOnDrag assigned dependency object to get the value from</param>
        /// <returns></returns>
        public static bool GetExpandTreeItemOnDrag(DependencyObject element)
        {
            return (bool)element.GetValue(ExpandTreeItemOnDragProperty);
        }

        /// <summary>
        /// Sets the logical value that determines whether or not a node will expand when a tree item is
        /// dragged over the top of it.
        /// </summary>
        /// <param name="element">The current dependency object to set the behavior</param>
        /// <param name="expandTreeItemOnDrag">Value to set</param>
        public static void SetExpandTreeItemOnDrag(DependencyObject element, bool expandTreeItemOnDrag)
        {
            element.SetValue(ExpandTreeItemOnDragProperty, expandTreeItemOnDrag);
        }

        /// <summary>
        /// Dependency property that causes a tree node to expand when a tree item is dragged over the top of it
        /// </summary>
        public static readonly DependencyProperty ExpandTreeItemOnDragProperty =
            DependencyProperty.RegisterAttached("ExpandTreeItemOnDrag",
                typeof(bool), typeof(DragDropBehavior), new FrameworkPropertyMetadata(
                    false, new PropertyChangedCallback(
                        delegate(DependencyObject sender, DependencyPropertyChangedEventArgs e)
                        {
                            // This event is used on a TreeViewItem to expand an
                            // item when an item is dragged over it
                            TreeViewItem treeItem = sender as TreeViewItem;

                            // The treeItem will be null in the event that a child 
                            // of a TreeViewItem fires the event
                            if (treeItem == null)
                            {
                                // Walks up the visual tree so the property also works when set on
                                // an element inside a TreeViewItem template; the handlers then go
                                // on that ancestor item.
                                DependencyObject parentItem =
                                    // This method is defined below this event
                                    VisualUpwardSearch<TreeViewItem>(sender);

                                treeItem = parentItem as TreeViewItem;
                            }

                            // If we have hit the top of the Visual tree and
                            // didn't find a TreeViewItem, we throw an Exception
                            if (treeItem == null)
                            {
                                throw new InvalidCastException(
                                   "ExpandTreeItemOnDrag can only be set on TreeViewItem controls");
                            }

                            if ((bool)e.NewValue)
                            {
                                treeItem.AllowDrop = true;
                                treeItem.DragEnter += TreeItemDragEnterEventHandler;
                                // Wired on DragOver as well as DragEnter so a node stays expanded
                                // while the cursor hovers, even if something collapsed it after
                                // entry.
                                treeItem.DragOver += TreeItemDragEnterEventHandler;
                            }
                            else
                            {
                                treeItem.DragEnter -= TreeItemDragEnterEventHandler;
                                treeItem.DragOver -= TreeItemDragEnterEventHandler;
                                treeItem.AllowDrop = false;
                            }
                        }
                    )));
        #endregion

        #region Property : DropAtBottom
        /// <summary>
        /// Gets the current value of the dependency Property
        /// </summary>
        /// <param name="element">The dependency object the property is set on</param>
        /// <returns>The value indicating whether or the DropAtBottom drag/drop property is assigned.</returns>
        public static bool GetDropAtBottom(DependencyObject element)
        {
            return (bool)element.GetValue(DropAtBottomProperty);
        }

        /// <summary>
        /// Sets the current dependency object to abide by the DropAtBottom property's rules.
        /// </summary>
        /// <param name="element">The dependency object in which to set the DropAtBottom property on</param>
        /// <param name="dropAtBottom">Boolean value to indicate the logic for whether or not the resultant item should be dropped at the
        /// bottom of the container or the top of the container.</param>
        public static void SetDropAtBottom(DependencyObject element, bool dropAtBottom)
        {
            element.SetValue(DropAtBottomProperty, dropAtBottom);
            // Keeps the live marker line in step with the half of the item the cursor is over, so
            // the line jumps between top and bottom edges during a drag.
            if (_adorner != null)
            {
                _adorner.DrawAtBottom = dropAtBottom;
            }
        }

        /// <summary>
        /// Dependency Property that indicates whether a dragged item is dropped below the item under the cursor
        /// </summary>
        public static readonly DependencyProperty DropAtBottomProperty =
DependencyProperty.RegisterAttached("DropAtBottom", typeof(bool), typeof(DragDropBehavior));
        #endregion

        #region Property : IsItemDragOver
        /// <summary>
        /// Gets the current behavior of the dependency object element that responds to the IsItemDragOver property
        /// </summary>
        /// <param name="element">The dependency object element to retrieve the property value from</param>
        /// <returns></returns>
        public static bool GetIsItemDragOver(DependencyObject element)
        {
            return
                (bool)element.GetValue(IsItemDragOverProperty);
        }

        /// <summary>
        /// Sets the current behavior of the dependency object element that responds to the IsItemDragOver property
        /// </summary>
        /// <param name="element">The dependency object element to set the property to</param>
        /// <param name="isItemDragOver">The behavior that indicates whether or not the item is being dragged over it</param>
        public static void SetIsItemDragOver(DependencyObject element, bool isItemDragOver)
        {
            element.SetValue(IsItemDragOverProperty, isItemDragOver);
        }

        /// <summary>
        /// Dependency property that sets the SetIsItemDragOver behavior for the current dependency object element
        /// </summary>
        public static readonly DependencyProperty IsItemDragOverProperty =
        DependencyProperty.RegisterAttached("IsItemDragOver", typeof(bool), typeof(DragDropBehavior));
        #endregion

        #region EventHandlers

        /// <summary>
        /// Finds if the current object is of the type specified
        /// </summary>
        /// <param name="source">The source control to check for a type</param>
        /// <param name="type">The type to check</param>
        /// <returns></returns>
        static bool IsOfType(object source, Type type)
        {
            var sourceElement = source as FrameworkElement;
            FrameworkElement sourceTemplatedElement = null;
            if (sourceElement != null)
            {
                sourceTemplatedElement = sourceElement.TemplatedParent as FrameworkElement;
            }
        
            // Matches the source itself, its templated parent, or that parent's templated parent;
            // two levels are enough for a part such as a scrollbar Thumb inside a ScrollBar
            // template.
            return
                source.GetType() == type ||
                sourceElement != null && sourceElement.TemplatedParent != null && sourceElement.TemplatedParent.GetType() == type ||
                sourceTemplatedElement != null && sourceTemplatedElement.TemplatedParent != null && sourceTemplatedElement.TemplatedParent.GetType() == type;
        }

        /// <summary>
        /// Attempt to start a drag operation when the LMB is first pressed down and continues to be held
        /// </summary>
        /// <param name="sender">The dependency object that the event is fired from</param>
        /// <param name="e">The System.Windows.Input.MouseButtonEventArgs</param>
        static void PreviewMouseLeftButtonDownHandler(object sender, MouseButtonEventArgs e)
        {
            // do not drag scroll bar thumbs
            // ADDED this check because of new controls
            if ( !IsOfType(e.OriginalSource, typeof(System.Windows.Controls.Primitives.Thumb)) && !IsOfType(e.OriginalSource, typeof(ScrollViewer)) && !IsOfType(e.OriginalSource, typeof(DataGridColumnHeader))) 
            {
                // Only arms a possible drag; the drag itself starts in the mouse-move handler once
                // the pointer has moved past the system drag threshold.
                _canDrag = true;
                _startPoint = NativeMethods.CorrectGetPosition((Visual)e.Source);
            }
            else
            {
                // Presses on scrollbar thumbs, scroll viewers or grid column headers disarm
                // dragging so scrolling and column resizing keep working.
                _isDragging = false;
                _canDrag = false;
            }	
        }

        /// <summary>
        /// Shuts down drag operations when the LMB is released
        /// </summary>
        /// <param name="sender">The dependency object that the event is fired from</param>
        /// <param name="e">The MouseButtonEventArgs</param>
        static void PreviewMouseLeftButtonUpHandler(object sender, MouseButtonEventArgs e)
        {
            EndDragging();
        }

        /// <summary>
        /// Begins the drag procedure on a MouseDown event
        /// </summary>
        /// <param name="sender">The dependency object that the event is fired from</param>
        /// <param name="e">The Mouse event argument</param>
        static void PreviewMouseMoveDragStartHandler(object sender, MouseEventArgs e)
        {
            if (_canDrag && !_isDragging)
            {

                Point position = NativeMethods.CorrectGetPosition((Visual)e.Source);
                // Dragging starts only after the pointer moves more than the system minimum
                // distance on either axis; for example, with a threshold of 4, a move from (10,10)
                // to (13,16) starts a drag because the Y change is 6.
                if
                (Math.Abs(position.X - _startPoint.X) >
                    SystemParameters.MinimumHorizontalDragDistance ||
                Math.Abs(position.Y - _startPoint.Y) > SystemParameters.MinimumVerticalDragDistance)
                {
                    StartDragging((DependencyObject)sender);
                }
                // While a drag is armed, every mouse move is marked handled, even below the
                // threshold, so child controls do not react to the press as a selection drag.
                e.Handled = true;
            }
        }

        /// <summary>
        /// This event is used when the dragging passes over a DropTarget or an item within the DropTarget
        /// Because the DragEnter event does not fire in this case, this event must be handled.
        /// </summary>
        /// <param name="sender">The dependency object element that has fired the event</param>
        /// <param name="e">The DragEventArgs</param>
        private static void DragEventHandler(object sender, DragEventArgs e)
        {
            // Get the Drop Target Handler from the dependency object; push it down the line to handle drag effects.
            IDropTarget dropTargetHandler =
                GetDropTargetHandler(sender as DependencyObject);
            // Runs on both DragEnter and DragOver so the handler can set the allowed effect every
            // time the cursor moves over the target.
            HandleDragEffects(dropTargetHandler, e);
        }

        /// <summary>
        /// This is the Drop Event...it SHOULD handle setting the drop effects as well...
        /// </summary>
        /// <param name="sender">The dependency object element that has fired the event</param>
        /// <param name="e">The DragEventArgs</param>
        private static void DropHandler(object sender, DragEventArgs e)
        {
            IDropTarget dropTargetHandler =
                GetDropTargetHandler(sender as DependencyObject);
            HandleDrop(dropTargetHandler, e);
        }

        private static void PreviewItemDragEventHandler(object sender, DragEventArgs e)
        {
            FrameworkElement element = sender as FrameworkElement;

            Point item = e.GetPosition(element);
            _mouseOverObject = element.DataContext;
            // Top half of the item drops above it, bottom half below; for example, on a
            // 40-pixel-high item, Y = 20 and beyond counts as bottom.
            _dropAtBottom = (item.Y >= (element.ActualHeight / 2));

            SetDropAtBottom(element, _dropAtBottom);
            SetIsItemDragOver(element, true);
        }

        private static void PreviewItemDragEnterEventHandler(object sender, DragEventArgs e)
        {
            FrameworkElement element = sender as FrameworkElement;

            AdornerCleanup();

            // GetAdornerLayer returns null when no AdornerDecorator is above the element; the Add
            // call below would then throw.
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(element);

            _adorner = new DraglineAdorner(element);

            layer.Add(_adorner);

            // Enter reuses the drag-over logic so the marker line and the drop position are set
            // immediately rather than on the next move.
            PreviewItemDragEventHandler(sender, e);
        }

        private static void PreviewItemDragLeaveEventHandler(object sender, DragEventArgs e)
        {
            FrameworkElement element = sender as FrameworkElement;
            
            SetIsItemDragOver(element, false);
            
            // Only clears the remembered target when leaving the same item; if a drag-enter on the
            // next item already replaced it, that newer target is kept.
            if (object.ReferenceEquals(_mouseOverObject, element.DataContext))
            {
                _mouseOverObject = null;
            }

            AdornerCleanup();
        }

        /// <summary>
        /// This event handles selecting a TabItem when the cursor enters/hovers over the tab
        /// header during a drag/drop operation
        /// </summary>
        /// <param name="sender">The sender that is a TabItem</param>
        /// <param name="e">The event arguments</param>
        private static void TabDragEnterEventHandler(object sender, DragEventArgs e)
        {
            TabItem tabItem = sender as TabItem;

            // Selecting the tab while hovering lets the user drag an item onto content that was
            // hidden behind another tab.
            tabItem.IsSelected = true;
            // prevents the event from bubbling to the TabControl

            e.Effects = DragDropEffects.None;
            // Reports no drop effect and stops further handling, so the tab header itself is never
            // a drop target.
            e.Handled = true;
        }

        /// <summary>
        /// This event handles expanding a TreeViewItem when the cursor is held over the 
        /// tree item during a drag/drop operation.
        /// </summary>
        /// <param name="sender">Sender that equals the TreeViewItem that the attached property is set to expand on DragOver</param>
        /// <param name="e"></param>
        private static void TreeItemDragEnterEventHandler(object sender, DragEventArgs e)
        {
            TreeViewItem treeItem = sender as TreeViewItem;

            treeItem.IsExpanded = true;
        }

        #endregion

        #region Methods
        /// <summary>
        /// Handles the drag effects associated with the Drop Target Handler
        /// </summary>
        /// <param name="dropTargetHandler">The handler for the drop target</param>
        /// <param name="e">The DragEventArgs that contains the drop effect</param>
        static void HandleDragEffects(IDropTarget dropTargetHandler, DragEventArgs e)
        {
            dropTargetHandler.HandleDragEffects(e);
        }

        /// <summary>
        /// Handles the drop of a drag drop event
        /// </summary>
        /// <param name="dropTargetHandler"></param>
        /// <param name="e"></param>
        static void HandleDrop(IDropTarget dropTargetHandler, DragEventArgs e)
        {
            try
            {
                // Built from the target and half remembered by the last item drag-over; if no item
                // was entered, the target is null.
                DropInfo dropInfo = new DropInfo(_mouseOverObject, _dropAtBottom);
                dropTargetHandler.HandleDrop(e, dropInfo);
            }
            finally
            {
                // Drag state and the marker line are reset even when the drop handler throws, so
                // the next press starts from a clean state.
                EndDragging();
            }
        }

        /// <summary>
        /// Prepares the drag source for the drag operation and sets operational boolean values so that the event
        /// knows which things to do...
        /// </summary>
        /// <param name="dragSource">The drag source assigned to the dependency object in question</param>
        static void StartDragging(DependencyObject dragSource)
        {
            IDragSource dragSourceHandler =
                GetDragSourceHandler(dragSource);
            IDataObject dataObject =
                dragSourceHandler.GenerateDragDataObject();
            
            // A null data object from the source means there is nothing to drag, and no drag is
            // started.
            if (dataObject != null)
            {
                _isDragging = true;
                // DoDragDrop blocks until the drop completes or is cancelled; only Move is offered
                // as the allowed effect.
                DragDrop.DoDragDrop(dragSource, dataObject, DragDropEffects.Move);
            }
        }

        /// <summary>
        /// This is called on a mouse up event or a MouseMove event indicating that the LMB was released
        /// </summary>
        static void EndDragging()
        {
            _isDragging = false;
            _canDrag = false;
            AdornerCleanup();
        }

        /// <summary>
        /// This method removes the adorner from the AdornerLayer
        /// </summary>
        private static void AdornerCleanup()
        {
            if (_adorner != null)
            {
                AdornerLayer layer = AdornerLayer.GetAdornerLayer(_adorner.AdornedElement);

                if (layer != null)
                {
                    layer.Remove(_adorner);
                }
                else
                {
                    // When the adorned element is no longer in a layer, the marker line is hidden
                    // instead of removed so it does not remain visible.
                    _adorner.Visibility = Visibility.Collapsed;
                }

                _adorner = null;
            }
        }

        /// <summary>
        /// Returns the source itself or its nearest visual ancestor of exactly type T; derived
        /// types do not match, and the result is null when the root is reached.
        /// </summary>
        static DependencyObject VisualUpwardSearch<T>(DependencyObject source)
        {
            while (source != null && source.GetType() != typeof(T))
                source = VisualTreeHelper.GetParent(source);

            return source;
        }

        #endregion
    }
}
