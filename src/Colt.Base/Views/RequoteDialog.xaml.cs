/*
 * Wraps the requote view model in a dialog that closes itself when the view model raises
 * RequestClose. It closes by publishing MetroDialogClosingEvent with this dialog through the event
 * aggregator.
 */
using System;
using System.Windows;
using Colt.Base.Properties;
using Colt.Base.Prism;
using Colt.Base.ViewModels;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Expression.Interactivity.Core;
using Microsoft.Practices.Prism.Events;

namespace Colt.Base.Views
{
    public partial class RequoteDialog : CustomDialog, IDisposable
    {
        private readonly IRequoteDialogViewModel _requoteDialogViewModel;
        private readonly IEventAggregator _eventAggregator;

        public RequoteDialog(IRequoteDialogViewModel requoteDialogViewModel, IEventAggregator eventAggregator)
        {
            _requoteDialogViewModel = requoteDialogViewModel;
            _eventAggregator = eventAggregator;
            _requoteDialogViewModel.RequestClose += RequoteDialogViewModelOnRequestClose;
            
            // The DataContext is set before InitializeComponent so bindings created there resolve
            // against the view model at once.
            DataContext = _requoteDialogViewModel;
            InitializeComponent();
        }

        private void RequoteDialogViewModelOnRequestClose(object sender, EventArgs eventArgs)
        {
            OnCancel();
        }

        private void OnCancel()
        {
            _eventAggregator.GetEvent<MetroDialogClosingEvent>().Publish(this);
        }

        public void Dispose()
        {
            // Detaches from the view model so it no longer holds a reference to this dialog
            // through the handler.
            _requoteDialogViewModel.RequestClose -= RequoteDialogViewModelOnRequestClose;
        }
    }
}
