/*
 * Groups quick-link items under a title for grouped list display. The generic class is a List that
 * takes the given items and keeps the title. The two subclasses fix the item type for general
 * links and school-card links.
 */
using System.Collections.Generic;
using SylaTra.Application.Common.Models;

namespace SylaTra.ViewModel.ViewModels
{
    /// <summary>
    /// Quick links that share a group title, listed under that title.
    /// </summary>
    public class QuickLinkGroup<T> : List<T>
    {
        public QuickLinkGroup(string groupTitle, IEnumerable<T> items) : base(items)
        {
            GroupTitle = groupTitle;
        }

        public string GroupTitle { get; }
    }

    public class QuickLinkGroup : QuickLinkGroup<QuickLinkItems>
    {
        public QuickLinkGroup(string groupTitle, IEnumerable<QuickLinkItems> items) : base(groupTitle, items) { }
    }

    public class QuickLinkSchoolGroup : QuickLinkGroup<QuickLinkSchoolCardItems>
    {
        public QuickLinkSchoolGroup(string groupTitle, IEnumerable<QuickLinkSchoolCardItems> items) : base(groupTitle, items) { }
    }
}
