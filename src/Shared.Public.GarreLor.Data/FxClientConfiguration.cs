/*
 * Holds a list of symbols and renders it as one comma-joined string.
 */
using System.Linq;

namespace Shared.Public.GarreLor.Data
{
    public class FxClientConfiguration
    {
        public string[] FxSymbols { get; set; }

        public override string ToString()
        {
            // A null FxSymbols makes string.Join throw ArgumentNullException.
            return string.Join(",", FxSymbols);
        }
    }
}
