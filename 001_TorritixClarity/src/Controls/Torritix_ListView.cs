using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System;
using System.ComponentModel;
using System.Windows.Data;
using System.Windows.Input;

namespace Torritix.Clarity.Controls
{
    /// <summary>
    /// Custom styling added for Common Features:
    /// Ascending and Descending column sorting indicators
    /// Marker class added for control-specific styling
    /// </summary>
    public class Torritix_ListView : ListView
    {
        public Torritix_ListView()
        {
            AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(GridViewColumnHeaderClickedHandler));
            AddHandler(Thumb.DragDeltaEvent, new DragDeltaEventHandler(ThumbDragDelta), true);
        }
        #region Override Dependency Properties

        public static readonly DependencyProperty ColumnMinWidthProperty =
            DependencyProperty.Register("ColumnMinWidth", typeof(double), typeof(Torritix_ListView),
                                        new FrameworkPropertyMetadata(0.0));

        public double ColumnMinWidth
        {
            get { return (double)GetValue(ColumnMinWidthProperty); }
            set { SetValue(ColumnMinWidthProperty, value); }
        }
        #endregion Override Dependency Properties
        #region "Sort Support"

        private bool _syncing=false;

        /// <summary>
        /// Defines the "flag" column we are using to sort the list by
        /// Will default to NULL for cases that do not have a sort column
        /// </summary>
        public static readonly DependencyProperty SortByProperty =
            DependencyProperty.Register("SortBy", typeof (string), typeof(Torritix_ListView),
            new FrameworkPropertyMetadata(null, SortByChanged));

        public string SortBy
        {
            get { return (string)GetValue(SortByProperty); }
            set { SetValue(SortByProperty, value); }
        }

        private static void SortByChanged(DependencyObject instance, DependencyPropertyChangedEventArgs args)
        {
            var objTorritixListView = instance as Torritix_ListView;
            if (objTorritixListView != null)
            {
                if (objTorritixListView._syncing) return;
                objTorritixListView.UpdateSort();
            }
        }
 
        /// <summary>
        /// This defines the sort direction, Ascending or Descending indicator
        /// </summary>
        public static readonly DependencyProperty SortDirectionProperty = DependencyProperty.Register(
            "SortDirection", typeof(ListSortDirection?), typeof(Torritix_ListView),
            new FrameworkPropertyMetadata(null, SortDirectionChanged));

        public ListSortDirection? SortDirection
        {
            get
            {
                return (ListSortDirection?)GetValue(SortDirectionProperty);
            }

            set { SetValue(SortDirectionProperty, value); }
        }

        private static void SortDirectionChanged(DependencyObject instance, DependencyPropertyChangedEventArgs args)
        {
            var objTorritixListView = instance as Torritix_ListView;
            if (objTorritixListView != null)
            {
                if (objTorritixListView._syncing) return;
                if (!string.IsNullOrEmpty(objTorritixListView.SortBy))
                {
                    objTorritixListView.UpdateSort();
                }
            }
        }

        private void UpdateSort()
        {
            if (!string.IsNullOrEmpty(SortBy))
            {
                // Find the column that has the sort property name defined.
                var gridView = View as GridView;
                if (gridView != null && gridView.Columns != null && gridView.Columns.Count > 0)
                {
                    foreach (GridViewColumn column in gridView.Columns)
                    {
                        string columnSort = GetSortPropertyName(column);
                        if (SortBy == columnSort)
                        {
                            Sort(column, SortDirection);
                            break;
                        }
                    }
                }
            }
            else
            {
                Sort(null, null);
            }
        }

        // this is the currently sort by column
        private GridViewColumn _currentSortByColumn;

        public static string GetSortPropertyName(GridViewColumn obj)
        {
            if (obj != null)
            {
                return (string)obj.GetValue(SortPropertyNameProperty);
            }

            return null;
        }

        public static void SetSortPropertyName(GridViewColumn obj, string value)
        {
            obj.SetValue(SortPropertyNameProperty, value);
        }

        private void GridViewColumnHeaderClickedHandler(object sender,
                                            RoutedEventArgs e)
        {
            var headerClicked =
                  e.OriginalSource as GridViewColumnHeader;

            if (headerClicked != null)
            {
                Sort(headerClicked.Column);
            }
        }

