/*
 * Changes how a WPF data grid answers the keyboard, and leaves all other behaviour to the stock
 * DataGrid. Key presses go through OnKeyDown, which picks one of three paths. Space toggles the
 * selection of the row under the current cell. Ctrl with an arrow, Home or End moves only the
 * current cell. Home or End alone selects the first or last row. Any key these paths leave
 * unhandled is passed on to the base grid.
 */
namespace Briretec.SamVibe.CustomToolkitControls
{
    using System;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Controls;

    /// <summary>
    /// CustomDataGrid overrides behaviour of default DataGrid.
    /// </summary>
    public class CustomDataGrid : DataGrid
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CustomDataGrid"/> class.
        /// </summary>
        public CustomDataGrid()
        {
            // With this off, selecting rows in the grid does not move the current item of the
            // bound collection view.
            this.IsSynchronizedWithCurrentItem = false;
        }     

        /// <summary>
        /// Override default behaviour of DataGrid.
        /// </summary>
        /// <param name="e">KeyEventArgs for DataGrid</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // if no items in datagrid then return
            if (this.Items == null || this.Items.Count <= 0)
            {
                // An empty grid gets only default handling, which also keeps the Items[0] and
                // Count - 1 lookups below from running on no rows.
                base.OnKeyDown(e);
                return;
            }

            // toggle the selection of the current item if space is pressed
            if (e.Key == Key.Space)
            {
                // The toggle acts on the row holding the keyboard focus cell, which need not be a
                // selected row.
                DataGridCellInfo cellInfo = this.CurrentCell;
                var item = cellInfo.Item;
                if (this.SelectedItems.Contains(item))
                {
                    // In Single mode the selection is set through SelectedItem, so at most one row
                    // is ever selected.
                    if (this.SelectionMode == DataGridSelectionMode.Single)
                    {
                        this.SelectedItem = null;
                    }
                    else
                    {
                        this.SelectedItems.Remove(item);
                    }
                }
                else
                {
                    if (this.SelectionMode == DataGridSelectionMode.Single)
                    {
                        this.SelectedItem = item;
                    }
                    else
                    {
                        this.SelectedItems.Add(item);
                    }
                }

                // Marking the key handled keeps the base grid from also acting on Space.
                e.Handled = true;
                return;
            }

            // If ctrl key is pressed move the current cell without changing the selection
            bool isControlKeyPressed = (e.KeyboardDevice.Modifiers & ModifierKeys.Control) == ModifierKeys.Control;
            if (isControlKeyPressed)
            {
                switch (e.Key)
                {
                    case Key.End:
                    case Key.Home:
                    case Key.Left:
                    case Key.Up:
                    case Key.Right:
                    case Key.Down:
                        // With no current column (IndexOf gives -1) the move starts from the
                        // first column.
                        int newColumnIndex = Math.Max(0, this.Columns.IndexOf(this.CurrentCell.Column));
                        // The current item's position in Items is the starting row. Every branch
                        // clamps the result so the indexer below stays inside the grid.
                        int newRowIndex = this.Items.IndexOf(this.CurrentCell.Item);

                        if (e.Key == Key.Up)
                        {
                            newRowIndex--;
                            // For example, Up from row 0 gives -1, and this clamps it back to 0.
                            if (newRowIndex <= 0)
                            {
                                newRowIndex = 0;
                            }
                        }
                        else if (e.Key == Key.Down)
                        {
                            newRowIndex++;
                            // For example, with 5 items, Down from row 4 gives 5, and this clamps
                            // it to 4.
                            if (newRowIndex >= this.Items.Count)
                            {
                                newRowIndex = this.Items.Count - 1;
                            }
                        }
                        else if (e.Key == Key.Left)
                        {
                            newColumnIndex--;

                            // Left from column 0 gives -1, which is clamped back to 0.
                            if (newColumnIndex <= 0)
                            {
                                newColumnIndex = 0;
                            }
                        }
                        else if (e.Key == Key.Right)
                        {
                            newColumnIndex++;

                            if (newColumnIndex >= this.Columns.Count)
                            {
                                newColumnIndex = this.Columns.Count - 1;
                            }
                        }
                        else if (e.Key == Key.Home)
                        {
                            // Ctrl+Home and Ctrl+End change only the row and keep the current
                            // column.
                            newRowIndex = 0;
                        }
                        else if (e.Key == Key.End)
                        {
                            newRowIndex = this.Items.Count - 1;
                        }

                        // Only the focus cell moves. SelectedItems is not touched, so the
                        // selection stays as it was.
                        this.CurrentCell = new DataGridCellInfo(this.Items[newRowIndex], this.Columns[newColumnIndex]);
                        e.Handled = true;
                        break;

                    default:
                        break;
                }
            }
            else
            {
                // Without Ctrl, Home and End replace the selection with the first or last row and
                // scroll it into view.
                if (e.Key == Key.Home)
                {
                    this.SelectedItem = this.Items[0];
                    this.ScrollIntoView(this.SelectedItem);
                    e.Handled = true;
                }
                else if (e.Key == Key.End)
                {
                    this.SelectedItem = this.Items[this.Items.Count - 1];
                    this.ScrollIntoView(this.SelectedItem);
                    e.Handled = true;
                }
            }

            // Other keys fall through to the base grid, including Ctrl combinations not listed in
            // the switch.
            if (!e.Handled)
            {
                base.OnKeyDown(e);
            }
        }        
    }
}
