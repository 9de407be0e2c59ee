// Stand-in for Prism 4 (Microsoft.Practices.Prism.Commands), which is not served as a package.
// Only the members this program calls are here: commands that execute, answer can-execute and
// tell bound controls to query again.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Microsoft.Practices.Prism.Commands
{
	public class DelegateCommand<T> : ICommand
	{
		private readonly Action<T> _executeMethod;
		private readonly Func<T, bool> _canExecuteMethod;

		public DelegateCommand(Action<T> executeMethod)
			: this(executeMethod, null)
		{
		}

		public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
		{
			_executeMethod = executeMethod;
			_canExecuteMethod = canExecuteMethod;
		}

		public event EventHandler CanExecuteChanged;

		public bool CanExecute(object parameter)
		{
			return _canExecuteMethod == null || _canExecuteMethod((T)parameter);
		}

		public void Execute(object parameter)
		{
			_executeMethod((T)parameter);
		}

		/// <summary>Makes bound controls ask CanExecute again.</summary>
		public void RaiseCanExecuteChanged()
		{
			EventHandler handler = CanExecuteChanged;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}
	}

	/// <summary>
	/// One command standing for several: it can execute when every registered command can, and
	/// executing it executes each in the order registered.
	/// </summary>
	public class CompositeCommand : ICommand
	{
		private readonly List<ICommand> _registeredCommands = new List<ICommand>();

		public event EventHandler CanExecuteChanged;

		public void RegisterCommand(ICommand command)
		{
			lock (_registeredCommands)
			{
				_registeredCommands.Add(command);
			}
			command.CanExecuteChanged += OnRegisteredCommandCanExecuteChanged;
			OnRegisteredCommandCanExecuteChanged(this, EventArgs.Empty);
		}

		public bool CanExecute(object parameter)
		{
			return Commands().All(c => c.CanExecute(parameter));
		}

		public void Execute(object parameter)
		{
			foreach (ICommand command in Commands())
				command.Execute(parameter);
		}

		private ICommand[] Commands()
		{
			lock (_registeredCommands)
			{
				return _registeredCommands.ToArray();
			}
		}

		private void OnRegisteredCommandCanExecuteChanged(object sender, EventArgs e)
		{
			EventHandler handler = CanExecuteChanged;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}
	}
}
