/*
 * Defines four notification window kinds with fixed integer values.
 */
using System.Windows.Forms;
using log4net;

namespace LobbyCentral.Online.Desktop_Alert
{
    public enum NotificationWindowType
    {
        /// <summary>
        /// Explicit numbers survive reordering the members.
        /// </summary>
        NORMAL = 0,
        CRITICAL = 1,
        APPOINTMENT = 2,
        VISITOR = 3
    }
}
