/*
 * Lets the user edit the stored preferences and account details, and saves them only after the
 * server accepts the login. Options_Load copies the stored settings into properties and controls
 * and, when a company ID is stored, fills the location list through LoadLocations. Leaving the
 * company ID box checks the ID with the server again and reloads that list. Saving encrypts a
 * newly typed password, requires a chosen location, posts a login through Program.CallWebHandler,
 * and only on success writes the settings back and saves them. Changes to the display or
 * notification preferences, the user name or the company ID lead to an offer to restart the
 * application.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using GalsaRel.LobbyCentral.AppServer.Remoting.DataStruct;

using GalsaRel.Utils;
using GalsaRel.Utils.Winform;


namespace LobbyCentral.Online.Desktop_Alert
{
    public partial class Options : BaseForm
    {
        public bool QueueOptionsChanged { get; private set; }
        public string SoundFile { get; set; }
        public bool ShowSummaryOnStart { get; private set; }
        public bool AlwaysOnTop { get; private set; }
        public string UserName { get; private set; }
        public int LocationID { get; set; }
        public bool NotifyAppt { get; set; }
        public string CompanyID { get; set;}
        /// <summary>
        /// Holds the password in the encrypted form kept in the settings; cmdSave_Click replaces it
        /// with a fresh encryption only when the box was edited, so otherwise the stored value is
        /// sent as it is.
        /// </summary>
        public string Password { get; set; }
        public bool ShowUserOnly { get; set; }

        /// <summary>
        /// Set by password_TextChanged; tells cmdSave_Click that the box holds plain text typed by
        /// the user rather than the encrypted value loaded from the settings.
        /// </summary>
        private bool passwordDirty;

        public Options()
        {
            InitializeComponent();
            
        }

        private void Options_Load(object sender, EventArgs e)
        {
            try
            {
                //get stored settings
                SoundFile = Properties.Settings.Default.media;
                ShowSummaryOnStart = Properties.Settings.Default.showSummaryOnStart;
                AlwaysOnTop = Properties.Settings.Default.ontop;
                NotifyAppt = Properties.Settings.Default.notifyAppt;
                UserName = Properties.Settings.Default.username;
                LocationID = Properties.Settings.Default.locationID;
                CompanyID = Properties.Settings.Default.companyID;
                Password = Properties.Settings.Default.password;
                ShowUserOnly = Properties.Settings.Default.showUserOnly;
                //fill in values
                filename.Text = SoundFile;

                companyID.Text = CompanyID;
                username.Text = UserName;
                password.Text = Password;

                // Only a stored company ID can be sent to the server for its locations; with none,
                // the list stays empty until the company ID box is left with a valid value.
                if (!CompanyID.Equals(""))
                {
                    LoadLocations(CompanyID, LocationID);
                }

                // An empty stored sound path is how a disabled sound is saved (see cmdSave_Click),
                // so it maps back to an unchecked box; checking the box also enables the path box
                // and Browse through playSound_CheckedChanged.
                if (!SoundFile.Equals(""))
                {
                    playSound.Checked = true;
                }
                else
                {
                    playSound.Checked = false;
                }
                showAtStartup.Checked = ShowSummaryOnStart;
                summaryOnTop.Checked = AlwaysOnTop;
                apptCheckIn.Checked = NotifyAppt;
                showUserOnly.Checked = ShowUserOnly;
                QueueOptionsChanged = false;
                companyID.Focus();

                // Must come after password.Text is filled: that assignment raised TextChanged and
                // set the flag, and leaving it set would make cmdSave_Click encrypt the already
                // encrypted value a second time.
                passwordDirty = false;
            }
            catch (Exception ex)
            {
                // Any failure while reading settings or loading locations, including the wrapped
                // exception rethrown by LoadLocations, is logged and closes the form.
                log.Error(ex);
                MessageBox.Show("An error has occured.  Please contact support@helpdesk.example for assistance.", "Init Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Close();
            }
        }
        private void cmdCancel_Click(object sender, EventArgs e)
        {
            QueueOptionsChanged = false;
            // Closes without touching the settings, so anything typed here is discarded.
            Close();
        }

        private void playSound_CheckedChanged(object sender, EventArgs e)
        {
            // The path box and Browse are usable only while sound is enabled; the designer starts
            // both disabled.
            if (playSound.Checked)
            {
                cmdBrowse.Enabled = true;
                filename.Enabled = true;
            }
            else
            {
                cmdBrowse.Enabled = false;
                filename.Enabled = false;
            }
        }

        private void cmdBrowse_Click(object sender, EventArgs e)
        {
            // The chosen path reaches the text box only through openFileDialog1_FileOk, which runs
            // when the user confirms a file; the dialog filter limits the list to .wav files.
            openFileDialog1.ShowDialog();
        }

        private void openFileDialog1_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {
            filename.Text = openFileDialog1.FileName;
        }

        private void cmdSave_Click(object sender, EventArgs e)
        {
            try
            {
                bool valid = false;
                string errorValue = "";
                string errorMessage = "";
                UserDS user = null;
                //Run password validation
                
                if (passwordDirty)
                {
                    // Only a password typed in this session is encrypted; otherwise Password keeps
                    // the encrypted value read at load, the same form Main sends at startup.
                    Password = GalsaRel.Utils.Security.Crypto.EncryptPassword(password.Text);
                }

                // SelectedIndex is -1 when no location was chosen, for example after the company
                // ID changed and LoadLocations was called with 0, or when the list could not be
                // loaded.
                if (location.SelectedIndex == -1)
                {
                    valid = false;
                    MessageBox.Show("Please select a location to continue.", "Location Not Set", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    ListBoxItem lbItem = (ListBoxItem)location.SelectedItem;

                    // ItemData holds the LocationID value from the location list response,
                    // converted here to the int kept in the settings.
                    LocationID = Convert.ToInt32(lbItem.ItemData);

                    valid = true;
                }

                //validate credentials
                if (valid)
                {
                    // Posts the typed user name, the encrypted password and the chosen location to
                    // the handler for the company ID in the box rather than the stored one, so a
                    // changed company is checked before it is saved. The values are URL-escaped
                    // because they go into a form-encoded body.
                    ArrayList al = Program.CallWebHandler("login_notifier", string.Format("username={0}&password={1}&locID={2}", Uri.EscapeDataString(username.Text ?? ""), Uri.EscapeDataString(Password ?? ""), LocationID), out errorValue, out errorMessage, companyID.Text);
                    // no error, valid user
                    if (string.IsNullOrEmpty(errorValue))
                    {
                        // A success status with no data element comes back as null and counts as a
                        // failed login, as does an empty response body.
                        if (al != null)
                        {
                            // The first data row carries the UserID of the accepted login.
                            Dictionary<string, object> returnDict = al[0] as Dictionary<string, object>;
            
                            user = new UserDS();
                            user.UserID = Convert.ToInt32(returnDict["UserID"]);
                            valid = true;
                        }
                        else
                        {
                            valid = false;
                            MessageBox.Show("Invalid username/password", "Login Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                    else
                    {
                        // The handler reports 500 for a rejected user name or password and 501 for
                        // an unknown company ID; any other code gets the general message. In every
                        // case the settings are left as they were.
                        valid = false;
                        log.Error(errorMessage);
                        //if error type is User/Pass error show invalid login, else show error message
                        if (errorValue.Equals("500"))
                        {
                            MessageBox.Show("Invalid username/password", "Login Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        else if (errorValue.Equals("501"))
                        {
                            MessageBox.Show("Invalid Company ID", "Login Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        else
                        {
                            MessageBox.Show("An error has occured while validating account information.  Please try again or contact support@helpdesk.example for assistance.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }

                // Reached only after a location was chosen and the login was accepted; from here
                // the form values are copied into the properties and saved.
                if (valid)
                {
                    //update setting object
                    ShowSummaryOnStart = showAtStartup.Checked;
                    AlwaysOnTop = summaryOnTop.Checked;
                    NotifyAppt = apptCheckIn.Checked;
                    UserName = username.Text;
                    CompanyID = companyID.Text;
                    ShowUserOnly = showUserOnly.Checked;

                    if (!playSound.Checked)
                    {
                        // Clearing the path is how a disabled sound is stored; the next
                        // Options_Load reads an empty path as sound off.
                        filename.Text = "";
                    }

                    // Each check below compares a new value with the setting still stored, so they
                    // must run before the settings are overwritten. The bool checks read as (!x)
                    // == y, which is true exactly when x and y differ: with ShowSummaryOnStart
                    // true and the stored value false, !true == false holds and a restart is
                    // flagged.
                    bool resetNotifier = false;

                    if (!ShowSummaryOnStart == Properties.Settings.Default.showSummaryOnStart)
                    {
                        resetNotifier = true;
                    }
                    if (!filename.Text.Equals(Properties.Settings.Default.media))
                    {
                        resetNotifier = true;
                    }
                    if (!AlwaysOnTop == Properties.Settings.Default.ontop)
                    {
                        resetNotifier = true;
                    }
                    if (!NotifyAppt == Properties.Settings.Default.notifyAppt)
                    {
                        resetNotifier = true;
                    }
                    if (!UserName.Equals(Properties.Settings.Default.username))
                    {
                        resetNotifier = true;
                    }
                    if (!CompanyID.Equals(Properties.Settings.Default.companyID))
                    {
                        resetNotifier = true;
                    }
                    if (!ShowUserOnly == Properties.Settings.Default.showUserOnly)
                    {
                        resetNotifier = true;
                    }
                    //update settings
                    Properties.Settings.Default.ontop = AlwaysOnTop;
                    // The path box, not SoundFile, is saved, so a path cleared above is stored as
                    // empty.
                    Properties.Settings.Default.media = filename.Text;
                    Properties.Settings.Default.showSummaryOnStart = ShowSummaryOnStart;
                    Properties.Settings.Default.notifyAppt = NotifyAppt;
                    Properties.Settings.Default.username = username.Text;
                    Properties.Settings.Default.password = Password;
                    Properties.Settings.Default.companyID = companyID.Text;
                    Properties.Settings.Default.locationID = LocationID;
                    Properties.Settings.Default.showUserOnly = ShowUserOnly;
                    //save settings
                    Properties.Settings.Default.Save();

                    //provide notice that application needs to be restarted for changes to take effect
                    if (resetNotifier)
                    {
                        // Yes restarts the application so startup runs the stored login again with
                        // the new settings; No and Cancel both just close the form, with the
                        // settings already saved.
                        DialogResult dr = MessageBox.Show("You must restart Desktop Alert to apply your changes.  Do you wish to do that now?", "Restart Required", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

                        if (dr == DialogResult.Yes)
                        {
                            System.Windows.Forms.Application.Restart();
                        }
                    }

                    Close();
                }
            }
            catch (Exception ex)
            {
                // Failures from the web calls land here; the form stays open so the user can
                // correct the values and save again.
                log.Error(ex);
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }


        private void companyID_Leave(object sender, EventArgs e)
        {
            try
            {
                string errorValue = "";
                string errorMessage = "";
                bool success = false;

                // Runs whenever focus leaves the company ID box. The ID is checked with the server
                // first, and on failure focus is put back in the box.
                success = Program.CheckCompanyID(companyID.Text, out errorValue, out errorMessage);
                // Passing 0 for a different company leaves the reloaded list with nothing
                // selected, so cmdSave_Click will ask for a location.
                if (success)
                {
                    //keep the stored location while the company ID is unchanged
                    LoadLocations(companyID.Text, companyID.Text.Equals(CompanyID) ? LocationID : 0);
                }
                else
                {
                    MessageBox.Show("The company ID entered is not valid.  Please check the ID that was entered.", "Invalid Company ID", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    companyID.Focus();
                }
            }
            catch (Exception ex)
            {
                // Catches web errors and the wrapped exception from LoadLocations; the message is
                // shown and the form stays open.
                log.Error(ex);
                MessageBox.Show(ex.Message, "error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        
        // Determines whether a manually entered password has to be encrypted.
        // If user didn't touch the password box we don't overwrite the original encrypted password.
        private void password_TextChanged(object sender, EventArgs e)
        {
            passwordDirty = true;
        }


        /// <summary>
        /// Replaces the items of the location drop-down with the company's locations and selects
        /// the one whose ID equals locationID. The list is requested with empty parameters, so
        /// CallWebHandler sends a GET. Returns false after showing a message when no list comes
        /// back; exceptions are rethrown wrapped with this type and method name, for the caller's
        /// catch to report.
        /// </summary>
        private bool LoadLocations(string companyID, int locationID)
        {
            bool success = false;
            string errorValue = "";
            string errorMessage = "";
            // for location drop down
            ArrayList locationList;

            try
            {
                locationList = Program.CallWebHandler("locations", "", out errorValue, out errorMessage, companyID);
                
                // The old items are cleared before the response is checked, so a failed load
                // leaves the list empty and SelectedIndex at -1.
                location.Items.Clear();

                if (locationList != null)
                {
                    int i = 0, index = 0;

                    // Each row must carry LocationName and LocationID. Example: rows with IDs 3, 7
                    // and 9 and a locationID of 7 give index 1.
                    foreach (Dictionary<string, object> data in locationList)
                    {
                        ListBoxItem item = new ListBoxItem(data["LocationName"].ToString(), data["LocationID"]);
                        location.Items.Add(item);
                        if (Convert.ToInt32(data["LocationID"]) == locationID)
                        {
                            index = i;
                        }
                        i++;
                    }

                    // A locationID of 0 leaves nothing selected. A positive ID that matches no row
                    // leaves index at 0, so the first location is selected.
                    if (locationID > 0)
                    {
                        location.SelectedIndex = index;
                    }

                    success = true;
                }
                else
                {
                    log.Error(errorMessage);
                    MessageBox.Show("An error has occured while retrieving a list of locations for your account.  Please try again or contact support@helpdesk.example for assistance.", "Validation Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    success = false;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("{0}.{1}: {2}", System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType.FullName, System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message));
            }

            return success;
        }
    }
}
