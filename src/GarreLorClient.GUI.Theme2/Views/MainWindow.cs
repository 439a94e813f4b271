namespace GarreLorClient.GUI.Theme2.Views
{
  using System;
  using System.ComponentModel;
  using System.Threading;
  using System.Windows;
  using System.Windows.Data;
  using System.Windows.Input;
  using Colt.Base;
  using Colt.Base.Communication;
  using Colt.Base.Extensions;
  using Colt.Base.Prism;
  using Colt.Base.Properties;
  using Colt.Base.ViewModels;
  using MahApps.Metro.Controls;
  using MahApps.Metro.Controls.Dialogs;
  using Microsoft.Practices.Prism.Events;
  using Unity;
  using NLog;
  using Shared.Public.GarreLor.Data;
  using Client.Core;

  public partial class MainWindow
  {
    private readonly IMainWindowViewModel _viewModel;
    private static readonly Logger Logger = LogManager.GetLogger("MainWindow");

    public MainWindow(IMainWindowViewModel viewModel, IEventAggregator eventAggregator)
    {
      _viewModel = viewModel;
      eventAggregator.GetEvent<MetroDialogClosingEvent>().Subscribe((dialog) =>
      {
        // hide parent dialog asynchrously from dialog closing event
        DialogManager.HideMetroDialogAsync(this, dialog);
      });

      // The DataContext is set before InitializeComponent, so XAML bindings resolve against the
      // view model from the start.
      DataContext = viewModel;

      InitializeComponent();
      Loaded += OnLoaded;
      LocationChanged += OnLocationChanged;

      Icon = _viewModel.Icon.ToImageSource();
      // Runs for every property change, not only IsTopmost.
      _viewModel.PropertyChanged += (sender, args) =>
        {
          // this allows window 'Topmost' updates when value is changed by external objects
          // since DependencyObject is not allowed to be updated across threads, we use dispatcher
          Action act = () =>
            {
              Topmost = _viewModel.IsTopmost;
            };
          Dispatcher.BeginInvoke(act);
        };
      InitializeView();
    }

    private void InitializeView()
    {
      MainContentControl.Content = CreateGarreLorView();
    }

    private object CreateGarreLorView()
    {
      var garreLorControl = new MidlineTradingControl();
      // The Source binding follows the view model's property directly rather than the window's
      // DataContext.
      garreLorControl.SetBinding(DataContextProperty, new Binding("MidlineTradingViewModel") { Source = _viewModel });
      return garreLorControl;
    }

    private void OnLocationChanged(object sender, EventArgs eventArgs)
    {
      UpdateMaxHeight();
    }

    private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
    {
      // The size at first load becomes the minimum, so the window cannot shrink below its initial
      // layout.
      MinHeight = Height;
      MinWidth = Width;
      UpdateMaxHeight();
      _viewModel.WindowLoading.Execute(null);

      // show connecting message to wait for configuration initialization
      var dialogSettings = new MetroDialogSettings { NegativeButtonText = Translations.Cancel };

      var configurationClient = App.Container.Resolve<IConfigurationClient<FxClientConfiguration>>();
      // If the configuration has already arrived, no dialog is shown.
      if (configurationClient.ClientConfiguration == null)
      {
        this.ShowProgressAsync(Translations.Connecting, Translations.PleaseWait, true, dialogSettings)
        .ContinueWith(task =>
        {
          // Runs on a pool thread, polling every 10 ms until the dialog closes, is cancelled or
          // the configuration appears.
          var progress = task.Result;
          while (progress.IsOpen)
          {
            if (progress.IsCanceled)
            {
              Logger.Info("Cancellation! Application exits...");
              // Cancelling the connecting dialog ends the whole application.
              App.Current.Dispatcher.InvokeShutdown();
              return;
            }
            if (configurationClient.ClientConfiguration != null)
            {
              progress.CloseAsync();
              return;
            }
            Thread.Sleep(10);
          }
        });
      }
    }

    private void UpdateMaxHeight()
    {
      // Keeps the bottom edge inside the work area. For example, a work area bottom of 1040 and a
      // Top of 200 give a MaxHeight of 840; below the work area it is 0, and MinHeight holds.
      MaxHeight = Math.Max(0, SystemParameters.WorkArea.Bottom - Top);
    }

    private void ResizeClick(object sender, RoutedEventArgs e)
    {
      SizeToContent = SizeToContent.WidthAndHeight;
      WindowState = WindowState.Normal;
    }

    private void MainWindow_OnMouseUp(object sender, MouseButtonEventArgs e)
    {
      // Clicking anywhere in the window takes keyboard focus away from the focused input.
      Keyboard.ClearFocus();
    }
  }
}
