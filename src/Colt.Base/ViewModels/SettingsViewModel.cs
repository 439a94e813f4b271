/*
 * Exposes the settings model's Settings for binding, passing every get and set straight through to
 * the model.
 */
using Colt.Base.Data;
using Colt.Base.Models;

namespace Colt.Base.ViewModels
{
    class SettingsViewModel : ISettingsViewModel
    {
        private readonly ISettingsModel _model;


        public SettingsViewModel(ISettingsModel model)
        {
            _model = model;
        }

        public Settings Settings
        {
            get { return _model.Settings; }
            set { _model.Settings = value; }
        }
    }
}
