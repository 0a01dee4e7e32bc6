/*
 * Keeps an in-memory set of fixed demo logins and parent profiles behind one shared instance, and
 * issues tokens for them. AuthenticateUser checks a password against Users, builds a MobileParent
 * from the matching entry in ParentProfiles, and records the reply in AuthenticatedUsers under a
 * (token, username) pair. GetUser finds that pair by token alone, and GetUserByToken and
 * GetParentProfile both go through it. The three dictionaries are the only state, and they live as
 * long as the instance. Tokens stay valid until ClearAuthenticatedUsers empties the table.
 */
using System;
using System.Collections.Generic;
using SylaTra.Service.Models;
using SylaTra.Service.Enums;

namespace SylaTra.Service
{
    public sealed class DummyUserManager
    {
        /// <summary>
        /// The one shared instance; every caller sees the same users, profiles and tokens.
        /// </summary>
        public static DummyUserManager Instance { get; }
        /// <summary>
        /// Runs once, before the type is first used, so Instance is never null when read.
        /// </summary>
        static DummyUserManager()
        {
            Instance = new DummyUserManager();
        }

        /// <summary>
        /// The key pairs a GUID token with the lowercased login name, so finding an entry by token
        /// alone takes a scan of the keys (see GetUser). A new pair is added on each successful
        /// login, and pairs are only removed by ClearAuthenticatedUsers.
        /// </summary>
        private Dictionary<KeyValuePair<string, string>, LoginResponse> AuthenticatedUsers { get; set; } = new Dictionary<KeyValuePair<string, string>, LoginResponse>();

        /// <summary>
        /// Keyed by lowercased login name, the same key as Users; the objects stored here are
        /// handed straight to callers, so edits to them persist.
        /// </summary>
        public Dictionary<string, MobileParentProfileResponse> ParentProfiles { get; set; } = new Dictionary<string, MobileParentProfileResponse>();

