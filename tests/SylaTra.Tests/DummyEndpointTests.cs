using System.Threading;
using SylaTra.Service;
using SylaTra.Service.Enums;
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
            Assert.Equal("demo", endpoint.TokenAuth(response.Token, "1.0.0", "tests", CancellationToken.None).Parent.LoginName);
        }

        [Fact]
        public void Login_WithWrongPassword_Fails()
        {
            var response = new DummyEndpoint().Login("demo", "wrong", false, "1.0.0", "tests", CancellationToken.None);

            Assert.Equal(MobileLogonResultType.InvalidPassword, response.LoginResult);
            Assert.Null(response.Token);
        }
    }
}
