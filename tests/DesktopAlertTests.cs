/*
 * xUnit tests run Desktop Alert against a StandIn server, each one inside a StandIn and a Dialogs
 * watcher that are disposed when it ends. A test seeds settings with Reset or LogIn, then runs
 * Main, shows a form or calls handlers through the DesktopAlert helpers. Assertions read back
 * dialogs.Seen, the saved Settings, private controls and the requests the StandIn recorded. The
 * forms, dialogs and sync client all depend on the test thread's message loop, so waits go through
 * Pump, and tests end a Notifier through its mnuExit_Click handler.
 */
using System.Windows.Forms;
using LobbyCentral.Online.Desktop_Alert;
using VALMEBEX.WebSync.Core;
using Xunit;
using static LobbyCentral.Tests.DesktopAlert;

namespace LobbyCentral.Tests
{
    public class DesktopAlertTests
    {
        /// <summary>
        /// the texts the program shows, compared exactly.
        /// </summary>
        private const string InvalidLogin = "Invalid username/password";
        private const string GenericError = "An error has occured while validating account information.  Please try again or contact support@helpdesk.example for assistance.";

        [Fact]
        public void StartWithNothingSavedOpensOptions()
        {
            using (StandIn standIn = new StandIn())
            using (Dialogs dialogs = new Dialogs())
            {
                Reset(standIn);
                // settings saved by an earlier version are brought over before the username is read
                Settings["ApplicationVersion"] = "0.9.0.0";
                // the older version is saved, so it is what the program finds stored when Main
                // starts.
                Settings.Save();
                Main();
                // Main returns once Dialogs closes Options, and no message box is recorded before
                // it.
                Assert.Equal(new[] { "Options" }, dialogs.Seen);
                Assert.Equal(typeof(Notifier).Assembly.GetName().Version.ToString(), Settings["ApplicationVersion"]);
            }
        }

        [Fact]
        public void StartWithASavedUserLogsInAndRunsTheSummaryWindow()
        {
            using (StandIn standIn = new StandIn())
            using (Dialogs dialogs = new Dialogs())
            {
                LogIn(standIn);
                // UserID is cleared again so Main has to log in with the saved credentials itself.
                SetProgram("UserID", 0);
                bool counted = false;
                // OnForm runs on every Dialogs tick; counted keeps the exit click to one, and Main
                // returns once the Notifier it runs has closed.
                dialogs.OnForm = form =>
                {
                    // the summary window that Main runs, once it has counted alice's waiting customers
                    Notifier notifier = form as Notifier;
                    // "+2" is the count for alice's queues with showUserOnly false, as the summary
                    // test expects.
                    if (notifier != null && !counted && ((Label)Field(notifier, "counter")).Text == "+2")
                    {
                        counted = true;
                        Click(notifier, "mnuExit_Click");
                    }
                };
                Main();
                Assert.True(counted);
                Assert.Empty(dialogs.Seen);
                // the password went in the login's body, not in a URL
                Assert.Contains(standIn.Server.LobbyUrls, url => url.Contains("action=login_notifier"));
                Assert.DoesNotContain(standIn.Server.LobbyUrls, url => url.Contains("password"));
            }
        }

        /// <summary>
        /// each row breaks one saved credential; the first message box must give the reason, and
        /// Options follows so it can be corrected.
        /// </summary>
        [Theory]
        [InlineData("alice", "wrong", "acme", InvalidLogin)]
        [InlineData("alice", "secret", "nosuch", "Invalid Company ID")]
        public void StartWithBadSavedCredentialsSaysWhy(string username, string password, string companyID, string message)
        {
            using (StandIn standIn = new StandIn())
            using (Dialogs dialogs = new Dialogs())
            {
                Reset(standIn);
                Settings["username"] = username;
                Settings["password"] = EncryptPassword(password);
                Settings["companyID"] = companyID;
                Main();
                Assert.Equal(message, dialogs.Seen[0]);
                Assert.Contains("Options", dialogs.Seen);
            }
        }

