/*
 * Describes a value edited in an input modal: its display texts, an entry mask, a validity flag,
 * and an OnChange callback that the modal can set. The generic form adds the typed Value and the
 * function used to validate it.
 */
using SylaTra.Application.Common.Enums;
using System;

namespace SylaTra.Application.Common.Interfaces
{
    public interface IInputModalValue
    {
        string Title { get; }

        string Header { get; }

        string SubHeader { get; }

        Action OnChange { get; set; }

        EntryMask EntryMask { get; }

        bool IsValid { get; }
    }

    public interface IInputModalValue<T> : IInputModalValue
    {
        T Value { get; }

        Func<T, bool> Validate { get; }
    }
}
