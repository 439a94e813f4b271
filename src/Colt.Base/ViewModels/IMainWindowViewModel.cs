/*
 * Contract for the main window's bindable state: display properties, commands for settings and
 * window loading and closing, and a busy flag, with change notification.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Input;
using Colt.Base.Data;
namespace Colt.Base.ViewModels
{
    public interface IMainWindowViewModel : INotifyPropertyChanged
    {
        string Title { get; }

        Icon Icon { get; }

        TopmostType TopmostType { get; }

        bool IsTopmost { get; }

        ICommand SettingsClick { get; }

        ICommand WindowLoading { get; }

        ICommand WindowClosing { get; }
     
        /// <summary>
        /// Only member with a setter, so code outside the view model can change it.
        /// </summary>
        bool IsBusy { get; set; }
    }
}
