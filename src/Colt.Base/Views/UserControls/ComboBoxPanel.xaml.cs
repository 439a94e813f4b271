/*
 * Labeled combo box panel that keeps a sensible selection when its items change. It remembers the
 * last item selected and restores an equal item from a new ItemsSource; failing that, it selects
 * the first item. The combo box is disabled when there is at most one choice, and the logger is
 * renamed on Loaded to include the control's Name.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Colt.Base.Extensions;
using NLog;

namespace Colt.Base.Views.UserControls
{
    public partial class ComboBoxPanel {
        private Logger _logger = LogManager.GetLogger("ComboBoxPanel");

        public static readonly DependencyProperty LabelProperty =
            DependencyProperty.Register("Label", typeof (string), typeof (ComboBoxPanel), new PropertyMetadata(null));

        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(ComboBoxPanel), new PropertyMetadata(null));

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register("SelectedItem", typeof (object), typeof (ComboBoxPanel), new PropertyMetadata(null));

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public static readonly DependencyProperty ComboBoxWidthProperty =
            DependencyProperty.Register("ComboBoxWidth", typeof (int), typeof (ComboBoxPanel), new PropertyMetadata(0));

        public int ComboBoxWidth
        {
            get { return (int)GetValue(ComboBoxWidthProperty); }
            set { SetValue(ComboBoxWidthProperty, value); }
        }
        private object _previousSelectedItem;

        public ComboBoxPanel()
        {
            InitializeComponent();
            ComboBoxWidth = 120;

            ItemsSourceProperty.AddValueChangedHandler(this, ItemsSourceChanged);
            ComboBox.SelectionChanged += ComboBoxOnSelectionChanged;
            Loaded += OnLoaded;
        }
        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            // Name is set after construction, so it is read here, e.g. a panel named Symbol then
            // logs as "ComboBoxPanel Symbol".
            _logger = LogManager.GetLogger(_logger.Name + " " + Name);
        }

        private void ComboBoxOnSelectionChanged(object sender, SelectionChangedEventArgs args)
        {
            // Only additions are remembered. Clearing the selection leaves _previousSelectedItem
            // unchanged, so the last real choice survives a replacement of the items.
            if (args.AddedItems.Count > 0)
            {
                _previousSelectedItem = args.AddedItems[0];
            }
        }

        private void ItemsSourceChanged(object sender, EventArgs eventArgs)
        {
            // A null source is ignored, leaving the selection and enabled state as they were.
            if (ItemsSource == null)
            {
                return;
            }

            _logger.Debug("Items: " + string.Join(", ", ItemsSource.Cast<object>()));
            
            SelectSomething();
            // With zero or one item there is nothing to choose, so the combo box is disabled.
            ComboBox.IsEnabled = ComboBox.Items.Count > 1;
        }

        private void SelectSomething()
        {
            if (_previousSelectedItem != null)
            {
                // Matching uses Equals rather than reference identity, so a new but equal item in
                // a replaced list is found.
                var item = ComboBox.Items.Cast<object>().FirstOrDefault(_previousSelectedItem.Equals);
                if (item != null)
                {
                    // Clearing first makes the assignment a real change even when the same item
                    // was already selected.
                    ComboBox.SelectedItem = null;
                    ComboBox.SelectedItem = item;
                }
            }

            if (ComboBox.SelectedIndex == -1
                && ComboBox.Items.Count > 0)
            {
                _logger.Debug("Selecting first item");
                Action action = () => {
                    SelectedItem = ComboBox.Items.Cast<object>().First();
                };
                // The dispatcher defers this so the first item is chosen after the current items
                // change has been processed. It sets the panel's SelectedItem rather than the
                // inner combo box's.
                Dispatcher.BeginInvoke(action);
            }
        }
    }
}
