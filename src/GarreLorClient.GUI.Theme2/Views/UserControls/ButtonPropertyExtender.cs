/*
 * Lets any UIElement carry an extra string, PriceText, through a WPF attached property that the
 * static Set and Get pair writes and reads.
 */
namespace GarreLorClient.GUI.Theme2.Views.UserControls
{
  using System.Windows;

  // http://stackoverflow.com/a/12253286
  public class ButtonPropertyExtender : DependencyObject
  {
    /// <summary>
    /// Defaults to null, and any change re-runs layout measure and arrange, since the text can
    /// change the element's size.
    /// </summary>
    public static readonly DependencyProperty PriceTextProperty =
      DependencyProperty.RegisterAttached("PriceText", typeof(string), typeof(ButtonPropertyExtender),
      new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsMeasure |
          FrameworkPropertyMetadataOptions.AffectsArrange));

    public static void SetPriceText(UIElement element, object value)
    {
      element.SetValue(PriceTextProperty, value);
    }

    public static string GetPriceText(UIElement element)
    {
      return (string)element.GetValue(PriceTextProperty);
    }
  }
}
