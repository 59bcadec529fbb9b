/*
 * Drives the app through a PhoneDriver: each test starts it with a profile ("lender" or "agent"),
 * finds elements by descriptors, then types, taps or toggles, and checks the screen text that
 * Screen and Tap return, in which "== Name" marks the page shown and "label:" lines carry
 * messages. The tests also read App.User and App.CredentialService directly, so the signed-in user
 * and the saved credentials are checked alongside what the screen shows. Relaunch keeps the
 * phone's storage across a restart, which is how the tests see what a later launch remembers.
 * Requests records the path and query of every HTTP request so a test can check which account
 * calls were made.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Tracing;
using System.Linq;
using Stubs.Phone;
using Xunit;

namespace FenriRo.Tests
{
    /// <summary>Sign in, register, reset password, guest and log out (jobs J1-J5).</summary>
    public class AccountTests
    {
        /// <summary>Starts the app again on the storage the phone had, as the next launch does.</summary>
        static PhoneDriver Relaunch(PhoneDriver phone, string profile)
        {
            // The storage path is read while the driver is still running and then passed to the
            // new start, so the second launch finds whatever the first one saved. The caller must
            // keep the returned driver and quit it, since it replaces the one passed in.
            string storage = phone.Storage;
            phone.Quit();
            return PhoneDriver.Start("--profile", profile, "--storage", storage);
        }

        /// <summary>The address (path and query) of each HTTP request this process starts.</summary>
        sealed class Requests : EventListener
        {
            /// <summary>
            /// Events can arrive on other threads than the one reading Addresses, so every access
            /// to this list takes its lock.
            /// </summary>
            readonly List<string> addresses = new List<string>();

            public string[] Addresses
            {
                // Returns a copy taken under the lock, so a test can filter it while requests are
                // still being recorded.
                get { lock (addresses) return addresses.ToArray(); }
            }

            /// <summary>
            /// Only the System.Net.Http source is switched on, so events from other sources never
            /// reach OnEventWritten.
            /// </summary>
            protected override void OnEventSourceCreated(EventSource eventSource)
            {
                if (eventSource.Name == "System.Net.Http")
                    EnableEvents(eventSource, EventLevel.Informational);
            }

            protected override void OnEventWritten(EventWrittenEventArgs eventData)
            {
                // PayloadNames can be null, and the ?? -1 then fails the i >= 0 test, so such
                // events are skipped. Only RequestStart events that carry a pathAndQuery value are
                // kept. A sign-in therefore adds "/api/User/Login", and any query string would
                // show up in that same value after a "?".
                int i = eventData.PayloadNames?.IndexOf("pathAndQuery") ?? -1;
                if (eventData.EventName == "RequestStart" && i >= 0)
                    lock (addresses) addresses.Add((string)eventData.Payload[i]);
            }
        }

        /// <summary>
        /// Type replaces what an entry holds, so SignIn can be called again on the same page with a
        /// different password. Returns the screen after LOGIN is tapped.
        /// </summary>
        static string SignIn(PhoneDriver phone, string email, string password)
        {
            phone.Type(phone.Find("entry \"Email\""), email);
            phone.Type(phone.Find("entry \"Password\""), password);
            return phone.Tap(phone.Find("button: LOGIN"));
        }

        /// <summary>Switches the login page to registration, fills it in and taps REGISTER.</summary>
        static string Register(PhoneDriver phone, string email, string password, string firstName, string lastName)
        {
            // Expects the login page to be showing. The result depends on the profile: on "agent"
            // a new account lands signed in on MainPage, while on "lender" it lands on
            // RegistrationConfirmationPage.
            phone.Tap(phone.Find("Click here to register"));
            phone.Type(phone.Find("entry \"Email\""), email);
            phone.Type(phone.Find("entry \"Password\""), password);
            phone.Type(phone.Find("entry \"Confirm password\""), password);
            phone.Type(phone.Find("entry \"First name\""), firstName);
            phone.Type(phone.Find("entry \"Last name\""), lastName);
            return phone.Tap(phone.Find("button: REGISTER"));
        }

        [Fact]
        public void SignInWithStaySignedInSkipsLoginOnNextLaunch()
        {
            var phone = Phones.Start("--profile", "lender");
            try
            {
                Assert.Contains("== LoginPage", phone.Screen());
                // The toggle must be set before LOGIN. The test without it
                // (SignInWithoutStaySignedInAsksAgainOnNextLaunch) shows that the next launch asks
                // again.
                phone.Toggle(phone.Find("Stay signed in."));
                Assert.Contains("== MainPage", SignIn(phone, "lou.lender@example.com", "Lender#2026"));
                Assert.Equal("lou.lender@example.com", App.User.UserName);

                // After the relaunch there is no sign-in step, so both the MainPage check and
                // App.User come only from what the first launch saved.
                phone = Relaunch(phone, "lender");
                string screen = phone.Screen();
                Assert.Contains("== MainPage", screen);
                Assert.DoesNotContain("LoginPage", screen);
                Assert.Equal("lou.lender@example.com", App.User.UserName);
            }
            finally
            {
                phone.Quit();
            }
        }

        [Fact]
        public void SignInOnTitleAgentStartLoginSkipsLoginOnNextLaunch()
        {
            var phone = Phones.Start("--profile", "agent");
            try
            {
                Assert.Contains("== LoginPage", phone.Screen());
                phone.Toggle(phone.Find("Stay signed in."));
                // Same flow as the lender test, but with a consumer account on the agent profile.
                Assert.Contains("== MainPage", SignIn(phone, "jane.buyer@example.com", "Closing#2026"));

                phone = Relaunch(phone, "agent");
                Assert.Contains("== MainPage", phone.Screen());
                Assert.Equal("jane.buyer@example.com", App.User.UserName);
            }
            finally
            {
                phone.Quit();
            }
        }

        [Fact]
        public void RegisterAndSignInOnTitleAgentAppKeepThePasswordOutOfTheAddress()
        {
            // The listener is created before the phone starts, so requests made during startup are
            // recorded too. Both objects are disposed when the block ends.
            using (var requests = new Requests())
            using (var phone = Phones.Start("--profile", "agent"))
            {
                phone.Screen();
                // On the agent profile, registering signs the user straight in, with no
                // confirmation page.
                Assert.Contains("== MainPage", Register(phone, "nia.novak@example.com", "Novak&2026+x", "Nia", "Novak"));
                Assert.Equal("nia.novak@example.com", App.User.UserName);

                phone.Menu();
                phone.Tap(phone.Find("Logout"));
                // The password without its "+x" ending is refused, so the whole string typed at
                // registration must match.
                Assert.Contains("label: Invalid username or password.", SignIn(phone, "nia.novak@example.com", "Novak&2026"));
                Assert.Contains("== MainPage", SignIn(phone, "nia.novak@example.com", "Novak&2026+x"));

                // The exact comparison shows that there was one Register call and two Login calls
                // in that order, that none of them had a query string (so the password never
                // appears in an address), and that Logout made no /api/User/ request.
                var account = requests.Addresses.Where(a => a.StartsWith("/api/User/")).ToArray();
                Assert.Equal(new[] { "/api/User/Register", "/api/User/Login", "/api/User/Login" }, account);
            }
        }

        [Fact]
        public void SignInShowsValidationAndServerMessages()
        {
            using (var phone = Phones.Start("--profile", "lender"))
            {
                phone.Screen();
                // The checks run in order: an empty username is reported first, and the password
                // message only appears once the email is filled in.
                Assert.Contains("label: Please enter your username", phone.Tap(phone.Find("button: LOGIN")));
                phone.Type(phone.Find("entry \"Email\""), "lou.lender@example.com");
                Assert.Contains("label: Please enter your password", phone.Tap(phone.Find("button: LOGIN")));
                string screen = SignIn(phone, "lou.lender@example.com", "wrong");
                Assert.Contains("label: Invalid username or password.", screen);
                Assert.Contains("== LoginPage", screen);
                // A consumer's account is refused by the lender login with the server's own words.
                Assert.Contains("label: This account is not registered as a lender.", SignIn(phone, "jane.buyer@example.com", "Closing#2026"));
                // Every refused attempt above leaves no signed-in user.
                Assert.Null(App.User);
            }
        }

        [Fact]
        public void SignInWithoutStaySignedInAsksAgainOnNextLaunch()
        {
            var phone = Phones.Start("--profile", "lender");
            try
            {
                phone.Screen();
                Assert.Contains("== MainPage", SignIn(phone, "lou.lender@example.com", "Lender#2026"));

                // Without the toggle, the saved storage does not carry the sign-in, so the
                // relaunch shows LoginPage and App.User stays null.
                phone = Relaunch(phone, "lender");
                Assert.Contains("== LoginPage", phone.Screen());
                Assert.Null(App.User);
            }
            finally
            {
                phone.Quit();
            }
        }

        [Fact]
        public void RegisterLenderShowsConfirmationAndReturnsToLogin()
        {
            using (var phone = Phones.Start("--profile", "lender"))
            {
                phone.Screen();
                // On the lender profile, registering does not sign in; it shows a confirmation
                // page instead.
                string screen = Register(phone, "nia.novak@example.com", "Novak#2026", "Nia", "Novak");
                Assert.Contains("== RegistrationConfirmationPage", screen);
                Assert.Contains("An email has been sent to you to complete your registration.", screen);

                screen = phone.Tap(phone.Find("Return to login."));
                Assert.Contains("== LoginPage", screen);
                Assert.Contains("button: LOGIN", screen);
                // "Return to login." brings back the sign-in form rather than the registration
                // form, which is why the confirm field is gone.
                Assert.DoesNotContain("Confirm password", screen);
                // The new account signs in.
                Assert.Contains("== MainPage", SignIn(phone, "nia.novak@example.com", "Novak#2026"));
            }
        }

        [Fact]
        public void RegisterShowsItsFieldsAndMessages()
        {
            using (var phone = Phones.Start("--profile", "lender"))
            {
                phone.Screen();
                string screen = phone.Tap(phone.Find("Click here to register"));
                foreach (var field in new[] { "Confirm password", "First name", "Last name" })
                    Assert.Contains($"entry \"{field}\"", screen);
                Assert.Contains("button: REGISTER", screen);

                phone.Type(phone.Find("entry \"Email\""), "lou.lender@example.com");
                phone.Type(phone.Find("entry \"Password\""), "Lender#2026");
                phone.Type(phone.Find("entry \"First name\""), "Lou");
                phone.Type(phone.Find("entry \"Last name\""), "Lender");
                // Only the confirm field is left empty here, and that alone triggers "All fields
                // are required."
                Assert.Contains("label: All fields are required.", phone.Tap(phone.Find("button: REGISTER")));

                // Typing "Lender#2027" sets up a mismatch with "Lender#2026". Typing again at the
                // next step replaces the value, so the two passwords then match and the request
                // reaches the server.
                phone.Type(phone.Find("entry \"Confirm password\""), "Lender#2027");
                Assert.Contains("label: Passwords do not match.", phone.Tap(phone.Find("button: REGISTER")));

                phone.Type(phone.Find("entry \"Confirm password\""), "Lender#2026");
                screen = phone.Tap(phone.Find("button: REGISTER"));
                // The server refuses the duplicate email, and the form stays on LoginPage, where
                // the registration fields live.
                Assert.Contains("label: An account with the email lou.lender@example.com already exists.", screen);
                Assert.Contains("== LoginPage", screen);
            }
        }

        [Fact]
        public void ResetPasswordWithPrefilledEmailShowsConfirmation()
        {
            using (var phone = Phones.Start("--profile", "lender"))
            {
                phone.Screen();
                phone.Type(phone.Find("entry \"Email\""), "lou.lender@example.com");
                // The email typed on the login page is copied into the reset page's "Email
                // Address" entry.
                string screen = phone.Tap(phone.Find("Forgot Password?"));
                Assert.Contains("== ResetPasswordPage", screen);
                Assert.Contains("entry \"Email Address\" = \"lou.lender@example.com\"", screen);

                screen = phone.Tap(phone.Find("button: Continue"));
                Assert.Contains("== ResetPasswordConfirmationPage", screen);
                Assert.Contains("Please check your email for the link to change your password.", screen);

                Assert.Contains("== LoginPage", phone.Tap(phone.Find("button: Okay")));
            }
        }

        [Fact]
        public void ResetPasswordNeedsAnEmail()
        {
            using (var phone = Phones.Start("--profile", "lender"))
            {
                phone.Screen();
                phone.Tap(phone.Find("Forgot Password?"));
                // With the email entry left empty, Continue shows a message and stays on
                // ResetPasswordPage.
                string screen = phone.Tap(phone.Find("button: Continue"));
                Assert.Contains("label: Please enter an email address", screen);
                Assert.Contains("== ResetPasswordPage", screen);
            }
        }

        [Fact]
        public void ContinueAsGuestShowsMainScreenWithNoUser()
        {
            using (var phone = Phones.Start("--profile", "agent"))
            {
                Assert.Contains("== LoginPage", phone.Screen());
                string screen = phone.Tap(phone.Find("Continue as a guest"));
                Assert.Contains("== MainPage", screen);
                // A guest gets the main page's buttons, such as Seller, without any user being
                // set.
                Assert.Contains("button: Seller", screen);
                Assert.Null(App.User);
            }
        }

        [Fact]
        public void LogoutFromMenuForgetsSavedUserAndShowsLogin()
        {
            var phone = Phones.Start("--profile", "agent");
            try
            {
                phone.Screen();
                // Continuing as a guest reaches the main page without signing in, so the only
                // saved user is the one written on the next line.
                phone.Tap(phone.Find("Continue as a guest"));
                // A user saved on this phone: the next launch restores it and skips the login page.
                App.CredentialService.SaveCredentials("jane.buyer@example.com", string.Empty, Guid.NewGuid().ToString(), Guid.NewGuid());
                phone = Relaunch(phone, "agent");
                Assert.Contains("== MainPage", phone.Screen());
                Assert.Equal("jane.buyer@example.com", App.User.UserName);

                phone.Menu();
                string screen = phone.Tap(phone.Find("Logout"));
                Assert.Contains("== LoginPage", screen);
                Assert.Contains("button: LOGIN", screen);
                // Logout clears the user in memory and removes the saved credentials, so the next
                // launch would show the login page again.
                Assert.Null(App.User);
                Assert.False(App.CredentialService.DoCredentialsExist());
            }
            finally
            {
                phone.Quit();
            }
        }
    }
}
