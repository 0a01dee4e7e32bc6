// Stands in for Xamarin.CommunityToolkit.ObjectModel.AsyncCommand and AsyncCommand<T>: commands that run a task.
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Xamarin.CommunityToolkit.ObjectModel
{
    public class AsyncCommand : ICommand
    {
        private readonly Func<Task> _execute;
        private readonly Func<bool> _canExecute;
        private readonly bool _allowsMultipleExecutions = true;
        private bool _isExecuting;

        public AsyncCommand(Func<Task> execute, Func<bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        /// <summary>
        /// With allowsMultipleExecutions false, the command cannot execute while a run is in progress.
        /// </summary>
        public AsyncCommand(Func<Task> execute, bool allowsMultipleExecutions)
        {
            _execute = execute;
            _allowsMultipleExecutions = allowsMultipleExecutions;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return (_allowsMultipleExecutions || !_isExecuting) && (_canExecute?.Invoke() ?? true);
        }

        /// <summary>
        /// Can-execute changes around a run only when the command does not allow multiple executions, as in the toolkit.
        /// </summary>
        public async void Execute(object parameter)
        {
            _isExecuting = true;
            if (!_allowsMultipleExecutions)
                ChangeCanExecute();
            try
            {
                await _execute();
            }
            finally
            {
                _isExecuting = false;
                if (!_allowsMultipleExecutions)
                    ChangeCanExecute();
            }
        }

        public void ChangeCanExecute()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public class AsyncCommand<T> : ICommand
    {
        private readonly Func<T, Task> _execute;

        public AsyncCommand(Func<T, Task> execute)
        {
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public async void Execute(object parameter)
        {
            await _execute((T)parameter);
        }
    }
}
