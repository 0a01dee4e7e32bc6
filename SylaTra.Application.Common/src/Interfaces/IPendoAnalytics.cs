/*
 * Analytics client contract: it is initialized directly or from a URL, can switch the visitor and
 * account, and tracks named events with string parameters.
 */
using System.Collections.Generic;

namespace SylaTra.Application.Common.Interfaces
{
    public interface IPendoAnalytics
    {
        void Init();
        void SwitchUser(string visitorId, string accountId);
        void Track(string eventName, IDictionary<string, string> @params);
        void InitWithUrl(string url);
    }
}
