/*
 * Update view model that never offers an update: the command is null, both flags are false and the
 * dialog method does nothing. Version reports the executing assembly's version, read once into a
 * static field.
 */
using System.Reflection;
using System.Windows.Input;
using Colt.Base.Prism;

namespace Colt.Base.ViewModels
{
    public class UpdateViewModelDummy : BindableBase, IUpdateViewModel
    {
        public UpdateViewModelDummy()
        {
            OnPropertyChanged(nameof(Version));
        }

        public ICommand UpdateClick => null;

        public bool UpdateAvailable => false;
        public bool UpdateRequested => false;
		public string Version => VersionStatic;

        public void ShowUpdateDialogAsync(IMainWindowViewModel viewModel) { }
		private static readonly string VersionStatic = Assembly.GetExecutingAssembly().GetName().Version.ToString();
    }
}
