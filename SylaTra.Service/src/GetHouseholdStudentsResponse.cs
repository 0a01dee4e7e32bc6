/*
 * Wraps a list of student registrations; it is null unless set.
 */
using System.Collections.Generic;
using SylaTra.Service.Models;

namespace SylaTra.Service
{
    public class GetHouseholdStudentsResponse
    {
        public List<MobileStudentRegistration> StudentSearch { get; set; }
    }
}
