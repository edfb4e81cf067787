namespace GalsaRel.LobbyCentral
{
    //sent as integers in an AppointmentAlert's NotifyType
    public enum NotifyType
    {
        REMOTE_APPOINTMENT_NOTIFICATION = 2,
        REMOTE_VISITOR_NOTIFICATION = 3
    }
}

namespace GalsaRel.LobbyCentral.Common
{
    //a request's Status as getQMonitorList returns it
    public enum RequestStatusType
    {
        /// <summary>
        /// compared as an integer with each item's Status, so it must match the server's number
        /// </summary>
        WAITING = 1
    }
}

namespace GalsaRel.LobbyCentral.AppServer.Remoting.DataStruct
{
    public class UserDS
    {
        public int UserID { get; set; }
    }
}
