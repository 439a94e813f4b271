/*
 * Hosts the update view model as a dialog that closes itself when the view model raises
 * RequestClose. It closes by publishing MetroDialogClosingEvent with this dialog.
 */
using MahApps.Metro.Controls.Dialogs;
using Colt.Base.ViewModels;
using Colt.Base.Prism;
using Microsoft.Practices.Prism.Events;

namespace Colt.Base.Views
{
    public partial class UpdateDialog : CustomDialog
    {
        private readonly IEventAggregator _eventAggregator;

        public UpdateDialog(UpdateViewModel viewModel, IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            // The lambda captures this dialog, so the view model keeps it reachable while the
            // subscription lives.
            viewModel.RequestClose += (s, e) => {
                Close();
            };

            InitializeComponent();
            this.DataContext = viewModel;
        }
        
        private void Close()
        {
            _eventAggregator.GetEvent<MetroDialogClosingEvent>().Publish(this);
        }
    }
}
