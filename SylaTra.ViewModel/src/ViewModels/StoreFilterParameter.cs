using System.Collections.Generic;
using SylaTra.Application.Common.Models;

namespace SylaTra.ViewModel.ViewModels
{
    /// <summary>
    /// Navigation input for the store landing screen: the filters to apply.
    /// </summary>
    public class StoreFilterParameter
    {
        public List<FilterItem> FilterItems { get; set; }
    }
}
