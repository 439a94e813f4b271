/*
 * Settings dialog that edits a working copy held in its own dependency properties. Each Loaded
 * copies the view model's current settings in. Save builds a new Settings from the copy, assigns
 * it to the view model and closes; Cancel only closes. Closing goes through
 * MetroDialogClosingEvent on the event aggregator, carrying this dialog.
 */
using System;
using System.Linq;
using System.Windows;
using Colt.Base.Data;
using Colt.Base.Prism;
using Colt.Base.ViewModels;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Expression.Interactivity.Core;
using Microsoft.Practices.Prism.Events;

namespace Colt.Base.Views
{
    public partial class SettingsControl : CustomDialog
    {
        public static readonly DependencyProperty TopmostTypeProperty =
            DependencyProperty.Register("TopmostType", typeof(TopmostType), typeof(SettingsControl), new PropertyMetadata(TopmostType.Never));

        public TopmostType TopmostType
        {
            get { return (TopmostType)GetValue(TopmostTypeProperty); }
            set { SetValue(TopmostTypeProperty, value); }
        }

        public static readonly DependencyProperty OneClickEnabledProperty =
            DependencyProperty.Register("OneClickEnabled", typeof(bool), typeof(SettingsControl), new PropertyMetadata(false));

        public bool OneClickEnabled
        {
            get { return (bool)GetValue(OneClickEnabledProperty); }
            set { SetValue(OneClickEnabledProperty, value); }
        }

        public TopmostType[] TopmostTypes
        {
            // Builds a new array of every TopmostType value on each read, for use as the list of
            // choices.
            get { return Enum.GetValues(typeof(TopmostType)).Cast<TopmostType>().ToArray(); }
        }

        private readonly ISettingsViewModel _viewModel;
        private readonly IEventAggregator _eventAggregator;

        public SettingsControl(ISettingsViewModel viewModel, IEventAggregator eventAggregator)
        {
            _viewModel = viewModel;
            _eventAggregator = eventAggregator;
            Save = new ActionCommand(OnSave);
            Cancel = new ActionCommand(OnCancel);

            // The handler is attached before InitializeComponent, so it is in place for the first
            // load.
            Loaded += OnLoaded;
            InitializeComponent();
        }

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            // This runs on every load, so reopening the dialog discards edits that were left
            // unsaved by Cancel.
            var settings = _viewModel.Settings;
            OneClickEnabled = settings.OneClickEnabled;
            TopmostType = settings.TopmostType;
        }

        private void OnCancel()
        {
            _eventAggregator.GetEvent<MetroDialogClosingEvent>().Publish(this);
        }

        private void OnSave()
        {
            // A fresh Settings object is assigned rather than changing the existing one, so the
            // view model receives a whole new value through its setter.
            var settings = new Settings()
            {
                OneClickEnabled = OneClickEnabled,
                TopmostType = TopmostType
            };
            _viewModel.Settings = settings;
            _eventAggregator.GetEvent<MetroDialogClosingEvent>().Publish(this);
        }

        public System.Windows.Input.ICommand Save
        {
            get; private set;
        }

        public System.Windows.Input.ICommand Cancel
        {
            get; private set;
        }
    }
}
