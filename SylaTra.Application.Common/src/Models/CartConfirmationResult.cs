/*
 * Pairs the cart confirmations returned for a checkout with the service's error result code.
 */
using System.Collections.Generic;
using CALNOREN.JsonService.Client;

namespace SylaTra.Application.Common.Models
{
    public class CartConfirmationResult
    {
        public IEnumerable<CartConfirmation> CartConfirmation { get; set; }
        public ErrorResultCode ResultCode { get; set; }
    }
}
