// Replacements for Prism 4's DelegateCommand and the Blend SDK's ActionCommand, which no registry serves:
// only the members that the project calls.
using System;
using System.Windows.Input;

namespace Microsoft.Practices.Prism.Commands
{
	public class DelegateCommand : ICommand
	{
		private readonly Action _execute;
		private readonly Func<bool> _canExecute;

		public DelegateCommand(Action execute, Func<bool> canExecute = null)
		{
			_execute = execute;
			_canExecute = canExecute;
		}

		/// <summary>
		/// Handlers are dropped, so bound controls never re-query CanExecute; Prism's
		/// DelegateCommand keeps them and raises the event from RaiseCanExecuteChanged.
		/// </summary>
		event EventHandler ICommand.CanExecuteChanged
		{
			add { }
			remove { }
		}

		public bool CanExecute(object parameter)
		{
			return _canExecute == null || _canExecute();
		}

		public void Execute(object parameter)
		{
			if (CanExecute(parameter))
			{
				_execute();
			}
		}
	}
}

namespace Microsoft.Expression.Interactivity.Core
{
	public class ActionCommand : ICommand
	{
		private readonly Action _action;

		public ActionCommand(Action action)
		{
			_action = action;
		}

		event EventHandler ICommand.CanExecuteChanged
		{
			add { }
			remove { }
		}

		public bool CanExecute(object parameter)
		{
			return true;
		}

		public void Execute(object parameter)
		{
			_action();
		}
	}
}