        [Fact]
        public void OptionsFillsLocationsValidatesAndSavesTheSettings()
        {
            using (StandIn standIn = new StandIn())
            using (Dialogs dialogs = new Dialogs())
            using (Options options = new Options())
            {
                Reset(standIn);
                options.Show();
                TextBox companyID = (TextBox)Field(options, "companyID");
                ComboBox location = (ComboBox)Field(options, "location");
                companyID.Text = "nosuch";
                Click(options, "companyID_Leave");
                // "nosuch" leaves the location list empty and brings up the invalid company
                // message.
                Assert.Empty(location.Items);
                companyID.Text = "acme";
                Click(options, "companyID_Leave");
                Assert.Equal(new[] { "Main Lobby", "North Branch" }, new[] { location.Items[0].ToString(), location.Items[1].ToString() });

                ((TextBox)Field(options, "username")).Text = "alice";
                ((TextBox)Field(options, "password")).Text = "secret";
                // this first save has no location selected and is refused; the second, with index
                // 1 chosen, saves.
                Click(options, "cmdSave_Click");
                location.SelectedIndex = 1;
                Click(options, "cmdSave_Click");

                // invalid company on the first leave, missing location on the first save, then the
                // restart question, answered No by default.
                Assert.Equal(new[]
                {
                    "The company ID entered is not valid.  Please check the ID that was entered.",
                    "Please select a location to continue.",
                    "You must restart Desktop Alert to apply your changes.  Do you wish to do that now?"
                }, dialogs.Seen);
                Assert.Equal("alice", Settings["username"]);
                Assert.Equal(EncryptPassword("secret"), Settings["password"]);
                Assert.Equal("acme", Settings["companyID"]);
                // index 1 was saved as location 2, which the next Options shows as North Branch.
                Assert.Equal(2, Settings["locationID"]);
                // after saving, the dialog is either closed or hidden.
                Assert.True(options.IsDisposed || !options.Visible);

                // leaving the company ID unchanged keeps the stored location
                using (Options again = new Options())
                {
                    again.Show();
                    Click(again, "companyID_Leave");
                    Assert.Equal("North Branch", ((ComboBox)Field(again, "location")).Text);
                }
            }
        }

        /// <summary>
        /// a wrong password and an empty username; each save is refused with exactly one message.
        /// </summary>
        [Theory]
        [InlineData("alice", "wrong", InvalidLogin)]
        [InlineData("", "secret", GenericError)]
        public void OptionsSaveRefusesWhatTheServerRejects(string username, string password, string message)
        {
            using (StandIn standIn = new StandIn())
            using (Dialogs dialogs = new Dialogs())
            using (Options options = new Options())
            {
                Reset(standIn);
                // with companyID saved, Options lists acme's locations when shown, so index 0
                // below exists.
                Settings["companyID"] = "acme";
                options.Show();
                ((ComboBox)Field(options, "location")).SelectedIndex = 0;
                ((TextBox)Field(options, "username")).Text = username;
                ((TextBox)Field(options, "password")).Text = password;
                Click(options, "cmdSave_Click");
                Assert.Equal(new[] { message }, dialogs.Seen);
                // nothing was saved and the dialog stays open.
                Assert.Equal("", Settings["username"]);
                Assert.True(options.Visible);
            }
        }

        /// <summary>
        /// with showUserOnly true only the requests for alice count, giving "+1" against "+2"; the
        /// tray text switches from plural to singular.
        /// </summary>
        [Theory]
        [InlineData(false, "+2", "2 customers are waiting.")]
        [InlineData(true, "+1", "1 customer is waiting.")]
        public void SummaryWindowCountsTheWaitingRequestsOfMyQueues(bool showUserOnly, string counter, string trayText)
        {
            using (StandIn standIn = new StandIn())
            using (Dialogs dialogs = new Dialogs())
            {
                LogIn(standIn);
                Settings["showUserOnly"] = showUserOnly;
                Notifier notifier = Start();
                Assert.True(Pump(() => ((Label)Field(notifier, "counter")).Text == counter));
                Assert.Equal(trayText, ((NotifyIcon)Field(notifier, "notifyIcon")).Text);
                // the flashing timer runs while customers are waiting.
                Assert.True(((Timer)Field(notifier, "flashPictureTimer")).Enabled);
                Click(notifier, "mnuExit_Click");
            }
        }

        [Fact]
        public void SummaryWindowWithNoQueuesOffersOptions()
        {
            using (StandIn standIn = new StandIn())
            using (Dialogs dialogs = new Dialogs())
            {
                Reset(standIn);
                Settings["companyID"] = "acme";
                // user 8 at location 1 has no queues to watch; every box is answered Yes, so the
                // preferences question leads on to Options.
                SetProgram("UserID", 8);
                SetProgram("LocationID", 1);
                dialogs.Answer = text => DialogResult.Yes;
                using (Notifier notifier = new Notifier())
                {
                    notifier.Show();
                    // with no queues no sync client is created.
                    Assert.Null(Field(notifier, "syncClient"));
                    // the refresh gives the three entries checked below: the error, the
                    // preferences question, then Options.
                    Click(notifier, "mnuRefresh_Click");
                    Assert.Equal("No customers are waiting.", ((NotifyIcon)Field(notifier, "notifyIcon")).Text);
                }
                Assert.Equal(new[]
                {
                    "An error has occured.  Please contact support@helpdesk.example for assistance.",
                    "Preferences are not configured.  Would you like to go to Options to configure your monitoring preferences?",
                    "Options"
                }, dialogs.Seen);
            }
        }

