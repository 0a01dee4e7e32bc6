using System;
using System.Threading.Tasks;

namespace SylaTra.Application.Common
{
    /// <summary>
    /// The app's command over a task; the task-running and can-execute handling come from the
    /// Community Toolkit command.
    /// </summary>
    public class AsyncCommand : Xamarin.CommunityToolkit.ObjectModel.AsyncCommand
    {
        public AsyncCommand(Func<Task> execute, Func<bool> canExecute = null)
            : base(execute, canExecute)
        {
        }

        public AsyncCommand(Func<Task> execute, bool allowsMultipleExecutions)
            : base(execute, allowsMultipleExecutions)
        {
        }
    }

    /// <summary>
    /// A command over a task that takes the command parameter. ExecuteAction starts as the given
    /// task and may be replaced.
    /// </summary>
    public class AsyncCommand<T> : ICommand<T>
    {
        public AsyncCommand(Func<T, Task> execute)
        {
            ExecuteAction = async parameter => await execute(parameter);
        }

        public event EventHandler CanExecuteChanged;

        public Action<T> ExecuteAction { get; set; }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            ExecuteAction((T)parameter);
        }
    }
}
