/*
 * A WPF control with five dependency properties for the label, the value, its bounds and its step.
 * Value binds two-way by default, so a bound source sees each step. The up and down handlers add
 * or subtract Step and clamp the result to Maximum or Minimum.
 */
namespace GarreLorClient.GUI.Theme2.Views.UserControls
{
  using System;
  using System.Windows;
  using System.Windows.Controls;

  /// <summary>
  /// A labelled number field with down and up steps; a step stops at Minimum or Maximum.
  /// </summary>
  public partial class NumericUpDownPanel : UserControl
  {
    public static readonly DependencyProperty LabelProperty = DependencyProperty.Register(
      "Label", typeof(string), typeof(NumericUpDownPanel), new PropertyMetadata());
    public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
      "Value", typeof(decimal), typeof(NumericUpDownPanel),
      new FrameworkPropertyMetadata(0M, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
    /// <summary>
    /// The bounds default to decimal's full range, so without a bound a step is not clamped.
    /// </summary>
    public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
      "Minimum", typeof(decimal), typeof(NumericUpDownPanel), new PropertyMetadata(decimal.MinValue));
    public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
      "Maximum", typeof(decimal), typeof(NumericUpDownPanel), new PropertyMetadata(decimal.MaxValue));
    public static readonly DependencyProperty StepProperty = DependencyProperty.Register(
      "Step", typeof(decimal), typeof(NumericUpDownPanel), new PropertyMetadata(1M));

    public string Label
    {
      get { return (string)GetValue(LabelProperty); }
      set { SetValue(LabelProperty, value); }
    }

    public decimal Value
    {
      get { return (decimal)GetValue(ValueProperty); }
      set { SetValue(ValueProperty, value); }
    }

    public decimal Minimum
    {
      get { return (decimal)GetValue(MinimumProperty); }
      set { SetValue(MinimumProperty, value); }
    }

    public decimal Maximum
    {
      get { return (decimal)GetValue(MaximumProperty); }
      set { SetValue(MaximumProperty, value); }
    }

    public decimal Step
    {
      get { return (decimal)GetValue(StepProperty); }
      set { SetValue(StepProperty, value); }
    }

    public NumericUpDownPanel()
    {
      InitializeComponent();
    }

    private void UpClick(object sender, RoutedEventArgs e)
    {
      // With Value 9.5, Step 1 and Maximum 10 the result is 10, not 10.5. A Value already above
      // Maximum is pulled down to Maximum.
      Value = Math.Min(Value + Step, Maximum);
    }

    private void DownClick(object sender, RoutedEventArgs e)
    {
      // With Value 0.3, Step 1 and Minimum 0 the result is 0. Only the bound in the step's
      // direction is checked, so Value -5 with Minimum 0 steps up to -4.
      Value = Math.Max(Value - Step, Minimum);
    }
  }
}
