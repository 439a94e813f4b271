/*
 * Exposes two commands and two price strings as WPF dependency properties, so a parent can bind
 * bid and ask actions and current prices into the control's markup. Each CLR property only reads
 * or writes its registered dependency property.
 */
namespace GarreLorClient.GUI.Theme2.Views.UserControls
{
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Input;

  public partial class ForexActionButtons : UserControl
  {
    /// <summary>
    /// Registered with empty metadata, so the default is null and no change callback runs. A
    /// binding that never sets it leaves the command null.
    /// </summary>
    public static readonly DependencyProperty BidCommandProperty = DependencyProperty.Register(
      "BidCommand",
      typeof(ICommand),
      typeof(ForexActionButtons),
      new PropertyMetadata());
    public static readonly DependencyProperty AskCommandProperty = DependencyProperty.Register(
      "AskCommand",
      typeof(ICommand),
      typeof(ForexActionButtons),
      new PropertyMetadata());

    public ICommand BidCommand
    {
      get
      {
        return (ICommand)GetValue(BidCommandProperty);
      }
      set
      {
        SetValue(BidCommandProperty, value);
      }
    }
    public ICommand AskCommand
    {
      get
      {
        return (ICommand)GetValue(AskCommandProperty);
      }
      set
      {
        SetValue(AskCommandProperty, value);
      }
    }

    /// <summary>
    /// Prices are kept as text, so any number formatting happens before they reach the control. The
    /// default is null.
    /// </summary>
    public static readonly DependencyProperty CurrentBidPriceProperty = DependencyProperty.Register(
      "CurrentBidPrice",
      typeof(string),
      typeof(ForexActionButtons),
      new PropertyMetadata());
    public static readonly DependencyProperty CurrentAskPriceProperty = DependencyProperty.Register(
      "CurrentAskPrice",
      typeof(string),
      typeof(ForexActionButtons),
      new PropertyMetadata());

    public string CurrentBidPrice
    {
      get
      {
        return (string)GetValue(CurrentBidPriceProperty);
      }
      set
      {
        SetValue(CurrentBidPriceProperty, value);
      }
    }
    public string CurrentAskPrice
    {
      get
      {
        return (string)GetValue(CurrentAskPriceProperty);
      }
      set
      {
        SetValue(CurrentAskPriceProperty, value);
      }
    }

    /// <summary>
    /// InitializeComponent builds the child tree defined in the markup.
    /// </summary>
    public ForexActionButtons()
    {
      InitializeComponent();
    }
  }
}