        private void Sort(GridViewColumn newSortByColumn, ListSortDirection? newDirection = null)
        {
            ICollectionView dataView = null;
            if (newSortByColumn == null)
            {
                dataView = CollectionViewSource.GetDefaultView(ItemsSource);
                if (dataView != null)
                {
                    // this is needed to clear out current sort descriptions, default is the flat order
                    // at the time the list is loaded
                    dataView.SortDescriptions.Clear();
                    dataView.Refresh();
                    // clear the column currently sorted by
                    if (null != _currentSortByColumn)
                    {
                        if (_currentSortByColumn.Header is GridViewColumnHeader oldHeader) oldHeader.Tag = null;
                        _currentSortByColumn = null;
                    }

                    _syncing = true;
                    SortDirection = null;
                    SortBy = null;
                    _syncing = false;

                }
                return;
            }

            // When switching to another column we clear the tag on last column
            if (newSortByColumn != _currentSortByColumn && _currentSortByColumn?.Header is GridViewColumnHeader lastHeader)
            {
                lastHeader.Tag = null;
            }

            // Sorting by multiple columns is not supported

            // A plain-text header has no header object of its own to carry the glyph, so a spare one takes its tag
            var headerWithGlyphs = newSortByColumn.Header as GridViewColumnHeader ?? new GridViewColumnHeader();
            // Work with the requested sort direction or toggle sort to that column being clicked
            if (newDirection.HasValue)
            {
                if (newDirection.Value == ListSortDirection.Descending)
                {
                    headerWithGlyphs.Tag = "Descending";
                }
                else
                {
                    headerWithGlyphs.Tag = "Ascending";
                }

            }
            else
            {
                // when you click on a new column, you complete the sort on the previous column that has an indicator
                // your glyph should be up, by default for a new column
                if (newSortByColumn != _currentSortByColumn)
                {
                    headerWithGlyphs.Tag = "Ascending";
                    newDirection = ListSortDirection.Ascending;
                }
                else if (SortDirection == ListSortDirection.Ascending)
                {
                    headerWithGlyphs.Tag = "Descending";
                    newDirection = ListSortDirection.Descending;
                }
                else
                {
                    headerWithGlyphs.Tag = "Ascending";
                    newDirection = ListSortDirection.Ascending;
                }
            }

            // dynamically name the column that we are sorting by, ascending or descending as well
            var sortString = GetSortPropertyName(newSortByColumn);
            if (string.IsNullOrEmpty(sortString))
            {
                sortString = newSortByColumn.Header as string;
            }

            // tell the itemsource to sort itself
            dataView = CollectionViewSource.GetDefaultView(ItemsSource);

            if (dataView != null)
            {
                // this is needed to clear out current sort descriptions, default is the flat order
                // at the time the list is loaded
                dataView.SortDescriptions.Clear();
                var sortDesc = new SortDescription(sortString, newDirection.Value);
                dataView.SortDescriptions.Add(sortDesc);
                dataView.Refresh();

                // record the current column being sorted by
                _currentSortByColumn = newSortByColumn;
                _syncing = true;
                SortDirection = newDirection;
                SortBy = sortString;
                _syncing = false;
            }
        }

        #endregion "Sort Support"

        #region Header Column Sizing

        public static readonly DependencyProperty SortPropertyNameProperty =
           DependencyProperty.RegisterAttached("SortPropertyName", typeof(string), typeof(Torritix_ListView));


        private void ThumbDragDelta(object sender, DragDeltaEventArgs e)
        {
            // Calculate the set size of the column being thumbed on and determine if it is less than the min width
            var control = e.OriginalSource as Control;

            if (control != null)
            {
                try
                {
                    var h = (control.TemplatedParent) as GridViewColumnHeader;
                    if (h != null)
                    {
                        if (h.Column.ActualWidth < ColumnMinWidth)
                        {
                            h.Column.Width = ColumnMinWidth;
                        }

                        if (h.Column.ActualWidth < h.MinWidth)
                        {
                            h.Column.Width = h.MinWidth;
                        }
                    }
                }
                catch (Exception)
                {
                    
                }
            }
        }
        #endregion
        public static readonly DependencyProperty MouseDoubleClickCommandProperty =
                                                  DependencyProperty.Register("MouseDoubleClickCommand", typeof(ICommand), typeof(Torritix_ListView),
                                                  new FrameworkPropertyMetadata((ICommand)null));

        public ICommand MouseDoubleClickCommand
        {
            get { return (ICommand)GetValue(MouseDoubleClickCommandProperty); }
            set { SetValue(MouseDoubleClickCommandProperty, value); }
        }

        public static readonly DependencyProperty MouseDoubleClickCommandParameterProperty =
                                                  DependencyProperty.Register("MouseDoubleClickCommandParameter", typeof(object), typeof(Torritix_ListView),
                                                  new FrameworkPropertyMetadata((object)null));

        public object MouseDoubleClickCommandParameter
        {
            get { return GetValue(MouseDoubleClickCommandParameterProperty); }
            set { SetValue(MouseDoubleClickCommandParameterProperty, value); }
        }

        protected override void OnMouseDoubleClick(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (MouseDoubleClickCommand != null &&
                MouseDoubleClickCommand.CanExecute(MouseDoubleClickCommandParameter))
            {
                MouseDoubleClickCommand.Execute(MouseDoubleClickCommandParameter);
            }
        }
    }
}
