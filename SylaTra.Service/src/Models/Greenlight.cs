/*
 * Carry balances, transactions and household links for Greenlight cards. A card belongs to a
 * household through HouseholdId. Household balances list each child's balances, split into
 * spending, giving and saving. Linking or registering a household returns only a status.
 */
using System;
using System.Collections.Generic;

namespace SylaTra.Service.Models
{
    public class MobileGreenlightCard
    {
        public string Id { get; set; }
        public string HouseholdId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public decimal Balance { get; set; }
        public DateTime BalanceLastUpdated { get; set; }
        /// <summary>
        /// LinkedToHousehold and GreenlightChildLinkRejected are separate flags, so a card can be
        /// unlinked without having been rejected.
        /// </summary>
        public bool LinkedToHousehold { get; set; }
        public bool GreenlightChildLinkRejected { get; set; }
    }

    /// <summary>
    /// Balance is text, while Spending, Giving and Saving are amounts.
    /// </summary>
    public class MobileGreenlightStudentBalances
    {
        public string ChildId { get; set; }
        public string HouseholdId { get; set; }
        public string Balance { get; set; }
        public decimal Spending { get; set; }
        public decimal Giving { get; set; }
        public decimal Saving { get; set; }
        public bool LinkedToHousehold { get; set; }
    }

    public class MobileGreenlightHouseholdBalances
    {
        public string FamilyId { get; set; }
        /// <summary>
        /// One entry per child of the FamilyId household.
        /// </summary>
        public List<MobileGreenlightStudentBalances> ChildAccountBalances { get; set; }
    }

    public class MobileGreenlightStudentTransaction
    {
        public string Message { get; set; }
        public string Merchant { get; set; }
        public decimal Amount { get; set; }
        /// <summary>
        /// TransactionDate is a DateTime here, unlike the text dates of student meal transactions.
        /// </summary>
        public DateTime TransactionDate { get; set; }
        public string TransactionType { get; set; }
    }

    public class GreenlightLinkingResponse
    {
        public string Status { get; set; }
    }

    public class MobileGreenLightAccountInfo
    {
    }

    public class MobileRegisterGreenLightAccountResponse
    {
        public string Status { get; set; }
    }
}
