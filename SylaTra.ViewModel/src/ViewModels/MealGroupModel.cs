using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace SylaTra.ViewModel.ViewModels
{
    using System.Linq.Expressions;
    using Application.Common;
    using Application.Common.Logging;
    using Application.Common.Models;
    using Application.Common.ViewModels;
    using Helpers;
    using Localization;

    public class MealGroupModel : ObservableCollection<MealHistoryCellModel>
    {
        public MealGroupModel(List<MealHistoryCellModel> list) : base(list)
        {
            
        }
       
        public void AddMealHistory(List<MealHistoryModel> meals)
        {
            foreach (var m in meals)
                Add(new MealHistoryCellModel(m));
        }

        public string GroupName { get; set; }
        public string GroupUpdated { get; set; }
        public Color GroupColor { get; set; }

        public static List<MealHistoryCellModel> GetConvertedList(List<MealHistoryModel> list)
        {
            var converted = new List<MealHistoryCellModel>();
            foreach (var model in list)
            {
                MealHistoryCellModel cellModel = new MealHistoryCellModel(model);
                converted.Add(cellModel);
            }
           
            return converted;
        }

    }

    public class MealHistoryCellModel : MealHistoryModel
    {
        public MealHistoryCellModel()
        {
            CellColor = Color.White;
            IsVisible = true;
            CellHeight = -1;
        }

        public MealHistoryCellModel(MealHistoryModel model)
            : this()
        {
            StudentSID = model.StudentSID;
            Date = model.Date;
            Meal = model.Meal;
            Amount = model.Amount;
            Session = model.Session;
        }

        public Color CellColor { get; set; }
        public bool IsVisible { get; set; }
        public int CellHeight { get; set; }
        
    }
}
