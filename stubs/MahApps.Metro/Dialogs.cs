// Replacement for MahApps.Metro 1.x's dialogs: only the members that the project calls. A dialog is shown in a
// window that its MetroWindow owns.
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace MahApps.Metro.Controls.Dialogs
{
	public class BaseMetroDialog : ContentControl
	{
		public static readonly DependencyProperty TitleProperty =
			DependencyProperty.Register("Title", typeof(string), typeof(BaseMetroDialog), new PropertyMetadata(null));

		public string Title
		{
			get { return (string)GetValue(TitleProperty); }
			set { SetValue(TitleProperty, value); }
		}

		/// <summary>
		/// Raised when the window that shows the dialog has closed.
		/// </summary>
		internal event Action Hidden = () => { };

		internal void OnHidden()
		{
			Hidden();
		}
	}

	public class CustomDialog : BaseMetroDialog
	{
	}

	public class MetroDialogSettings
	{
		public MetroDialogSettings()
		{
			AffirmativeButtonText = "OK";
			NegativeButtonText = "Cancel";
			AnimateShow = true;
			AnimateHide = true;
		}

		public string AffirmativeButtonText { get; set; }
		public string NegativeButtonText { get; set; }
		public bool AnimateShow { get; set; }
		public bool AnimateHide { get; set; }
	}

	public enum MessageDialogStyle
	{
		Affirmative = 0,
		AffirmativeAndNegative = 1
	}

	public enum MessageDialogResult
	{
		Negative = 0,
		Affirmative = 1
	}

	/// <summary>
	/// Its members may be called from any thread.
	/// </summary>
	public class ProgressDialogController
	{
		private readonly MetroWindow _window;
		private readonly BaseMetroDialog _dialog;
		private volatile bool _isOpen = true;
		private volatile bool _isCanceled;

		internal ProgressDialogController(MetroWindow window, BaseMetroDialog dialog)
		{
			_window = window;
			_dialog = dialog;
			dialog.Hidden += () => _isOpen = false;
		}

		public bool IsOpen => _isOpen;

		public bool IsCanceled
		{
			get { return _isCanceled; }
			internal set { _isCanceled = value; }
		}

		public Task CloseAsync()
		{
			return _window.HideMetroDialogAsync(_dialog);
		}
	}

	public static class DialogManager
	{
		/// <summary>
		/// Each dialog gets its own owned top-level window that cannot be resized, sized to its
		/// content and centred on the owner; MahApps instead draws dialogs on an overlay inside the
		/// MetroWindow. The settings argument is ignored, so AnimateShow and AnimateHide have no
		/// effect here.
		/// </summary>
		public static Task ShowMetroDialogAsync(this MetroWindow window, BaseMetroDialog dialog, MetroDialogSettings settings = null)
		{
			return window.Dispatcher.InvokeAsync(() =>
			{
				var host = new Window
				{
					Owner = window,
					Title = dialog.Title ?? window.Title,
					Content = dialog,
					SizeToContent = SizeToContent.WidthAndHeight,
					ResizeMode = ResizeMode.NoResize,
					ShowInTaskbar = false,
					WindowStartupLocation = WindowStartupLocation.CenterOwner
				};
				host.Closed += (sender, args) =>
				{
					host.Content = null;
					window.Dialogs.Remove(dialog);
					dialog.OnHidden();
				};
				window.Dialogs[dialog] = host;
				host.Show();
			}).Task;
		}

		public static Task HideMetroDialogAsync(this MetroWindow window, BaseMetroDialog dialog, MetroDialogSettings settings = null)
		{
			return window.Dispatcher.InvokeAsync(() =>
			{
				Window host;
				if (window.Dialogs.TryGetValue(dialog, out host))
				{
					host.Close();
				}
			}).Task;
		}

		/// <summary>
		/// Gives the button pressed; closing the dialog's window counts as the last button.
		/// </summary>
		public static Task<MessageDialogResult> ShowMessageAsync(this MetroWindow window, string title, string message,
			MessageDialogStyle style = MessageDialogStyle.Affirmative, MetroDialogSettings settings = null)
		{
			settings = settings ?? new MetroDialogSettings();
			var result = new TaskCompletionSource<MessageDialogResult>();
			window.Dispatcher.Invoke(() =>
			{
				var dialog = CreateDialog(title, message);
				var buttons = (Panel)((Panel)dialog.Content).Children[1];
				Action<string, MessageDialogResult> addButton = (text, value) => AddButton(buttons, text, () =>
				{
					result.TrySetResult(value);
					window.HideMetroDialogAsync(dialog);
				});
				addButton(settings.AffirmativeButtonText, MessageDialogResult.Affirmative);
				if (style == MessageDialogStyle.AffirmativeAndNegative)
				{
					addButton(settings.NegativeButtonText, MessageDialogResult.Negative);
				}
				dialog.Hidden += () => result.TrySetResult(style == MessageDialogStyle.Affirmative
					? MessageDialogResult.Affirmative
					: MessageDialogResult.Negative);
				window.ShowMetroDialogAsync(dialog);
			});
			return result.Task;
		}

		/// <summary>
		/// A cancelable dialog's button turns IsCanceled on; whoever polls the controller closes it.
		/// </summary>
		public static Task<ProgressDialogController> ShowProgressAsync(this MetroWindow window, string title, string message,
			bool isCancelable = false, MetroDialogSettings settings = null)
		{
			settings = settings ?? new MetroDialogSettings();
			return window.Dispatcher.Invoke(() =>
			{
				var dialog = CreateDialog(title, message);
				var content = (Panel)dialog.Content;
				content.Children.Insert(1, new ProgressBar { IsIndeterminate = true, Height = 8, Margin = new Thickness(0, 8, 0, 8) });
				var controller = new ProgressDialogController(window, dialog);
				if (isCancelable)
				{
					AddButton((Panel)content.Children[2], settings.NegativeButtonText, () => controller.IsCanceled = true);
				}
				return window.ShowMetroDialogAsync(dialog).ContinueWith(task => controller);
			});
		}

		private static BaseMetroDialog CreateDialog(string title, string message)
		{
			var content = new StackPanel { Margin = new Thickness(16), MinWidth = 280 };
			content.Children.Add(new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap, MaxWidth = 480 });
			content.Children.Add(new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right });
			return new BaseMetroDialog { Title = title, Content = content };
		}

		private static void AddButton(Panel buttons, string text, Action onClick)
		{
			var button = new Button { Content = text, MinWidth = 80, Margin = new Thickness(8, 8, 0, 0) };
			button.Click += (sender, args) => onClick();
			buttons.Children.Add(button);
		}
	}

	public interface IDialogCoordinator
	{
		Task<MessageDialogResult> ShowMessageAsync(object context, string title, string message,
			MessageDialogStyle style = MessageDialogStyle.Affirmative, MetroDialogSettings settings = null);

		Task<ProgressDialogController> ShowProgressAsync(object context, string title, string message,
			bool isCancelable = false, MetroDialogSettings settings = null);

		Task ShowMetroDialogAsync(object context, BaseMetroDialog dialog, MetroDialogSettings settings = null);
	}

	/// <summary>
	/// Shows a dialog on the window whose DataContext is the given context, else on the main window.
	/// </summary>
	public class DialogCoordinator : IDialogCoordinator
	{
		public Task<MessageDialogResult> ShowMessageAsync(object context, string title, string message,
			MessageDialogStyle style = MessageDialogStyle.Affirmative, MetroDialogSettings settings = null)
		{
			return GetWindow(context).ShowMessageAsync(title, message, style, settings);
		}

		public Task<ProgressDialogController> ShowProgressAsync(object context, string title, string message,
			bool isCancelable = false, MetroDialogSettings settings = null)
		{
			return GetWindow(context).ShowProgressAsync(title, message, isCancelable, settings);
		}

		public Task ShowMetroDialogAsync(object context, BaseMetroDialog dialog, MetroDialogSettings settings = null)
		{
			return GetWindow(context).ShowMetroDialogAsync(dialog, settings);
		}

		/// <summary>
		/// Finds the window whose DataContext is the very context object and falls back to the main
		/// window. MahApps instead looks up windows registered through DialogParticipation.Register
		/// and throws for a context that is not registered.
		/// </summary>
		private static MetroWindow GetWindow(object context)
		{
			var application = Application.Current;
			return application.Dispatcher.Invoke(() =>
				application.Windows.OfType<MetroWindow>().FirstOrDefault(w => ReferenceEquals(w.DataContext, context))
				?? (MetroWindow)application.MainWindow);
		}
	}
}
