using System.Linq;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Enums;
using SylaTra.Service;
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

        [Fact]
        public void GetStudents_ReturnsTheHouseholdsStudents()
        {
            var client = new EndpointClient(new DummyEndpoint());
            var token = client.Login("demo", "test12", false, "1.0.0", "tests").SecurityToken;

            var students = client.GetStudents(token).ToList();

            Assert.NotEmpty(students);
            Assert.Equal(DummyClientData.Students.Select(s => s.StudentSID), students.Select(s => s.StudentSID));
            Assert.Equal(DummyClientData.Students.Select(s => s.FirstName), students.Select(s => s.FirstName));
            Assert.Equal(DummyClientData.Students.Select(s => s.Balance), students.Select(s => s.Balance));
        }
    }
}
