/*
 * Store reply that adds one product to the shared totals and errors.
 */
using SylaTra.Service.Models;

namespace SylaTra.Service
{
    public class GetProductResponse : BaseStoreResponse
    {
        public MobileProduct Product { get; set; }
    }
}
