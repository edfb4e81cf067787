/*
 * Builds the path of a LobbyCentral folder inside the current user's Personal documents folder.
 */
using System;

namespace LobbyCentral.Online.Desktop_Alert
{
    public class Common
    {
        public static string GetUserPersonalFolder()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\LobbyCentral";
        }
    }
}
