// Stands in for the phone's other apps (browser, dialer, mail, settings): what Xamarin.Essentials was asked to open, kept in order and written to the console.
using System;
using System.Collections.Generic;

namespace Xamarin.Essentials
{
    public static class DeviceLog
    {
        private static readonly List<string> _entries = new List<string>();

        public static IReadOnlyList<string> Entries => _entries;

        internal static void Record(string entry)
        {
            _entries.Add(entry);
            Console.WriteLine($"[Device] {entry}");
        }
    }
}
