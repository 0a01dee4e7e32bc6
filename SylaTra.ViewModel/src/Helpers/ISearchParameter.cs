using System;
using System.Collections.Generic;
using SylaTra.Application.Common.Models;

namespace SylaTra.ViewModel.Helpers
{
    /// <summary>
    /// Searches by the text typed in a search drawer. Covariant, so a district or school searcher
    /// can stand where a searcher of ISearchValue is expected.
    /// </summary>
    public interface ISearchParameter<out T>
    {
        IEnumerable<T> Get(string searchText);
    }

    /// <summary>
    /// Runs the search function it was given.
    /// </summary>
    public class SearchParameter<T> : ISearchParameter<T>
    {
        private readonly Func<string, IEnumerable<T>> _search;

        public SearchParameter(Func<string, IEnumerable<T>> search)
        {
            _search = search;
        }

        public IEnumerable<T> Get(string searchText) => _search(searchText);
    }

    public class DistrictSearchParameter : SearchParameter<District>
    {
        public DistrictSearchParameter(Func<string, IEnumerable<District>> search) : base(search) { }
    }

    public class SchoolSearchParameter : SearchParameter<School>
    {
        public SchoolSearchParameter(Func<string, IEnumerable<School>> search) : base(search) { }
    }
}
