// Stand-in for the maker's ControlLibrary, which can't be had here: the controls that the XAML of
// Rankings names (CheckedListBox in GraphDlg.xaml, LoadingRing.LoadingSolidRing in
// AutoUpdate.xaml), written from their callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace ControlLibrary
{
    #region CheckedListBoxItem
    public class CheckedListBoxItem
    {
        public CheckedListBoxItem(string display, string value, bool isChecked)
        {
            DisplayMember = display;
            ValueMember = value;
            IsChecked = isChecked;
        }
        public string DisplayMember { get; set; }
        public object ValueMember { get; set; }
        public bool IsChecked { get; set; }
        public override string ToString() => DisplayMember;
    }
    #endregion

    #region CheckedListBox
    /// <summary>
    /// A ListBox whose rows show a check box tied to the row's selection.
    /// </summary>
    public class CheckedListBox : ListBox
    {
        public CheckedListBox()
        {
            var check = new FrameworkElementFactory(typeof(CheckBox));
            check.SetBinding(ContentControl.ContentProperty, new Binding(nameof(CheckedListBoxItem.DisplayMember)));
            check.SetBinding(ToggleButton.IsCheckedProperty, new Binding(nameof(ListBoxItem.IsSelected))
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(ListBoxItem), 1),
                Mode = BindingMode.TwoWay,
            });
            ItemTemplate = new DataTemplate { VisualTree = check };
        }

        /// <summary>
        /// The selected items in list order.
        /// </summary>
        public List<CheckedListBoxItem> GetSelectedList()
            => Items.OfType<CheckedListBoxItem>().Where(SelectedItems.Contains).ToList();
    }
    #endregion
}

namespace LoadingRing
{
    #region LoadingSolidRing
    /// <summary>
    /// A turning ring with Text shown inside.
    /// </summary>
    public class LoadingSolidRing : UserControl
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            nameof(Text), typeof(string), typeof(LoadingSolidRing), new PropertyMetadata(string.Empty));

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public LoadingSolidRing()
        {
            var rotate = new RotateTransform();
            var ring = new Ellipse
            {
                Width = 80, Height = 80, StrokeThickness = 8,
                Stroke = Brushes.SteelBlue,
                StrokeDashArray = new DoubleCollection { 6, 3 },
                RenderTransformOrigin = new Point(0.5, 0.5),
                RenderTransform = rotate,
            };
            rotate.BeginAnimation(RotateTransform.AngleProperty,
                new DoubleAnimation(0, 360, TimeSpan.FromSeconds(1.5)) { RepeatBehavior = RepeatBehavior.Forever });
            var text = new TextBlock { HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
            text.SetBinding(TextBlock.TextProperty, new Binding(nameof(Text)) { Source = this });
            var grid = new Grid();
            grid.Children.Add(ring);
            grid.Children.Add(text);
            Content = grid;
        }
    }
    #endregion
}
