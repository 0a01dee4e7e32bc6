/*
 * Groups a list of filter options under an optional header.
 */
using System.Collections.Generic;

namespace SylaTra.Application.Common.Models
{
    public class FilterItem
    {
        public string Header { get; set; }
        public List<FilterItemModel> Items { get; set; }
        /// <summary>
        /// The parameterless constructor leaves Items null, and the one-argument constructor leaves
        /// Header null.
        /// </summary>
        public FilterItem()
        {
        }

        public FilterItem(List<FilterItemModel> list, string header)
        {
            Header = header;
            Items = list;
        }
        public FilterItem(List<FilterItemModel> list)
        {
            Items = list;
        }
    }
}
