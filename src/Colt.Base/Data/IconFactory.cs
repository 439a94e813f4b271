/*
 * Fetches the Icons resource with the server's name, so a name with no resource gives a null icon.
 */
using System.Drawing;
using Colt.Base.Properties;

namespace Colt.Base.Data
{
    static class IconFactory
    {
        public static Icon GetIcon(string serverName)
        {
            return (Icon)Icons.ResourceManager.GetObject(serverName);
        }
    }
}
