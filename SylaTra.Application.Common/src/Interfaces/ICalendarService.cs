/*
 * Adds an event to the device calendar, returning a success flag with a message, and exposes a
 * synchronous permission check.
 */
using System;
using System.Threading.Tasks;

namespace SylaTra.Application.Common.Interfaces
{
    public interface ICalendarService
    {
        Task<(bool success, string message)> AddEventToCalendar(DateTime startDate, DateTime endDate, string title, string description);
        bool CheckPermissions();
    }
}
