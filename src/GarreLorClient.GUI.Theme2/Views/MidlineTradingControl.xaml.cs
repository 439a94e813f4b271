namespace GarreLorClient.GUI.Theme2.Views
{
  using System.Windows.Controls;

  /// <summary>
  /// Interaction logic for MidlineTradingControl.xaml
  /// </summary>
  public partial class MidlineTradingControl : UserControl
  {
    /// <summary>
    /// MainWindow binds the DataContext to the view model's MidlineTradingViewModel.
    /// </summary>
    public MidlineTradingControl()
    {
      InitializeComponent();
    }
  }
}