        /// <summary>
        /// Login name to password; keys must be lowercase, because AuthenticateUser lowercases the
        /// name before looking it up.
        /// </summary>
        public Dictionary<string, string> Users { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// Private, so Instance is the only object; SetupUsers seeds both dictionaries before
        /// anything can read them.
        /// </summary>
        private DummyUserManager()
        {
            SetupUsers();
        }

        /// <summary>
        /// Invalidates every issued token at once; after this, GetUserByToken returns the failure
        /// reply and GetParentProfile returns null for any old token.
        /// </summary>
        public void ClearAuthenticatedUsers()
        {
            AuthenticatedUsers.Clear();
        }

        /// <summary>
        /// Login names are matched case-insensitively, for example "Demo" finds "demo", but
        /// passwords are compared exactly, case included. A null username throws at ToLower. The
        /// district is copied onto the parent as given.
        /// </summary>
        public LoginResponse AuthenticateUser(string username, string password, MobileDistrict district)
        {
            username = username.ToLower();
            // Starts as the failure reply, so an unknown name and a wrong password give the same
            // message and result.
            var authResponse = new LoginResponse
            {
                Message = "Username or password was incorrect.",
                LoginResult = MobileLogonResultType.InvalidPassword
            };

            if (!Users.ContainsKey(username)) {return authResponse;}

            // ContainsKey has already passed, so this lookup always finds a value here.
            Users.TryGetValue(username, out var userPassword);
            // Ordinal, case-sensitive comparison; "Test12" does not match "test12", and a null
            // password gives false.
            if(userPassword.Equals(password))
            {
                // A fresh GUID per login, so a second login by the same user gets a new token and
                // the earlier one keeps working.
                Guid token = Guid.NewGuid();

                // Each of the 18 seeded logins has a profile under the same key; a name added to
                // Users without one leaves profile null, and the next statement throws.
                ParentProfiles.TryGetValue(username, out var profile);

                // ParentSID and UserGuid are the same fixed values for every login, and terms are
                // shown as accepted 14 days before the current local time. Only the "terms" login
                // gets the status "unknown".
                var parent = new MobileParent
                {
                    FirstName = profile.FirstName,
                    LastName = profile.LastName,
                    ParentSID = "1",
                    UserGuid = "C8A099A9-F145-430D-AAF5-AF219C86CDBE",
                    Email = profile.EmailAddress,
                    District = district,
                    TosAcceptedDate = DateTime.Now.AddDays(-14),
                    TosAcceptedStatus = username.Equals("terms") ? "unknown" : "accepted",
                    TosVersion = 0,
                    LoginName = profile.UserLoginID
                };

                // Replaces the failure reply; Message is left unset on success.
                authResponse = new LoginResponse
                {
                    Parent = parent,
                    Token = token.ToString(),
                    LoginResult = MobileLogonResultType.SuccessfulLogon
                };

                // Stores the whole reply, so GetUserByToken later returns this same object for the
                // token.
                AuthenticatedUsers.Add(new KeyValuePair<string, string>(token.ToString(), username), authResponse);
            }

            return authResponse;

        }

        /// <summary>
        /// Resolves the token to its (token, username) pair with GetUser, then looks the pair up.
        /// An unknown token yields the default pair, which matches no stored key, so the lookup
        /// leaves the reply null.
        /// </summary>
        public LoginResponse GetUserByToken(string token)
        {
            var user = GetUser(token);
            AuthenticatedUsers.TryGetValue(user, out var loginResponse);

            // Unknown or cleared tokens get an InvalidPassword result with no message and no
            // parent, rather than null.
            loginResponse ??= new LoginResponse { LoginResult = MobileLogonResultType.InvalidPassword };

            return loginResponse;
        }

        /// <summary>
        /// Returns the shared profile instance itself, so any change made by a caller persists for
        /// later sign-ins. An unknown token gives a default pair with a null Value, and so null.
        /// </summary>
        public MobileParentProfileResponse GetParentProfile(string token)
        {
            // A null or empty token returns null at once, without scanning the token table.
            if (string.IsNullOrEmpty(token)) return null;
            var requestUser = GetUser(token);
            if (requestUser.Value == null) return null;

            // The pair's Value is the lowercased login name saved at sign-in, which is also the
            // profile key.
            ParentProfiles.TryGetValue(requestUser.Value, out var profile);
            return profile;
        }

        /// <summary>
        /// Seeds 18 logins, all with the same password, and one profile per login under the same
        /// name. Profiles differ only in the fields that set up each case, such as an empty phone
        /// number or missing security answers. Adding a duplicate name here throws from
        /// Dictionary.Add, which would stop the static constructor.
        /// </summary>
        private void SetupUsers()
        {
            Users.Add("demo", "test12");
            Users.Add("nomobile", "test12");
            Users.Add("terms", "test12");
            Users.Add("nosecurity", "test12");
            Users.Add("nosecurity2", "test12");
            Users.Add("nonregistered", "test12");
            Users.Add("noautopay", "test12");
            Users.Add("nostudent", "test12");
            Users.Add("demoannualfee", "test12");
            Users.Add("nofpregistration", "test12");
            Users.Add("fppaymentfailedactive", "test12");
            Users.Add("fppaymentfailedexpired", "test12");
            Users.Add("fppaymentrenewal", "test12");
            Users.Add("fpcanceled", "test12");
            Users.Add("fpactive", "test12");
            Users.Add("fpexpired", "test12");
            Users.Add("fprenewalpendingactive", "test12");
            Users.Add("fprenewalpendingexpired", "test12");

            // A single region dictionary is shared by reference across every profile, so changing
            // it through one profile changes it for all.
            Dictionary<string,string> region = new Dictionary<string, string>();
            region.Add("AZ.US","Arizona");

            // The eight fp logins get profiles that match each other in every field except
            // UserLoginID.
            ParentProfiles.Add("fpactive", new MobileParentProfileResponse
            {
                FirstName = "Demo",
                LastName = "Account",
                UserLoginID = "fpactive",
                SecurityQuestion = "oldestnephew",
                SecurityQuestion2 = "highschoolcity",
                EmailAddress = "parent@demo.example",
                MobilePhone = "5555550100",
                UserPrefConfirmPayment = true,
                UserPrefEmailNews = true,
                MobileOptIn = false,
                HasSecurityAnswerOne = true,
                HasSecurityAnswerTwo = true,
                SecurityAnswer = "123",
                SecurityAnswer2 = "123",
                DistrictName = "OneDistrict",
                DistrictSID = "ZZJ22K7JR50ZCV3",
                Region = region
            });

            ParentProfiles.Add("fpexpired", new MobileParentProfileResponse
            {
                FirstName = "Demo",
                LastName = "Account",
                UserLoginID = "fpexpired",
                SecurityQuestion = "oldestnephew",
                SecurityQuestion2 = "highschoolcity",
                EmailAddress = "parent@demo.example",
                MobilePhone = "5555550100",
                UserPrefConfirmPayment = true,
                UserPrefEmailNews = true,
                MobileOptIn = false,
                HasSecurityAnswerOne = true,
                HasSecurityAnswerTwo = true,
                SecurityAnswer = "123",
                SecurityAnswer2 = "123",
                DistrictName = "OneDistrict",
                DistrictSID = "ZZJ22K7JR50ZCV3",
                Region = region
            });

            ParentProfiles.Add("fprenewalpendingactive", new MobileParentProfileResponse
            {
                FirstName = "Demo",
                LastName = "Account",
                UserLoginID = "fprenewalpendingactive",
                SecurityQuestion = "oldestnephew",
                SecurityQuestion2 = "highschoolcity",
                EmailAddress = "parent@demo.example",
                MobilePhone = "5555550100",
                UserPrefConfirmPayment = true,
                UserPrefEmailNews = true,
                MobileOptIn = false,
                HasSecurityAnswerOne = true,
                HasSecurityAnswerTwo = true,
                SecurityAnswer = "123",
                SecurityAnswer2 = "123",
                DistrictName = "OneDistrict",
                DistrictSID = "ZZJ22K7JR50ZCV3",
                Region = region
            });

            ParentProfiles.Add("fprenewalpendingexpired", new MobileParentProfileResponse
            {
                FirstName = "Demo",
                LastName = "Account",
                UserLoginID = "fprenewalpendingexpired",
                SecurityQuestion = "oldestnephew",
                SecurityQuestion2 = "highschoolcity",
                EmailAddress = "parent@demo.example",
                MobilePhone = "5555550100",
                UserPrefConfirmPayment = true,
                UserPrefEmailNews = true,
                MobileOptIn = false,
                HasSecurityAnswerOne = true,
                HasSecurityAnswerTwo = true,
                SecurityAnswer = "123",
                SecurityAnswer2 = "123",
                DistrictName = "OneDistrict",
                DistrictSID = "ZZJ22K7JR50ZCV3",
                Region = region
            });

            ParentProfiles.Add("fppaymentrenewal", new MobileParentProfileResponse
            {
                FirstName = "Demo",
                LastName = "Account",
                UserLoginID = "fppaymentrenewal",
                SecurityQuestion = "oldestnephew",
                SecurityQuestion2 = "highschoolcity",
                EmailAddress = "parent@demo.example",
                MobilePhone = "5555550100",
                UserPrefConfirmPayment = true,
                UserPrefEmailNews = true,
                MobileOptIn = false,
                HasSecurityAnswerOne = true,
                HasSecurityAnswerTwo = true,
                SecurityAnswer = "123",
                SecurityAnswer2 = "123",
                DistrictName = "OneDistrict",
                DistrictSID = "ZZJ22K7JR50ZCV3",
                Region = region
            });

            ParentProfiles.Add("fppaymentfailedactive", new MobileParentProfileResponse
            {
                FirstName = "Demo",
                LastName = "Account",
                UserLoginID = "fppaymentfailedactive",
                SecurityQuestion = "oldestnephew",
                SecurityQuestion2 = "highschoolcity",
                EmailAddress = "parent@demo.example",
                MobilePhone = "5555550100",
                UserPrefConfirmPayment = true,
                UserPrefEmailNews = true,
                MobileOptIn = false,
                HasSecurityAnswerOne = true,
                HasSecurityAnswerTwo = true,
                SecurityAnswer = "123",
                SecurityAnswer2 = "123",
                DistrictName = "OneDistrict",
                DistrictSID = "ZZJ22K7JR50ZCV3",
                Region = region
            });

            ParentProfiles.Add("fppaymentfailedexpired", new MobileParentProfileResponse
            {
                FirstName = "Demo",
                LastName = "Account",
                UserLoginID = "fppaymentfailedexpired",
                SecurityQuestion = "oldestnephew",
                SecurityQuestion2 = "highschoolcity",
                EmailAddress = "parent@demo.example",
                MobilePhone = "5555550100",
                UserPrefConfirmPayment = true,
                UserPrefEmailNews = true,
                MobileOptIn = false,
                HasSecurityAnswerOne = true,
                HasSecurityAnswerTwo = true,
                SecurityAnswer = "123",
                SecurityAnswer2 = "123",
                DistrictName = "OneDistrict",
                DistrictSID = "ZZJ22K7JR50ZCV3",
                Region = region
            });

            ParentProfiles.Add("fpcanceled", new MobileParentProfileResponse
            {
                FirstName = "Demo",
                LastName = "Account",
                UserLoginID = "fpcanceled",
                SecurityQuestion = "oldestnephew",
                SecurityQuestion2 = "highschoolcity",
                EmailAddress = "parent@demo.example",
                MobilePhone = "5555550100",
                UserPrefConfirmPayment = true,
                UserPrefEmailNews = true,
                MobileOptIn = false,
                HasSecurityAnswerOne = true,
                HasSecurityAnswerTwo = true,
                SecurityAnswer = "123",
                SecurityAnswer2 = "123",
                DistrictName = "OneDistrict",
                DistrictSID = "ZZJ22K7JR50ZCV3",
                Region = region
            });

            ParentProfiles.Add("demo", new MobileParentProfileResponse
            {
                FirstName = "Demo",
                LastName = "Account",
                UserLoginID = "demo",
                SecurityQuestion = "oldestnephew",
                SecurityQuestion2 = "highschoolcity",
                EmailAddress = "parent@demo.example",
                MobilePhone = "5555550100",
                UserPrefConfirmPayment = true,
                UserPrefEmailNews = true,
                MobileOptIn = false,
                HasSecurityAnswerOne = true,
                HasSecurityAnswerTwo = true,
                SecurityAnswer = "123",
                SecurityAnswer2 = "123",
                DistrictName = "OneDistrict",
                DistrictSID = "ZZJ22K7JR50ZCV3",
                Region = region
            });

            // MobilePhone is empty for this login; the other fields match the demo profile.
            ParentProfiles.Add("nomobile", new MobileParentProfileResponse
            {
                FirstName = "No",
                LastName = "Mobile",
                UserLoginID = "nomobile",
                SecurityQuestion = "oldestnephew",
                SecurityQuestion2 = "highschoolcity",
                EmailAddress = "parent@demo.example",
                MobilePhone = "",
                UserPrefConfirmPayment = true,
                UserPrefEmailNews = true,
                MobileOptIn = false,
                HasSecurityAnswerOne = true,
                HasSecurityAnswerTwo = true,
                SecurityAnswer = "123",
                SecurityAnswer2 = "123",
                DistrictName = "OneDistrict",
                DistrictSID = "ZZJ22K7JR50ZCV3",
                Region = region
            });

            // The second security question is empty, and HasSecurityAnswerTwo and SecurityAnswer2
            // are left unset; the phone number is also empty.
            ParentProfiles.Add("nosecurity2", new MobileParentProfileResponse
            {
                FirstName = "No",
                LastName = "Mobile",
                UserLoginID = "nosecurity2",
                SecurityQuestion = "oldestnephew",
                SecurityQuestion2 = "",
                EmailAddress = "parent@demo.example",
                MobilePhone = "",
                UserPrefConfirmPayment = true,
                UserPrefEmailNews = true,
                MobileOptIn = false,
                HasSecurityAnswerOne = true,
                SecurityAnswer = "123",
                DistrictName = "OneDistrict",
                DistrictSID = "ZZJ22K7JR50ZCV3",
                Region = region
            });

            // No security answers are set, although both Has flags are true; AuthenticateUser also
            // marks this login's terms status as "unknown".
            ParentProfiles.Add("terms", new MobileParentProfileResponse
            {
                FirstName = "No",
                LastName = "Terms",
                UserLoginID = "terms",
                SecurityQuestion = "oldestnephew",
                SecurityQuestion2 = "highschoolcity",
                EmailAddress = "parent@demo.example",
                MobilePhone = "",
                UserPrefConfirmPayment = true,
                UserPrefEmailNews = true,
                MobileOptIn = false,
                HasSecurityAnswerOne = true,
                HasSecurityAnswerTwo = true,
                DistrictName = "OneDistrict",
                DistrictSID = "ZZJ22K7JR50ZCV3",
                Region = region
            });

            // Both security questions, the email and the phone are empty, and both Has flags are
            // false.
            ParentProfiles.Add("nosecurity", new MobileParentProfileResponse
            {
                FirstName = "No",
                LastName = "Security",
                UserLoginID = "nosecurity",
                SecurityQuestion = "",
                SecurityQuestion2 = "",
                EmailAddress = "",
                MobilePhone = "",
                UserPrefConfirmPayment = true,
                UserPrefEmailNews = true,
                MobileOptIn = false,
                HasSecurityAnswerOne = false,
                HasSecurityAnswerTwo = false,
                DistrictName = "OneDistrict",
                DistrictSID = "ZZJ22K7JR50ZCV3",
                Region = region
            });

            ParentProfiles.Add("nonregistered", new MobileParentProfileResponse
            {
                FirstName = "nonregistered",
                LastName = "Account",
                UserLoginID = "nonregistered",
                SecurityQuestion = "oldestnephew",
                SecurityQuestion2 = "highschoolcity",
                EmailAddress = "parent@demo.example",
                MobilePhone = "5555550100",
                UserPrefConfirmPayment = true,
                UserPrefEmailNews = true,
                MobileOptIn = false,
                HasSecurityAnswerOne = true,
                HasSecurityAnswerTwo = true,
                SecurityAnswer = "123",
                SecurityAnswer2 = "123",
                DistrictName = "OneDistrict",
                DistrictSID = "ZZJ22K7JR50ZCV3",
                Region = region
            });

            ParentProfiles.Add("noautopay", new MobileParentProfileResponse
            {
                FirstName = "noautopay",
                LastName = "noautopay",
                UserLoginID = "noautopay",
                SecurityQuestion = "noautopay",
                SecurityQuestion2 = "highschoolcity",
                EmailAddress = "parent@demo.example",
                MobilePhone = "5555550100",
                UserPrefConfirmPayment = true,
                UserPrefEmailNews = true,
                MobileOptIn = false,
                HasSecurityAnswerOne = true,
                HasSecurityAnswerTwo = true,
                SecurityAnswer = "123",
                SecurityAnswer2 = "123",
                DistrictName = "OneDistrict",
                DistrictSID = "ZZJ22K7JR50ZCV3",
                Region = region
            });

            ParentProfiles.Add("nostudent", new MobileParentProfileResponse
            {
                FirstName = "nostudent",
                LastName = "nostudent",
                UserLoginID = "nostudent",
                SecurityQuestion = "nostudent",
                SecurityQuestion2 = "highschoolcity",
                EmailAddress = "parent@demo.example",
                MobilePhone = "5555550100",
                UserPrefConfirmPayment = true,
                UserPrefEmailNews = true,
                MobileOptIn = false,
                HasSecurityAnswerOne = true,
                HasSecurityAnswerTwo = true,
                SecurityAnswer = "123",
                SecurityAnswer2 = "123",
                DistrictName = "OneDistrict",
                DistrictSID = "ZZJ22K7JR50ZCV3",
                Region = region
            });

            // This profile and the next use a different email from the others.
            ParentProfiles.Add("demoannualfee", new MobileParentProfileResponse
            {
                FirstName = "DemoAnnualFee",
                LastName = "Account",
                UserLoginID = "demoannualfee",
                SecurityQuestion = "oldestnephew",
                SecurityQuestion2 = "highschoolcity",
                EmailAddress = "fee@demo.example",
                MobilePhone = "5555550100",
                UserPrefConfirmPayment = true,
                UserPrefEmailNews = true,
                MobileOptIn = false,
                HasSecurityAnswerOne = true,
                HasSecurityAnswerTwo = true,
                SecurityAnswer = "123",
                SecurityAnswer2 = "123",
                DistrictName = "OneDistrict",
                DistrictSID = "ZZJ22K7JR50ZCV3",
                Region = region
            });

            ParentProfiles.Add("nofpregistration", new MobileParentProfileResponse
            {
                FirstName = "DemoNoFP",
                LastName = "Registration",
                UserLoginID = "nofpregistration",
                SecurityQuestion = "oldestnephew",
                SecurityQuestion2 = "highschoolcity",
                EmailAddress = "fee@demo.example",
                MobilePhone = "5555550100",
                UserPrefConfirmPayment = true,
                UserPrefEmailNews = true,
                MobileOptIn = false,
                HasSecurityAnswerOne = true,
                HasSecurityAnswerTwo = true,
                SecurityAnswer = "123",
                SecurityAnswer2 = "123",
                DistrictName = "OneDistrict",
                DistrictSID = "ZZJ22K7JR50ZCV3",
                Region = region
            });
        }

        
        /// <summary>
        /// Linear scan over every issued pair, so its cost grows with each login since the last
        /// clear. The match is ordinal and exact on the token. With no match, including a null
        /// token, the default pair comes back, with null Key and Value.
        /// </summary>
        public KeyValuePair<string, string> GetUser(string token)
        {
            var requestUser = new KeyValuePair<string, string>();
            foreach (KeyValuePair<string,string> u in  AuthenticatedUsers.Keys)
            {
                // Stored keys always hold a GUID string, so Equals is never called on null here.
                if (!u.Key.Equals(token)) continue;
                requestUser = u;
                break;
            }
            return requestUser;
        }
    }
}