        [Fact]
        public void CheckInRecountsAndPopsTheToast()
        {
            using (StandIn standIn = new StandIn())
            using (Dialogs dialogs = new Dialogs())
            {
                LogIn(standIn);
                // media names a file that does not exist, so the toast must appear even when no
                // sound can play.
                Settings["media"] = "/nonexistent/Chimes.wav";
                Notifier notifier = Start();
                Label counter = (Label)Field(notifier, "counter");
                Assert.True(Pump(() => counter.Text == "+2"));

                // a check-in to the watched queue 11 raises the count from +2 to +3.
                standIn.Lobby("action=checkin&queueID=11&name=Dana%20Ross");
                Assert.True(Pump(() => counter.Text == "+3" && Toast(notifier, "taskbarNotifier") == "Dana Ross has checked in"));
                Assert.True(((Form)Field(notifier, "taskbarNotifier")).Visible);

                // a queue I don't watch: no recount and no toast; one assigned to another user: no toast
                standIn.Lobby("action=checkin&queueID=20&name=Lee%20Park");
                standIn.Lobby("action=checkin&queueID=10&name=Ola%20Berg&assignedUserID=8");
                // +4 after both: queue 20 adds nothing, while the queue 10 request assigned to
                // user 8 still counts.
                Assert.True(Pump(() => counter.Text == "+4"));
                // this wait is meant to time out after 1 s, showing the toast text is still Dana
                // Ross's.
                Assert.False(Pump(() => Toast(notifier, "taskbarNotifier") != "Dana Ross has checked in", 1000));
                Click(notifier, "mnuExit_Click");
            }
        }

        [Fact]
        public void AppointmentAndVisitorAlertsForMePopTheirToasts()
        {
            using (StandIn standIn = new StandIn())
            using (Dialogs dialogs = new Dialogs())
            {
                LogIn(standIn);
                Notifier notifier = Start();
                // userID 8 is not alice's 7, so Not Mine pops nothing; notifyType 2 goes to the
                // appointment toast and 3 to the visitor toast.
                standIn.Lobby("action=appointment&userID=8&locID=1&name=Not%20Mine&notifyType=2");
                standIn.Lobby("action=appointment&userID=7&locID=1&name=Kim%20Doe&notifyType=2");
                standIn.Lobby("action=appointment&userID=7&locID=1&name=Sam%20Roe&notifyType=3");
                Assert.True(Pump(() => Toast(notifier, "appointmentNotifier") == "Your appointment has signed in:  Kim Doe"
                    && Toast(notifier, "visitorNotifier") == "Your visitor has signed in:  Sam Roe"));
                Click(notifier, "mnuExit_Click");
            }
        }

        [Fact]
        public void TrayMenuRefreshesOptionsShowsHidesAndExits()
        {
            using (StandIn standIn = new StandIn())
            using (Dialogs dialogs = new Dialogs())
            {
                LogIn(standIn);
                Notifier notifier = Start();
                Label counter = (Label)Field(notifier, "counter");
                Assert.True(Pump(() => counter.Text == "+2"));
                Settings["showUserOnly"] = true;
                // showUserOnly is read again on refresh, turning +2 into +1.
                Click(notifier, "mnuRefresh_Click");
                Assert.True(Pump(() => counter.Text == "+1"));

                Settings["ontop"] = true;
                Click(notifier, "mnuOptions_Click");
                Assert.Equal(new[] { "Options" }, dialogs.Seen);
                // the ontop value set before opening Options is applied once Options closes.
                Assert.True(notifier.TopMost);

                Click(notifier, "mnuSummary_Click");
                Assert.False(notifier.Visible);
                Click(notifier, "notifyIcon_DoubleClick");
                Assert.True(notifier.Visible);

                // the client and its id are taken before exit, because exit disposes the Notifier.
                Client client = (Client)Field(notifier, "syncClient");
                string clientId = client.ClientId;
                Click(notifier, "mnuExit_Click");
                Assert.True(notifier.IsDisposed);
                Assert.True(Pump(() => client.State == ClientState.Disconnected));
                // the server no longer knows the exited client, so a connect with its id is
                // answered with "Unknown client".
                Assert.Contains("Unknown client", standIn.Server.WebSync.Handle("[{\"channel\":\"/meta/connect\",\"clientId\":\"" + clientId + "\",\"id\":\"1\"}]"));
            }
        }
    }
}
