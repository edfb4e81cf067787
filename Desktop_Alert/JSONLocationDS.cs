/*
 * Serializable pair of a location's numeric ID and its display name.
 */
using System;

namespace LobbyCentral.Online.Desktop_Alert
{
    [Serializable()]
    public class JSONLocationDS 
    {
        public int LocationID { get; set; }
        public string LocationName { get; set; }
    }

}
