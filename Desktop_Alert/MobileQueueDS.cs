/*
 * Serializable record of one queue: its ID, its name, its count and the location it belongs to.
 */
using System;

namespace LobbyCentral.Online.Desktop_Alert
{
    [Serializable()]
    public class MobileQueueDS {
        public int QueueID { get; set; }
        public string QueueName { get; set; }
        public int QueueCount { get; set; }
        public int LocationID { get; set; }
    }

}
