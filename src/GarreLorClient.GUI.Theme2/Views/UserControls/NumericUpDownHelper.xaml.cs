/*
 * Exposes an AmountInfo object, a Label string and a double Value as WPF dependency properties, so
 * a parent can bind them and the control's markup can read them. The CLR properties only forward
 * to GetValue and SetValue.
 */
namespace GarreLorClient.GUI.Theme2.Views.UserControls
{
  using System.Windows;
  using System.Windows.Controls;
  using TradePlugin.Proxy.Data;

  // http://stackoverflow.com/a/16326000
  public partial class NumericUpDownHelper: UserControl
  {
    /// <summary>
    /// AmountInfo and Label default to null because their metadata gives no default value.
    /// </summary>
    public static readonly DependencyProperty AmountInfoProperty = DependencyProperty.Register(
      "AmountInfo",
      typeof(AmountInfo),
      typeof(NumericUpDownHelper),
      new PropertyMetadata());
    public static readonly DependencyProperty LabelProperty = DependencyProperty.Register(
      "Label",
      typeof(string),
      typeof(NumericUpDownHelper),
      new PropertyMetadata());
    /// <summary>
    /// The default is cast to double because a boxed int 0 would not match the registered type, and
    /// registration would then fail.
    /// </summary>
    public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
      "Value",
      typeof(double),
      typeof(NumericUpDownHelper),
      new PropertyMetadata((double) 0));

    public AmountInfo AmountInfo
    {
      get
      {
        return (AmountInfo)GetValue(AmountInfoProperty);
      }
      set
      {
        SetValue(AmountInfoProperty, value);
      }
    }
    public string Label
    {
      get
      {
        return (string)GetValue(LabelProperty);
      }
      set
      {
        SetValue(LabelProperty, value);
      }
    }
    public double Value
    {
      get
      {
        return (double)GetValue(ValueProperty);
      }
      set
      {
        SetValue(ValueProperty, value);
      }
    }

    public NumericUpDownHelper()
    {
      InitializeComponent();
    }
  }
}
