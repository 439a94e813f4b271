namespace GarreLorClient.GUI.Theme2.Resources
{
  using System.Windows;

  public partial class Icons : ResourceDictionary
  {
  }
}
