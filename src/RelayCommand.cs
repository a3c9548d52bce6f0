/*
 * Adapts an action and an optional predicate to ICommand. With no predicate the command can always
 * execute, and the command parameter is ignored. CanExecuteChanged fires only when
 * RaiseCanExecuteChanged is called.
 */
using System;
using System.Windows.Input;

namespace CustomBA
{
	class RelayCommand : ICommand
	{
		private Action _action;
		private Func<bool> _func;

		public RelayCommand(Action action, Func<bool> func = null)
		{
			_action = action;
			_func = func;
		}

		public void RaiseCanExecuteChanged()
		{
			if (null != CanExecuteChanged) CanExecuteChanged.Invoke(this, new EventArgs());
		}

		public bool CanExecute(object parameter)
		{
			return (null == _func || _func());
		}

		public event EventHandler CanExecuteChanged;

		public void Execute(object parameter)
		{
			_action();
		}
	}
}
