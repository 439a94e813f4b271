/*
 * Exposes one read-write Settings object for a settings view to bind.
 */
using Colt.Base.Data;

namespace Colt.Base.ViewModels
{
    public interface ISettingsViewModel
    {
         Settings Settings { get; set; }
    }
}
