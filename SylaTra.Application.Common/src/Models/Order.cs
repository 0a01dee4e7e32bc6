namespace SylaTra.Application.Common.Models
{
    /// <summary>
    /// One district's part of a basket preview.
    /// </summary>
    public class Order
    {
    }

    /// <summary>
    /// A store product line of a completed order.
    /// </summary>
    public class OrderItem
    {
    }
}
