/*
 * Request whose ClientKey, ProductKey and BasketKey match the three route placeholders, with Token
 * sent as a header. It derives from Return<List<MobileProductHouseholdStudent>> rather than
 * implementing IReturn, and keeps an explicit public parameterless constructor.
 */
using System.Collections.Generic;
using SylaTra.Service.Models;
using CALNOREN.JsonService.Client;

namespace SylaTra.Service
{
    [Route("mobileapi/9.0/utils/districts/{ClientKey}/catalog/{ProductKey}/productHouseholdStudentData/basket/{BasketKey}", false)]
    public class GetProductHouseholdStudentData : Return<List<MobileProductHouseholdStudent>>
    {
        public GetProductHouseholdStudentData() {}

        [HttpHeader("token")]
        public string Token { get; set; }
        public string ClientKey { get; set; }
        public string ProductKey { get; set; }
        public string BasketKey { get; set; }
    }
}
