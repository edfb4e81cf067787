using System.Linq;
using System.Windows.Forms;

namespace LobbyCentral.Online.Desktop_Alert
{
    //all form classes will inherit from this class for logging purposes
    public class BaseForm : Form
    {
        public BaseForm()
        {
   
        }

        /// <summary>
        /// Runs in BaseForm's type initializer, so every derived form logs under BaseForm.
        /// </summary>
        protected static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
