/*
 * Extends the standard command with a settable action that takes a typed argument.
 */
using System;
using System.Windows.Input;

namespace SylaTra.Application.Common
{
    public interface ICommand<T> : ICommand
    {
        Action<T> ExecuteAction { get; set; }
    }
}
