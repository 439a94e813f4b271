namespace GarreLorClient.GUI.Theme2.Resources
{
  using System.Windows;

  public partial class resources_icons_xaml : ResourceDictionary
  {
  }
}
