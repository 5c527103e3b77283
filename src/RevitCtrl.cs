/*
 * Holds the Revit command data, the Request object and an idle-handler flag in one shared
 * instance, so other code can reach them from anywhere; CommandData is passed straight through to
 * the wrapped Revit object.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Bramenia
{
    internal class RevitCtrl
    {
        private Revit revit = new Revit();
        private Request m_request = new Request();
        private bool bIsIdleThreadAdded = false;

        RevitCtrl() { }
        private static volatile RevitCtrl _instance = new RevitCtrl();
        public static RevitCtrl Instance
        {
            get
            {
                return _instance;
            }
        }

        public ExternalCommandData CommandData
        {
            get { return revit.CommandData; }
            set { revit.CommandData = value; }
        }

        /// <summary>
        /// a Request object for making top-level API calls from the Idling handler
        /// </summary>
        public Request Request
        {
            get { return m_request; }
            private set { m_request = value; }
        }

        /// <summary>
        /// Only stored and returned here; this class never changes it itself.
        /// </summary>
        public bool IsIdleThreadAdded
        {
            get { return bIsIdleThreadAdded; }
            set { bIsIdleThreadAdded = value; }
        }
    }
}
