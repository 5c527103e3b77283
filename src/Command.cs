/*
 * Runs when the first ribbon button is clicked. It shares the command data with RevitCtrl, hooks
 * Revit's Idling event once, and shows the main window in browsing mode. The idle handler then
 * takes one pending request from RevitCtrl on each idle pass and runs it through RequestHandler,
 * which is where work on the Revit model happens, because the window itself runs outside a Revit
 * API call.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using System;

namespace Bramenia
{
    /// <summary>
    /// Manual transaction mode means nothing here opens a transaction for the command; any
    /// transaction is left to the code that RequestHandler runs.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.NoCommandData)]
    public class Command : IExternalCommand
    {
        public virtual Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                    RevitCtrl.Instance.CommandData = commandData;
                    // The flag lives in RevitCtrl and is shared with Command2, so only the first
                    // command run in a session subscribes its handler, and that handler then
                    // serves both windows.
                    if (!RevitCtrl.Instance.IsIdleThreadAdded)
                    {
                        RevitCtrl.Instance.CommandData.Application.Idling += new EventHandler<IdlingEventArgs>(Application_Idling);
                        RevitCtrl.Instance.IsIdleThreadAdded = true;
                    }
                     MainForm.Instance.ShowState =  MainForm.ENShowState.BrowsingState;
                     MainForm.Instance.Invalidate();
                    // Marks the start of the session that Application.OnShutdown reports; a second
                    // click overwrites it with the newer time.
                    SystemInfo.Instance.StartTime  = DateTime.Now.ToString("yyyyMMddHHmmss");
                     MainForm.Instance.Show();
                     // Setting TopMost to true and then false brings the window to the front
                     // without leaving it pinned above other windows.
                     MainForm.Instance.TopMost = true;
                     MainForm.Instance.TopMost = false;
            }
            catch (System.Exception ex)
            {
            }
            return Autodesk.Revit.UI.Result.Succeeded;
        }
        private void Application_Idling(Object sender, IdlingEventArgs e)
        {
            UIApplication app = sender as UIApplication;
            // Once the main window has been disposed, the handler removes itself. RevitCtrl's flag
            // is not reset here.
            if (MainForm.Instance.IsDisposed)
            {
                app.Idling -= new EventHandler<IdlingEventArgs>(Application_Idling);
                return;
            }

            // Take gives RequestId.None when nothing is pending, so the idle pass does nothing.
            // Any exception from a request is swallowed, so one failing request doesn't stop later
            // idle passes.
            RequestId request = RevitCtrl.Instance.Request.Take();
            if (request != RequestId.None)
            {
                try
                {
                    RequestHandler.Execute(app, request);
                }
                catch (System.Exception ex)
                {
                }
            }
        }
    }
}
