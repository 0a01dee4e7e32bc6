/*
 * Data for one web form field: its id, label, value and display mode.
 */
using SylaTra.Application.Common.Enums;

namespace SylaTra.Application.Common.Models
{
    public class BasketWebForm
    {
        public string Id { get; set; }
        public string Label { get; set; }
        public string Value { get; set; }
        public WebFormDisplay Display { get; set; }
    }
}
