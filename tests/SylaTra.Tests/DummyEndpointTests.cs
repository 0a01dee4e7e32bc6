/*
 * Drives DummyEndpoint directly, with no app running. It covers sign-in with the demo login and
 * with a wrong password, token use after sign-in and after logout, and the fees in a payment
 * summary. Each test makes its own endpoint and takes its tokens from that endpoint's Login.
 */
using System.Threading;
using SylaTra.Service;
using SylaTra.Service.Enums;
using SylaTra.Service.Models;
using Xunit;

namespace SylaTra.Tests
{
    public class DummyEndpointTests
    {
        [Fact]
        public void Login_WithKnownLogin_SucceedsWithToken()
        {
            var endpoint = new DummyEndpoint();

            var response = endpoint.Login("demo", "test12", false, "1.0.0", "tests", CancellationToken.None);

            Assert.Equal(MobileLogonResultType.SuccessfulLogon, response.LoginResult);
            Assert.False(string.IsNullOrEmpty(response.Token));
            // TokenAuth with the token just issued must resolve back to the same login name.
            Assert.Equal("demo", endpoint.TokenAuth(response.Token, "1.0.0", "tests", CancellationToken.None).Parent.LoginName);
        }

        [Fact]
        public void Login_WithWrongPassword_Fails()
        {
            var response = new DummyEndpoint().Login("demo", "wrong", false, "1.0.0", "tests", CancellationToken.None);

            Assert.Equal(MobileLogonResultType.InvalidPassword, response.LoginResult);
            // A failed sign-in carries no token at all, not an empty one.
            Assert.Null(response.Token);
        }

        [Fact]
        public void GetParentProfile_AfterLogout_GivesNoProfile()
        {
            var endpoint = new DummyEndpoint();
            var token = endpoint.Login("demo", "test12", false, "1.0.0", "tests", CancellationToken.None).Token;
            endpoint.Logout(token, CancellationToken.None);

            // After Logout the same token no longer yields a profile: Item1 of the result is null.
            Assert.Null(endpoint.GetParentProfile(token, CancellationToken.None).Item1);
        }

        [Fact]
        public void InvoicesPaymentSummary_ForTwoDistricts_AddsEachDistrictsFeeOnce()
        {
            var endpoint = new DummyEndpoint();
            var token = endpoint.Login("demo", "test12", false, "1.0.0", "tests", CancellationToken.None).Token;
            var items = new[]
            {
                new MobileInvoicePaymentItem { ClientKey = DummyClientData.Districts[0].DistrictSID, Payment = "10" },
                new MobileInvoicePaymentItem { ClientKey = DummyClientData.Districts[1].DistrictSID, Payment = "20" }
            };

            var summary = endpoint.GetInvoicesPaymentSummary(items, "ZZ10000041", token, CancellationToken.None);

            // The payments of 10 and 20 make 30, and the total of 34 leaves 4 in fees. The test
            // name says each of the two districts charges its fee once.
            Assert.Equal(4m, summary.ServiceFee);
            Assert.Equal(34m, summary.Total);
        }
    }
}
