using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SylaTra.ViewModel.ViewModels
{
    public class MenuGroupModel
    {
        public MenuGroupModel(string title)
        {
            this.Title = title;
        }

        public MenuGroupModel(string title, IList<MenuModel> items)
            : this(title)
        {
            this.Items = items;
        }

        public string Title { get; set; }
        public IList<MenuModel> Items { get; set; } = new List<MenuModel>();
    }

    public class SeparatorGroup : MenuGroupModel
    {
        public SeparatorGroup(string title) : base(title)
        {
        }

        public SeparatorGroup(string title, IList<MenuModel> items) : base(title, items)
        {
        }
    }

    public class MenuModel
    {
        public MenuModel()
        {
        }

        public string MenuText { get; set; }
        public Func<Task> MenuAction { get; set; }
        public string Icon { get; set; }

        public int Rotation { get; set; }
    }

    public class SeparatorModel : MenuModel
    {
        public SeparatorModel()
        {
        }
    }
}
