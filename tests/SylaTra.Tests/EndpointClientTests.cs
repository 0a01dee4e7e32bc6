/*
 * Checks how EndpointClient maps endpoint answers into the app's login model and student list.
 * Most tests wrap DummyEndpoint. The multi-factor test wraps a DispatchProxy instead, and every
 * call on it returns a LoginResponse of the kind the test last set. This way each endpoint result
 * can be checked against the client's LoginResult without an account that is really in that state.
 */
using System.Linq;
using System.Reflection;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Enums;
using SylaTra.Service;
using SylaTra.Service.Enums;
using SylaTra.Service.Interfaces;
using SylaTra.Service.Models;
using Xunit;

namespace SylaTra.Tests
{
    public class EndpointClientTests
    {
        [Fact]
        public void Login_WithKnownLogin_GivesSuccessfulModelWithToken()
        {
            var client = new EndpointClient(new DummyEndpoint());

            var model = client.Login("demo", "test12", false, "1.0.0", "tests");

            Assert.Equal(LoginResult.Success, model.Result);
            Assert.False(string.IsNullOrEmpty(model.SecurityToken));
            Assert.Equal("demo", model.ReturnedAccount.LoginID);
        }

        [Fact]
        public void Login_WithWrongPassword_GivesFailedResult()
        {
            var client = new EndpointClient(new DummyEndpoint());

            var model = client.Login("demo", "wrong", false, "1.0.0", "tests");

            Assert.Equal(LoginResult.Failed, model.Result);
            Assert.Null(model.SecurityToken);
        }

        /// <summary>Answers every call with a sign-in result of the kind it holds.</summary>
        public class LogonEndpoint : DispatchProxy
        {
            public MobileLogonResultType Result;
            /// <summary>
            /// Invoke ignores the method and its arguments, so every IEndpoint call, whether
            /// sign-in or code check, gets the same LoginResponse. Only calls that return
            /// LoginResponse fit.
            /// </summary>
            protected override object Invoke(MethodInfo targetMethod, object[] args) => new LoginResponse { LoginResult = Result };
        }

        [Fact]
        public void Login_AwaitingMfaOrWithABadCode_GivesThoseResults()
        {
            // DispatchProxy.Create returns an IEndpoint that is also a LogonEndpoint. That is why
            // the casts through object below can change Result between calls.
            var endpoint = DispatchProxy.Create<IEndpoint, LogonEndpoint>();
            var client = new EndpointClient(endpoint);

            ((LogonEndpoint)(object)endpoint).Result = MobileLogonResultType.IncompleteMFA;
            Assert.Equal(LoginResult.IncompleteMFA, client.Login("demo", "test12", false, "1.0.0", "tests").Result);
            ((LogonEndpoint)(object)endpoint).Result = MobileLogonResultType.InvalidOTP;
            Assert.Equal(LoginResult.InvalidOTP, client.VerifyMfaCode("token", "success", "123456", false).Result);
            ((LogonEndpoint)(object)endpoint).Result = MobileLogonResultType.InvalidPassword;
            // The client has no separate result for InvalidPassword and maps it to Failed.
            Assert.Equal(LoginResult.Failed, client.Login("demo", "wrong", false, "1.0.0", "tests").Result);
        }

        [Fact]
        public void GetStudents_ReturnsTheHouseholdsStudents()
        {
            var client = new EndpointClient(new DummyEndpoint());
            // The token from a real DummyEndpoint sign-in is needed, because GetStudents answers
            // per signed-in household.
            var token = client.Login("demo", "test12", false, "1.0.0", "tests").SecurityToken;

            var students = client.GetStudents(token).ToList();

            Assert.NotEmpty(students);
            // Comparing whole sequences checks both the contents and their order against the
            // seeded DummyClientData students.
            Assert.Equal(DummyClientData.Students.Select(s => s.StudentSID), students.Select(s => s.StudentSID));
            Assert.Equal(DummyClientData.Students.Select(s => s.FirstName), students.Select(s => s.FirstName));
            Assert.Equal(DummyClientData.Students.Select(s => s.Balance), students.Select(s => s.Balance));
        }
    }
}
