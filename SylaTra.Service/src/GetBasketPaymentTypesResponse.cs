/*
 * Reply holding payment type names; the list is null unless something sets it.
 */
using System.Collections.Generic;

namespace SylaTra.Service
{
    public class GetBasketPaymentTypesResponse
    {
        public List<string> PaymentTypes { get; set; }
    }
}
