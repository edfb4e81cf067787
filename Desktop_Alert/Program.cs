/*
 * Starts the desktop alert application: sets up logging, carries stored settings forward after a
 * version change, and tries to log in with the stored credentials before choosing which window to
 * open. A successful login fills the shared UserID and LocationID fields and runs a Notifier form;
 * any failure, or no stored user name, opens the Options form so the user can enter account
 * details. CallWebHandler and CheckCompanyID are the web calls used here and by Options. Both
 * build a handler URL from WebServer, which Main reads from the settings before any call, and both
 * decode a JSON array whose first element is a status object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using System.IO;
using System.Net;
using System.Web.Script.Serialization;

using log4net;
using log4net.Config;

namespace LobbyCentral.Online.Desktop_Alert
{
    static class Program
    {
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Filled by Main after a successful stored login; LocationID is copied from the settings
        /// as it is, without checking it against the server.
        /// </summary>
        public static int UserID = 0;
        public static int LocationID = 0;
        
        /// <summary>
        /// Read from the settings in Main; CallWebHandler and CheckCompanyID put it in front of
        /// every handler URL, so it must be set before either is called.
        /// </summary>
        public static string WebServer = "";
        public static string WebSyncServer = "";
        
        public static string ChatChannel = "/PublicChat";
        public static string PrivateChat = "/PrivateChat";

        //special QueueID values of a message on the company channel
        public enum SPECIAL_MSG_ACTION_TYPE
        {
            Queue_Monitor_Appointment = -1
        }

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            try
            {
                // Reads the log4net setup from the application configuration before anything can
                // log.
                XmlConfigurator.Configure();

                //check credentials to see if user is validated
                bool valid = false;
                string errorValue = "";
                string errorMessage = "";
                
                //bring the settings of a previous version over before they are read
                System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
                System.Version ver = assembly.GetName().Version;

                // User settings are kept per application version, so after an update the stored
                // values would look empty; Upgrade copies them from the previous version once, and
                // storing the current version stops it from running again.
                if (Properties.Settings.Default.ApplicationVersion != ver.ToString())
                {
                    Properties.Settings.Default.Upgrade();
                    Properties.Settings.Default.ApplicationVersion = ver.ToString();
                    Properties.Settings.Default.Save();
                }

                WebServer = Properties.Settings.Default.WebServer;
                WebSyncServer = Properties.Settings.Default.WebSyncServer;

                // Without a stored user name no login is tried and valid stays false, which opens
                // Options.
                if (!Properties.Settings.Default.username.Equals(""))
                {
                    // Unlike the save in Options, this login posts only the user name and the
                    // stored encrypted password, and uses the stored company ID through the
                    // shorter CallWebHandler overload.
                    ArrayList al = CallWebHandler("login_notifier", string.Format("username={0}&password={1}", Uri.EscapeDataString(Properties.Settings.Default.username ?? ""), Uri.EscapeDataString(Properties.Settings.Default.password ?? "")), out errorValue, out errorMessage);
                    // no error, valid user
                    if (string.IsNullOrEmpty(errorValue))
                    {
                        // A null list with no error value, from a success status without data or
                        // from an empty body, counts as a rejected login.
                        if (al != null)
                        {
                            Dictionary<string, object> returnDict = al[0] as Dictionary<string, object>;
            
                            UserID = Convert.ToInt32(returnDict["UserID"]);
                            // Stored setting might not be valid, but should be ok.
                            LocationID = Properties.Settings.Default.locationID;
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
                        // Uses the same 500 and 501 mapping as Options; after any message valid is
                        // false and the Options form opens so the details can be corrected.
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

                if (valid)
                {
                    System.Windows.Forms.Application.EnableVisualStyles();
                    System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);

                    bool ontop = Properties.Settings.Default.ontop;
                    bool show = Properties.Settings.Default.showSummaryOnStart;

                    // The Notifier starts hidden unless the summary is to be shown at startup, and
                    // takes its on-top and appointment flags from the settings; Run blocks until
                    // it closes.
                    System.Windows.Forms.Application.Run(new Notifier() { isHidden = !show, TopMost = ontop, notifyAppointments = Properties.Settings.Default.notifyAppt});
                }
                else
                {
                    //login dialog
                    Options opt = new Options();
                    // Main returns once this dialog closes, so the application exits unless the
                    // dialog restarted it.
                    opt.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                // Errors from the settings, the logging setup or the web calls end startup with a
                // message.
                log.Error(ex);
                MessageBox.Show(ex.Message, "System Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Uses the company ID from the settings; Options calls the other overload to check a
        /// company ID that is not saved yet.
        /// </summary>
        public static ArrayList CallWebHandler(string action, string parameters, out string errorValue, out string errorMessage)
        {
            return CallWebHandler(action, parameters, out errorValue, out errorMessage, Properties.Settings.Default.companyID);
        }
        
        /// <summary>
        /// Calls the handler action and returns its data part. The response must be a JSON array
        /// whose first element is a status object with ErrorValue and Error; ErrorValue 0 means
        /// success, and the second element, if present, is the data list. Null is returned for an
        /// empty body, for success without a second element, and for an error status, which alone
        /// fills errorValue and errorMessage, so callers tell failure from no data by errorValue.
        /// </summary>
        public static ArrayList CallWebHandler(string action, string parameters, out string errorValue, out string errorMessage, string companyID)
        {
            try
            {
                // The placeholders are out of order: {3} is the escaped company ID, {1} the fixed
                // src value and {2} the action, so the query reads co_id, src, action in that
                // order.
                string url = string.Format("{0}/LobbyHandler.ashx?co_id={3}&src={1}&action={2}", WebServer, "{00000000-0000-0000-0000-000000000000}", action, Uri.EscapeDataString(companyID ?? ""));
                
                System.Collections.ArrayList returnList;

                // The out values are set before any request, so they are empty on every path that
                // returns normally.
                errorValue = "";
                errorMessage = "";

                WebRequest request = WebRequest.Create(url);
                // Sends the Windows credentials of the current user with the request.
                request.UseDefaultCredentials = true;
                //post the parameters, which may hold the password, in the body and not in the url
                if (!parameters.Equals(""))
                {
                    // With empty parameters the request stays a GET. For a POST, the writer is
                    // closed before GetResponse so the whole body has been written.
                    request.Method = "POST";
                    request.ContentType = "application/x-www-form-urlencoded";
                    using (StreamWriter writer = new StreamWriter(request.GetRequestStream()))
                    {
                        writer.Write(parameters);
                    }
                }
                
                string json = "";
                //pull data
                using (WebResponse response = request.GetResponse())
                {
                    //get stream
                    using (Stream stream = response.GetResponseStream())
                    {
                        //get data from stream
                        using (StreamReader reader = new StreamReader(stream))
                        {
                            json = reader.ReadToEnd();
                        }
                    }
                }
                
                //check if data was retrieved
                if (json.Length > 0)
                {
                    //create serializer
                    JavaScriptSerializer js = new JavaScriptSerializer();
                    //return the deserialized list
                    returnList = js.Deserialize<System.Collections.ArrayList>(json);

                    //if no error, return list
                    Dictionary<string, object> returnDict = returnList[0] as Dictionary<string, object>;
                    // The status is compared as text, so a numeric 0 in the JSON matches as well
                    // as the string "0".
                    if (returnDict["ErrorValue"].ToString().Equals("0"))
                    {
                        if (returnList.Count > 1)
                        {
                            // A second element that is not an array yields null through the as
                            // cast.
                            return returnList[1] as System.Collections.ArrayList;
                        }
                        else
                        {
                            return null;
                        }
                    }
                    //else set error notes
                    else
                    {
                        errorValue = returnDict["ErrorValue"].ToString();
                        errorMessage = returnDict["Error"].ToString();
                        return null;
                    }
                }
                else
                {
                    return null;
                }
                
                  
            }
            catch (Exception ex)
            {
                // Every failure, such as a network error or malformed JSON, is logged here and
                // passed on to the caller.
                log.Error(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Asks the handler whether a company ID exists, always with a GET and no body. Returns
        /// true only for status 0; an error status returns false with errorValue and errorMessage
        /// filled, and an empty body returns false with both left empty.
        /// </summary>
        public static bool CheckCompanyID(string companyID, out string errorValue, out string errorMessage)
        {
            try
            {
                string url = string.Format("{0}/LobbyHandler.ashx?co_id={2}&src={1}&action=checkCompanyID", WebServer, "{00000000-0000-0000-0000-000000000000}", Uri.EscapeDataString(companyID ?? ""));

                errorValue = "";
                errorMessage = "";

                WebRequest request = WebRequest.Create(url);
                request.UseDefaultCredentials = true;

                string json = "";
                //pull data
                using (WebResponse response = request.GetResponse())
                {
                    //get stream
                    using (Stream stream = response.GetResponseStream())
                    {
                        //get data from stream
                        using (StreamReader reader = new StreamReader(stream))
                        {
                            json = reader.ReadToEnd();
                        }
                    }
                }

                //check if data was retrieved
                if (json.Length > 0)
                {
                    //create serializer
                    JavaScriptSerializer js = new JavaScriptSerializer();
                    //return the deserialized list
                    ArrayList returnList = js.Deserialize<System.Collections.ArrayList>(json);

                    //if no error, return list
                    Dictionary<string, object> returnDict = returnList[0] as Dictionary<string, object>;
                    if (returnDict["ErrorValue"].ToString().Equals("0"))
                    {
                        return true;
                    }
                    //else set error notes
                    else
                    {
                        errorValue = returnDict["ErrorValue"].ToString();
                        errorMessage = returnDict["Error"].ToString();
                        return false;
                    }
                }
                else
                {
                    return false;
                }


            }
            catch (Exception ex)
            {
                // Failures are logged and rethrown; in Options, companyID_Leave catches them and
                // shows the message.
                log.Error(ex);
                throw ex;
            }
        }
    }
}
