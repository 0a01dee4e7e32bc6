/*
 * Platform key-value storage and device information. String, boolean and class-typed values are
 * read and written by key. Other getters report the app version, operating system and its version,
 * device model and manufacturer, a unique device identifier and the preferred languages.
 * Exceptions can also be logged through this interface.
 */
using System;

namespace SylaTra.Application.Common.Interfaces
{
    public interface IPlatformSettings
    {
        string GetValue(string key);
        T GetValue<T>(string key) where T : class;
        bool GetBooleanValue(string key);
        void SetValue(string key, string value);
        void SetValue<T>(string key, T obj) where T : class;
        void SetBooleanValue(string key, bool value);
        string GetAppVersion();
        string GetOperatingSystem();
        string GetOperatingSystemVersion();
        string GetDeviceModel();
        string GetDeviceManufacturer();
        string GetDeviceUniqueIdentifier();
        string GetPreferredLanguages();
        void LogException(Exception ex);

    }
}
