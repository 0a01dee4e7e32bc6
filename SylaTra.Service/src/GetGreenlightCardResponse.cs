/*
 * Status reply extended with a family id and a list of child cards, both marked as data members.
 */
using SylaTra.Service.Models;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SylaTra.Service
{
    public class GetGreenlightCardResponse : StatusResponseV2
    {
        [DataMember] public string FamilyId { get; set; }
        [DataMember] public List<MobileGreenlightCard> MobileGreenlightChild { get; set; }
    }
}
