/*
 * Backs the requote dialog: Message puts a translated requote notice and a line break before the
 * given text, Cancel asks the view to close, and TradeAgain asks it to close and then runs
 * TradeAction.
 */
using System;
using System.Windows.Input;
using Colt.Base.Prism;
using Colt.Base.Properties;
using Microsoft.Expression.Interactivity.Core;

namespace Colt.Base.ViewModels
{
	public class RequoteDialogViewModel : BindableBase, IRequoteDialogViewModel
	{
		private string _message;

		public ICommand Cancel { get; private set; }
		public ICommand TradeAgain { get; private set; }

		public RequoteDialogViewModel()
		{
			Cancel = new ActionCommand(OnRequestClose);
			TradeAgain = new ActionCommand(OnTrade);
		}

		public string Message
		{
			get { return _message; }
			set
			{
				_message = $"{Translations.TradeDisabledRequote} {Environment.NewLine}{value}";
				OnPropertyChanged(nameof(Message));
			}
		}

		public Action TradeAction { get; set; }

		public event EventHandler RequestClose;
		/// <summary>
		/// Closing is requested first, so the dialog closes even when TradeAction is null.
		/// </summary>
		private void OnTrade()
		{
			OnRequestClose();
			TradeAction?.Invoke();
		}
		protected void OnRequestClose()
		{
			EventHandler handler = RequestClose;
			handler?.Invoke(this, EventArgs.Empty);
		}
	}
}
