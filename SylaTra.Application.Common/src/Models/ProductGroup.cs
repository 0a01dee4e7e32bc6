namespace SylaTra.Application.Common.Models
{
    /// <summary>
    /// A store product group; the service sends no fields for it.
    /// </summary>
    public class ProductGroup
    {
    }
}
