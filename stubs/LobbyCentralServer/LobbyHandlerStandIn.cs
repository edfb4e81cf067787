// STAND-IN: replaces the LobbyCentral web server's LobbyHandler.ashx, which cannot be had here.
// It answers the actions the Desktop Alert program calls from a small data file, in the form the
// program parses: [{"ErrorValue":"0","Error":""}, [rows...]], or [{"ErrorValue":"5xx","Error":"..."}].
// Rows are left out when there are none. It also does the server's part in a check-in: "checkin"
// records a WAITING request and publishes a QueueAlert, "appointment" publishes an AppointmentAlert.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Web.Script.Serialization;
using GalsaRel.Utils.Security;

namespace LobbyCentral.StandIn
{
    public class LobbyData
    {
        public string CompanyID { get; set; }
        public List<Dictionary<string, object>> Locations { get; set; }
        public List<LobbyUser> Users { get; set; }
        public List<Dictionary<string, object>> Requests { get; set; }
    }

    public class LobbyUser
    {
        public int UserID { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public List<Dictionary<string, object>> Queues { get; set; }
    }

    public class LobbyHandlerStandIn
    {
        private const int Waiting = 1;                 // RequestStatusType.WAITING
        private const int QueueMonitorAppointment = -1; // SPECIAL_MSG_ACTION_TYPE.Queue_Monitor_Appointment

        private readonly LobbyData data;
        private readonly WebSyncStandIn webSync;
        private readonly JavaScriptSerializer json = new JavaScriptSerializer();

        public LobbyHandlerStandIn(string dataFile, WebSyncStandIn webSync)
        {
            this.data = json.Deserialize<LobbyData>(File.ReadAllText(dataFile));
            this.webSync = webSync;
        }

        public string Handle(NameValueCollection query)
        {
            lock (data)
            {
                if (!string.Equals(query["co_id"], data.CompanyID, StringComparison.OrdinalIgnoreCase))
                {
                    return Error("501", "Invalid company ID.");
                }
                switch (query["action"])
                {
                    case "checkCompanyID":
                        return Rows(null);
                    case "locations":
                        return Rows(data.Locations.Cast<object>());
                    case "login_notifier":
                        if (string.IsNullOrEmpty(query["username"]))
                        {
                            return Error("400", "Username is required.");
                        }
                        LobbyUser user = data.Users.FirstOrDefault(u => u.Username == query["username"] && Crypto.EncryptPassword(u.Password) == query["password"]);
                        if (user == null)
                        {
                            return Error("500", "Invalid username or password.");
                        }
                        return Rows(new object[] { new Dictionary<string, object> { { "UserID", user.UserID } } });
                    case "userqueuelist":
                        user = data.Users.FirstOrDefault(u => u.UserID.ToString() == query["userID"]);
                        return Rows(user == null ? null : user.Queues.Where(q => q["LocationID"].ToString() == query["locID"]).Cast<object>());
                    case "getQMonitorList":
                        return Rows(data.Requests.Where(r => r["QueueID"].ToString() == query["queueID"]).Cast<object>());
                    case "checkin":
                        return CheckIn(query);
                    case "appointment":
                        PublishAlert(new Dictionary<string, object>
                        {
                            { "QueueID", QueueMonitorAppointment }, { "UserID", Convert.ToInt32(query["userID"]) },
                            { "LocationID", Convert.ToInt32(query["locID"]) }, { "RequestID", 0 },
                            { "CustomerName", query["name"] }, { "NotifyType", Convert.ToInt32(query["notifyType"]) }
                        });
                        return Rows(null);
                    default:
                        return Error("400", "Unknown action.");
                }
            }
        }

        private string CheckIn(NameValueCollection query)
        {
            int queueID = Convert.ToInt32(query["queueID"]);
            Dictionary<string, object> queue = data.Users.SelectMany(u => u.Queues).FirstOrDefault(q => Convert.ToInt32(q["QueueID"]) == queueID);
            if (queue == null)
            {
                return Error("404", "Unknown queue.");
            }
            int assignedUserID = Convert.ToInt32(query["assignedUserID"] ?? "0");
            int requestID = data.Requests.Count == 0 ? 1 : data.Requests.Max(r => Convert.ToInt32(r["RequestID"])) + 1;
            data.Requests.Add(new Dictionary<string, object>
            {
                { "RequestID", requestID }, { "QueueID", queueID }, { "CustomerName", query["name"] },
                { "Status", Waiting }, { "WaitingForID", assignedUserID }
            });
            PublishAlert(new Dictionary<string, object>
            {
                { "QueueID", queueID }, { "LocationID", queue["LocationID"] }, { "RequestID", requestID },
                { "CustomerName", query["name"] }, { "Action", "checkin" }, { "AssignedUserID", assignedUserID }
            });
            return Rows(new object[] { new Dictionary<string, object> { { "RequestID", requestID } } });
        }

        // the server publishes its alerts on the company's channel, which Desktop Alert subscribes to
        private void PublishAlert(Dictionary<string, object> alert)
        {
            webSync.Publish("/" + data.CompanyID.ToUpperInvariant(), alert, null);
        }

        private string Rows(IEnumerable<object> rows)
        {
            ArrayList reply = new ArrayList { new Dictionary<string, object> { { "ErrorValue", "0" }, { "Error", "" } } };
            if (rows != null && rows.Any())
            {
                reply.Add(rows.ToList());
            }
            return json.Serialize(reply);
        }

        private string Error(string errorValue, string error)
        {
            return json.Serialize(new object[] { new Dictionary<string, object> { { "ErrorValue", errorValue }, { "Error", error } } });
        }
    }
}
