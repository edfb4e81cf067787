/*
 * Runs a small window and a tray icon that count the customers waiting in the user's assigned
 * queues and pop up check-in alerts. On load it fetches the queue IDs to monitor and connects to a
 * WebSync server. Once connected, it counts the waiting requests and then subscribes to the
 * company channel. Each incoming message is read either as a queue alert, which triggers a recount
 * and possibly a toast, or as an appointment or visitor alert for this user. Work that arrives on
 * the client's thread is posted to the UI thread with BeginInvoke, and totalPending and queueList
 * are shared between that thread and the UI thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;
using GalsaRel.Utils.Winform.Controls;
using GalsaRel.LobbyCentral.AppServer.Remoting.DataStruct;
using GalsaRel.LobbyCentral.Common;
using log4net;
using System.Web;
using System.Data;
using System.Web.Script.Serialization;
using GalsaRel.Utils.Winform;
using VALMEBEX.WebSync.Core;
using System.Collections;
using System.Net;

namespace LobbyCentral.Online.Desktop_Alert
{
    public partial class Notifier : BaseForm
    {
        //delegates and handlers
        delegate void UpdateStatus(int count);
        /// <summary>
        /// These delegate shapes match ShowMessagePopup, ShowBalloonTip and PlaySound, so those
        /// methods can be queued onto the UI thread through BeginInvoke.
        /// </summary>
        delegate void ShowToast(string title, string content, int delayShowing, int delayStaying, int delayHiding, NotificationWindowType notifyType);
        delegate void ShowBalloonTipDelegate(string title, string message, int timeout, ToolTipIcon tipIcon);
        delegate void PlaySoundDelegate();

        /// <summary>
        /// The client is created right after queueList is filled, which is why mnuExit_Click checks
        /// queueList for null before it uses this client.
        /// </summary>
        private Client syncClient;

        public bool isTerminated = false;
        /// <summary>
        /// Notifier_Load reads this flag, so setting it before the form loads starts the window
        /// hidden; the menu and tray handlers keep it in step with the window's visibility.
        /// </summary>
        public bool isHidden = false;
        public bool notifyAppointments = false;
        /// <summary>
        /// Path of the wave file taken from settings; an empty string means no sound is played.
        /// </summary>
        private String soundFile = "";

        //Toast popup windows
        private TaskbarNotifier taskbarNotifier;
        private TaskbarNotifier criticalNotifier;
        private TaskbarNotifier appointmentNotifier;
        private TaskbarNotifier visitorNotifier;

        private bool terminateProgram;
        /// <summary>
        /// Set in Notifier_Load on Windows NT version 6.2.9200 or later; when true, every alert
        /// becomes a tray balloon tip instead of a toast, and no sound is played.
        /// </summary>
        private bool isWindowsRT = false;

        /// <summary>
        /// Holds the monitored queue IDs as strings, so lookups must pass item.QueueID.ToString();
        /// it stays null until LoadQueuesToMonitor succeeds.
        /// </summary>
        private ArrayList queueList;
        /// <summary>
        /// Sum of the waiting requests across all monitored queues from the last LoadQueueCounts;
        /// it drives the counter label and the tray tooltip.
        /// </summary>
        private int totalPending;
        private int lastCount;


        public Notifier()
        {
            InitializeComponent();
           
        }

        private void Notifier_Load(object sender, EventArgs e)
        {
            try
            {
                //determine OS
                OperatingSystem os = Environment.OSVersion;
                // Any NT version at or above 6.2.9200 sets isWindowsRT, so a higher build such as
                // 6.3 also takes the balloon-tip path.
                Version verWin8 = new Version(6, 2, 9200, 0);

                if (os.Platform == PlatformID.Win32NT && os.Version >= verWin8)
                {
                    isWindowsRT = true;
                    //use Balloon tip because toasts will not work
                }
             
                
                ShowBalloonTip("LobbyCentral", "Check-In monitoring service has started", 500, ToolTipIcon.Info);

                if (isHidden) {
                    this.mnuSummary.Text = "Show Summary Window";
                    // The Hide call is posted with BeginInvoke so it runs after the form has
                    // finished showing; a direct Hide inside Load would be undone by the Show that
                    // is still in progress.
                    this.BeginInvoke(new MethodInvoker(() => { this.Hide(); }));
                } else {
                    this.mnuSummary.Text = "Hide Summary Window";
                }

                
                // The toast windows must exist before the connect callbacks below can raise a
                // popup.
                ConfigureToast();
                totalPending = 0;

                soundFile = Properties.Settings.Default.media;

                if (LoadQueuesToMonitor())
                {
                    ClientArgs client_args = new ClientArgs()
                    {
                        RequestUrl = String.Format("{0}/request.ashx", Program.WebSyncServer)
                    };
                    syncClient = new Client(client_args);
                    // Every HTTP request the client creates carries the logged-on Windows user's
                    // default credentials.
                    syncClient.OnRequestCreated = delegate(RequestCreatedArgs sync)
                    {
                       sync.Request.Credentials =  CredentialCache.DefaultCredentials;
                    };

                    // StayConnected keeps the session open. OnSuccess runs on the client's thread
                    // and counts the queues first, so the display is current before the
                    // subscription starts delivering messages.
                    syncClient.Connect(new ConnectArgs()
                    {
                        StayConnected = true,
                        OnSuccess = delegate (ConnectSuccessArgs success_args)
                        {
                            log.Info("Connected to websync server");
                            //a failed count must not escape into the client's thread
                            try
                            {
                                LoadQueueCounts();
                                UpdateNotifyIcon();
                            }
                            catch (Exception ex)
                            {
                                log.Error(ex);
                            }

                            // Subscribes to a single channel named "/" plus the upper-cased
                            // company ID, so a company ID of abc gives /ABC; every message on that
                            // channel goes to ProcessIncomingWSMessage.
                            syncClient.Subscribe(new SubscribeArgs
                            {
                                Channel = String.Format("/{0}", Properties.Settings.Default.companyID.ToUpper()), 
                                OnReceive = delegate(ReceiveArgs args_inbound)
                                {
                                     ProcessIncomingWSMessage(args_inbound.DataJson);
                                }
                            });

                        }
                    });
                    
                }
                else {  //no queues were assigned
                    // Reached whenever LoadQueuesToMonitor returns false, including just after it
                    // has shown its own error box; queueList stays null and no connection is made.
                    DialogResult result = MessageBox.Show("Preferences are not configured.  Would you like to go to Options to configure your monitoring preferences?", "No Queues", MessageBoxButtons.YesNo,MessageBoxIcon.Question);
                    if (result == DialogResult.Yes) {
                        ShowOptionsMenu();
                    }
                }
            }
            catch (Exception ex) {
                // Any failure during load is logged and shown here, including the rewrapped
                // exception from LoadQueuesToMonitor, and the form still opens.
                log.Error(ex);
                MessageBox.Show(ex.Message, "System Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Asks the userqueuelist web handler for the queues of Program.UserID at
        /// Program.LocationID and stores each QueueID as a string. It logs, shows an error and
        /// returns false when errorStatus is non-empty or the list is null. An empty list still
        /// returns true, with an empty queueList.
        /// </summary>
        private bool LoadQueuesToMonitor() { 
            try
            {
                bool success = false;
                string errorStatus = "";
                string errorMessage = "";
                ArrayList list = Program.CallWebHandler("userqueuelist",String.Format("userID={0}&locID={1}", Program.UserID, Program.LocationID), out errorStatus, out errorMessage);
                if (errorStatus.Equals("") && list != null)
                {
                    queueList = new ArrayList();
                    // Each entry must be a Dictionary with a QueueID key; anything else throws,
                    // and the exception is rewrapped below.
                    foreach (Dictionary<string, object> item in list)
                    {
                        queueList.Add(item["QueueID"].ToString());
                    }
                    success = true;
                }
                else {
                    log.Error(errorMessage);
                    MessageBox.Show("An error has occured.  Please contact support@helpdesk.example for assistance.", "Loading Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                return success;
            }
            catch (Exception e) {
                // Rethrown with the method name added in front of the message, so Notifier_Load's
                // catch shows where the failure came from.
                throw new Exception("LoadQueuesToMonitor:  " + e.Message);
            }
        }

        /// <summary>
        /// Builds the four toast windows from bitmaps embedded next to this type. All four share
        /// the same title rectangle, content rectangle and close-button position at 127,100, and
        /// only the critical window has its own background and white content text. This must run
        /// before ShowMessagePopup is called.
        /// </summary>
        private void ConfigureToast()
        {
            taskbarNotifier = new TaskbarNotifier();
            taskbarNotifier.SetBackgroundBitmap(new Bitmap(GetType(), "skin.bmp"), Color.FromArgb(255, 0, 255));
            taskbarNotifier.SetCloseBitmap(new Bitmap(GetType(), "close.bmp"), Color.FromArgb(255, 0, 255), new Point(127, 100));
            taskbarNotifier.TitleRectangle = new Rectangle(40, 9, 120, 25);
            taskbarNotifier.ContentRectangle = new Rectangle(8, 30, 133, 68);

            criticalNotifier = new TaskbarNotifier();
            criticalNotifier.SetBackgroundBitmap(new Bitmap(GetType(), "LobbyCentralCritical.bmp"), Color.FromArgb(255, 0, 255));
            criticalNotifier.SetCloseBitmap(new Bitmap(GetType(), "close.bmp"), Color.FromArgb(255, 0, 255), new Point(127, 100));
            criticalNotifier.TitleRectangle = new Rectangle(40, 9, 120, 25);
            criticalNotifier.ContentRectangle = new Rectangle(8, 30, 133, 68);
            criticalNotifier.NormalContentColor = Color.White;

            appointmentNotifier = new TaskbarNotifier();
            appointmentNotifier.SetBackgroundBitmap(new Bitmap(GetType(), "skin.bmp"), Color.FromArgb(255, 0, 255));
            appointmentNotifier.SetCloseBitmap(new Bitmap(GetType(), "close.bmp"), Color.FromArgb(255, 0, 255), new Point(127, 100));
            appointmentNotifier.TitleRectangle = new Rectangle(40, 9, 120, 25);
            appointmentNotifier.ContentRectangle = new Rectangle(8, 30, 133, 68);

            visitorNotifier = new TaskbarNotifier();
            visitorNotifier.SetBackgroundBitmap(new Bitmap(GetType(), "skin.bmp"), Color.FromArgb(255, 0, 255));
            visitorNotifier.SetCloseBitmap(new Bitmap(GetType(), "close.bmp"), Color.FromArgb(255, 0, 255), new Point(127, 100));
            visitorNotifier.TitleRectangle = new Rectangle(40, 9, 120, 25);
            visitorNotifier.ContentRectangle = new Rectangle(8, 30, 133, 68);
        
        }

        /// <summary>
        /// Recounts the waiting requests by calling getQMonitorList once per monitored queue, then
        /// pushes the total to the counter label on the UI thread. A queue whose call returns null
        /// adds nothing, and a null queueList counts as zero queues.
        /// </summary>
        private void LoadQueueCounts()
        {
            try
            {
                //count into a local, as the client thread and the UI thread may both be counting
                int pending = 0;
                foreach (String queueID in queueList ?? new ArrayList())
                {
                    string errorStatus = "";
                    string errorMessage = "";
                    ArrayList list = Program.CallWebHandler("getQMonitorList", String.Format("queueID={0}", queueID), out errorStatus, out errorMessage);

                    if (list != null)
                    {
                        int queueCount = 0;

                        foreach (Dictionary<string, object> item in list)
                        {
                            //filter for waiting only
                            int statusVal = Convert.ToInt32(item["Status"]);
                            // Only WAITING rows count. With showUserOnly set, a row counts only
                            // when its WaitingForID is this user: for example, 3 waiting rows with
                            // one of them for this user add 1 with showUserOnly set and 3 without
                            // it.
                            if (statusVal == (int)RequestStatusType.WAITING)
                            {
                                if (Properties.Settings.Default.showUserOnly)
                                {
                                    //only show for logged in user
                                    int assignedTo = Convert.ToInt32(item["WaitingForID"]);
                                    if (assignedTo == Program.UserID)
                                    {
                                        queueCount++;
                                    }
                                }
                                else
                                {
                                    queueCount++;
                                }
                            }
                        }

                        pending += queueCount;
                    }
                }
                totalPending = pending;

                // This method is called from both the UI thread and the client's thread, so the
                // label update is posted to the UI thread when it is needed.
                if (this.InvokeRequired)
                {
                    this.BeginInvoke(new UpdateStatus(UpdateDisplayCounter), new object[] { totalPending });
                }
                else
                {
                    UpdateDisplayCounter(totalPending);
                }
            }
            catch (Exception e)
            {
                log.Error(e);
                // Rethrown after logging, so callers see the failure: OnSuccess catches it,
                // ProcessIncomingWSMessage logs it, and mnuRefresh_Click does not catch it.
                throw e;
            }
        }

        /// <summary>
        /// Shows the count as +N. While N is above zero it starts the 1000 ms timer that blinks the
        /// image; a count of zero stops the timer and hides the image. This touches controls, so it
        /// must run on the UI thread.
        /// </summary>
        private void UpdateDisplayCounter(int count)
        {

            counter.Text = "+" + count.ToString();
            if (count > 0)
            {
                flashPictureTimer.Enabled = true;
                classicImage.Visible = true;
            }
            else
            {
                flashPictureTimer.Enabled = false;
                classicImage.Visible = false;
            }  
        }

        /// <summary>
        /// Plays the configured wave file. An empty path plays nothing, and any playback exception
        /// is swallowed, so a bad file cannot disturb the alert that called this method.
        /// </summary>
        private void PlaySound() {

            try
            {
                if (!soundFile.Equals(""))
                {
                    GalsaRel.Utils.Winform.Media md = new GalsaRel.Utils.Winform.Media();
                    md.PlayWavFile(soundFile);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Sends the text to the toast window that matches the type; a type that matches none of
        /// the four shows nothing. The callers pass 500, 3500 and 500 as the showing, staying and
        /// hiding delays.
        /// </summary>
        protected void ShowMessagePopup(string title, string content, int delayShowing, int delayStaying, int delayHiding, NotificationWindowType windowType)
        {

            if (windowType == NotificationWindowType.NORMAL)
                taskbarNotifier.Show(title, content, delayShowing, delayStaying, delayHiding);

            if (windowType == NotificationWindowType.CRITICAL)
                criticalNotifier.Show(title, content, delayShowing, delayStaying, delayHiding);


            if (windowType == NotificationWindowType.APPOINTMENT)
                appointmentNotifier.Show(title, content, delayShowing, delayStaying, delayHiding);

            if (windowType == NotificationWindowType.VISITOR)
                visitorNotifier.Show(title, content, delayShowing, delayStaying, delayHiding);


        }

        private void Notifier_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Hides the tray icon as the form closes so that it does not linger in the
            // notification area.
            notifyIcon.Visible = false;
        }

        /// <summary>
        /// Sets the tray tooltip from totalPending: 1 gives "1 customer is waiting.", 3 gives "3
        /// customers are waiting.", and 0 or less gives "No customers are waiting.".
        /// </summary>
        private void UpdateNotifyIcon()
        {
            try
            {
                if (totalPending > 0)
                {
                    string notice = totalPending > 1 ? "customers are waiting." : "customer is waiting.";
                    notifyIcon.Text = String.Format("{0} {1}", totalPending, notice);
                }
                else
                {
                    notifyIcon.Text = "No customers are waiting.";
                }
            }
            catch (Exception e)
            {
                // Rethrown with the method name added in front of the original message.
                throw new Exception("UpdateNotifyIcon:  " + e.Message);
            }
        }

        private void mnuOptions_Click(object sender, EventArgs e)
        {
            ShowOptionsMenu();
        }

        /// <summary>
        /// Shows Options as a modal dialog, then applies its AlwaysOnTop choice to this window once
        /// the dialog closes.
        /// </summary>
        private void ShowOptionsMenu() {
            Options optionsForm = new Options();
            optionsForm.ShowDialog();

            TopMost = optionsForm.AlwaysOnTop;
        }

        /// <summary>
        /// Toggles the window and keeps isHidden in step; hiding also shows a balloon tip saying
        /// that monitoring continues.
        /// </summary>
        private void mnuSummary_Click(object sender, EventArgs e)
        {
            if (isHidden)
            {
                Show();
                isHidden = false;
            }
            else
            {
                this.Hide();
                isHidden = true;

                notifyIcon.ShowBalloonTip(500, "LobbyCentral", "LobbyCentral is monitoring for updates", ToolTipIcon.Info);
            }
        }

        /// <summary>
        /// Unsubscribes from the company channel and the chat channel and disconnects before
        /// closing. queueList is non-null only after LoadQueuesToMonitor has succeeded, and that is
        /// when syncClient was created.
        /// </summary>
        private void mnuExit_Click(object sender, EventArgs e)
        {
            terminateProgram = true;

            if (queueList != null)
            {
                foreach (object m in queueList)
                {
                    syncClient.Unsubscribe(new UnsubscribeArgs
                    {
                        Channel = String.Format("/{0}", Properties.Settings.Default.companyID.ToUpper())
                    });

                }

                syncClient.Unsubscribe(new UnsubscribeArgs
                {
                    Channel =  Program.ChatChannel
                });

                syncClient.Disconnect();
            }

            Close();
        }

        /// <summary>
        /// Relabels the summary item from isHidden every time the menu opens, so the label always
        /// matches the window's current state.
        /// </summary>
        private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {
            if (!isHidden)
            {
                mnuSummary.Text = "Hide Summary Window";
            }
            else
            {
                mnuSummary.Text = "Show Summary Window";
            }
        }

        /// <summary>
        /// Double-clicking the tray icon always shows the window and clears isHidden, whatever the
        /// previous state was.
        /// </summary>
        private void notifyIcon_DoubleClick(object sender, EventArgs e)
        {
            isHidden = false;
            Show();
        }


        /// <summary>
        /// Each tick flips the image's visibility; at the 1000 ms interval that gives one full
        /// blink every two seconds.
        /// </summary>
        private void flashPictureTimer_Tick(object sender, EventArgs e)
        {
            if (classicImage.Visible == true)
            {
                classicImage.Visible = false;
            }
            else
            {
                classicImage.Visible = true;
            }
        }

        /// <summary>
        /// Runs on the UI thread, so LoadQueueCounts updates the label directly rather than
        /// posting; any exception it throws is not caught here.
        /// </summary>
        private void mnuRefresh_Click(object sender, EventArgs e)
        {
            totalPending = 0;
            LoadQueueCounts();
            UpdateNotifyIcon();
        }

        /// <summary>
        /// Parses a channel message as a QueueAlert. A positive QueueID is a queue event: if the
        /// queue is monitored the counts are reloaded, and a checkin for it may also raise a toast.
        /// Otherwise, a QueueID equal to the appointment special action is parsed again as an
        /// AppointmentAlert. All errors are logged and dropped so they stay inside the client's
        /// callback.
        /// </summary>
        private void ProcessIncomingWSMessage(string data)
        {

            try
            {
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                 QueueAlert item = serializer.Deserialize<QueueAlert>(data);

                if (item != null)
                {
                    //verify alert is for this queue
                    if (item.QueueID > 0)
                    {
                        lastCount = totalPending;

                        if (queueList.Contains(item.QueueID.ToString()))
                        {
                            LoadQueueCounts();
                            UpdateNotifyIcon();
                        }


                        // A check-in pops up only for a monitored queue and, when showUserOnly is
                        // set, only when it is assigned to this user. PopUpToast then also skips
                        // alerts assigned to anyone else, so AssignedUserID 7 never shows for user
                        // 5, even with showUserOnly off.
                        if (queueList.Contains(item.QueueID.ToString()) && (item.Action.Equals("checkin")) && (!Properties.Settings.Default.showUserOnly || (Properties.Settings.Default.showUserOnly && item.AssignedUserID == Program.UserID)))
                        {

                            PopUpToast(item);

                        }
                    }
                    else if (item.QueueID == (int)Program.SPECIAL_MSG_ACTION_TYPE.Queue_Monitor_Appointment)
                    {
                        // Parsed again from the same JSON because an appointment message carries
                        // UserID and NotifyType, which QueueAlert does not have.
                        AppointmentAlert appAlertItem = serializer.Deserialize<AppointmentAlert>(data);

                        //The deserialize (from json) does not work with Enum objects (returns a 0), so the
                        // types are sent as integers and parsed into the Enum values here for readability
                        if (appAlertItem.NotifyType == (int)GalsaRel.LobbyCentral.NotifyType.REMOTE_APPOINTMENT_NOTIFICATION)
                        {
                            callBack_AppointmentNotification(appAlertItem.LocationID, appAlertItem.UserID, appAlertItem.RequestID, appAlertItem.CustomerName, GalsaRel.LobbyCentral.NotifyType.REMOTE_APPOINTMENT_NOTIFICATION);
                        }
                        else {
                            // Any NotifyType other than the appointment value is treated as a
                            // visitor notification.
                            callBack_AppointmentNotification(appAlertItem.LocationID, appAlertItem.UserID, appAlertItem.RequestID, appAlertItem.CustomerName, GalsaRel.LobbyCentral.NotifyType.REMOTE_VISITOR_NOTIFICATION);
                        }
    
                    }
                    
                    
                }

            }
            catch (Exception e) { 
               log.Error(e);
            }

        }


        /// <summary>
        /// Shows the check-in text for alerts that have no assignee (0) or are assigned to this
        /// user. Off the UI thread, the toast and the sound are posted separately with BeginInvoke;
        /// when isWindowsRT is set, both are replaced by a single balloon tip.
        /// </summary>
        protected void PopUpToast(QueueAlert queueAlert) {

            if (queueAlert.AssignedUserID == 0 || (queueAlert.AssignedUserID == Program.UserID)) //only notify the assigned clerk/user
                {
                string content = String.Format("{0} has checked in", queueAlert.CustomerName);

                if (this.InvokeRequired)
                {
                    if (!isWindowsRT)
                    {
                        this.BeginInvoke(new ShowToast(ShowMessagePopup), new object[] { "", content, 500, 3500, 500, NotificationWindowType.NORMAL });
                        this.BeginInvoke(new PlaySoundDelegate(PlaySound));
                    }
                    else
                    {
                        this.BeginInvoke(new ShowBalloonTipDelegate(ShowBalloonTip), new object[] { "LobbyCentral", content, 500, ToolTipIcon.Info });
                    }
                }
                else
                {
                    if (!isWindowsRT)
                    {
                        ShowMessagePopup("", content, 500, 3500, 500, NotificationWindowType.NORMAL);
                        PlaySound();
                    }
                    else
                    {
                        ShowBalloonTip("LobbyCentral", content, 500, ToolTipIcon.Info);
                    }
                }

                }

        }

        /// <summary>
        /// Matches ShowBalloonTipDelegate and reorders the arguments into NotifyIcon's
        /// timeout-first order.
        /// </summary>
        private void ShowBalloonTip(string title, string message, int timeout, ToolTipIcon tipIcon) {
            notifyIcon.ShowBalloonTip(timeout, title, message, tipIcon);
        }


        /// <summary>
        /// Alerts only when userID matches Program.UserID. The appointment type uses the
        /// appointment window and text, and the visitor type uses the visitor window and text; any
        /// other type keeps the appointment window with empty text. Errors go to a message box
        /// rather than to the log.
        /// </summary>
        private void callBack_AppointmentNotification(int locationID, int userID, int requestID, string name, GalsaRel.LobbyCentral.NotifyType notifyType)
        {
            //if intended for me
            try
            {
                if (userID == Program.UserID)
                {
                    string msg = "";
                    NotificationWindowType wType = NotificationWindowType.APPOINTMENT;
                    if (notifyType == GalsaRel.LobbyCentral.NotifyType.REMOTE_APPOINTMENT_NOTIFICATION)
                    {
                        msg = "Your appointment has signed in:  " + name;
                        wType = NotificationWindowType.APPOINTMENT;
                    }
                    else if (notifyType == GalsaRel.LobbyCentral.NotifyType.REMOTE_VISITOR_NOTIFICATION)
                    {
                        msg = "Your visitor has signed in:  " + name;
                        wType = NotificationWindowType.VISITOR;
                    }

                    if (this.InvokeRequired)
                    {
                        if (!isWindowsRT)
                        {
                            this.BeginInvoke(new ShowToast(ShowMessagePopup), new object[] { "", msg, 500, 3500, 500, wType });
                            this.BeginInvoke(new PlaySoundDelegate(PlaySound));
                        }
                        else
                        {
                            this.BeginInvoke(new ShowBalloonTipDelegate(ShowBalloonTip), new object[] { "LobbyCentral", msg, 500, ToolTipIcon.Info });
                        }
                    }
                    else
                    {
                        if (!isWindowsRT)
                        {
                            ShowMessagePopup("", msg, 500, 3500, 500, wType);
                            PlaySound();
                        }
                        else
                        {
                            ShowBalloonTip("LobbyCentral", msg, 500, ToolTipIcon.Info);
                        }
                    }
                }
            }
            catch (Exception e1)
            {
                MessageBox.Show(e1.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

    }

    /// <summary>
    /// Shape of a queue message on the company channel as read by JavaScriptSerializer; the
    /// property names must match the JSON keys.
    /// </summary>
    [Serializable()]
    public class QueueAlert
    {
        public int QueueID { get; set; }
        public int LocationID { get; set; }
        public int RequestID { get; set; }
        public String CustomerName { get; set; }
        public String ReportToName { get; set; }
        public String Counter { get; set; }
        public int isReturn { get; set; }
        /// <summary>
        /// ProcessIncomingWSMessage acts only on the exact, case-sensitive value checkin.
        /// </summary>
        public String Action { get; set; }
        public string CalloutNumber { get; set; }
        /// <summary>
        /// 0 means no assignee, and PopUpToast accepts it as well as this user's own ID.
        /// </summary>
        public int AssignedUserID { get; set; }
        
    }


    /// <summary>
    /// Appointment or visitor message: QueueID carries the special action value that routes it
    /// here, UserID picks the recipient, and NotifyType selects the window.
    /// </summary>
    [Serializable()]
    public class AppointmentAlert
    {
        public int QueueID { get; set; }
        public int UserID { get; set; }
        public int LocationID { get; set; }
        public int RequestID { get; set; }
        public String CustomerName { get; set; }
        public int NotifyType { get; set; }
        
    }

}
