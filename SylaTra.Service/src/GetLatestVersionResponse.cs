/*
 * Versions starts as an empty list, so it can be enumerated before anything is assigned.
 */
using SylaTra.Service.Models;
using System.Collections.Generic;

namespace SylaTra.Service
{
    public class GetLatestVersionResponse
    {
        public IEnumerable<MobileAppVersion> Versions { get; set; } = new List<MobileAppVersion>();
    }
}
