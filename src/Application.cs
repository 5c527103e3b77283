/*
 * Adds a ribbon panel with two buttons when Revit starts. When Revit shuts down, it posts a usage
 * report with the session's start and end times to the configured REST server.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Drawing.Imaging;

namespace Bramenia
{
    public class Application : IExternalApplication
    {
        public Result OnStartup(UIControlledApplication application)
        {
            string strAssemblyPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
            RibbonPanel panel = application.CreateRibbonPanel("云族库");
            // The last argument is the full type name of an IExternalCommand in this assembly,
            // which Revit loads when the button is clicked. Renaming Command or Command2 without
            // changing these strings breaks the buttons.
            panel.AddItem(new PushButtonData("族浏览", "族浏览", strAssemblyPath, "Bramenia.Command"));
            panel.AddItem(new PushButtonData("族价值测评", "族价值测评", strAssemblyPath, "Bramenia.Command2"));
            return Result.Succeeded;
        }

        public Result OnShutdown(UIControlledApplication application)
        {
            try
            {
                if (SystemInfo.Instance.StartTime!="")
                {   
                    // Uses the same yyyyMMddHHmmss format the commands use for StartTime, so both
                    // report fields are fourteen-digit strings.
                    SystemInfo.Instance.EndTime = DateTime.Now.ToString("yyyyMMddHHmmss");
                    String sPostData = "{\"channel\":\"" + SystemInfo.Instance.Channel + "\",\"ip\":\"" + SystemInfo.Instance.IP + "\",\"operation\":\"Use\",\"startTime\":\"" + SystemInfo.Instance.StartTime + "\",\"endTime\":\"" + SystemInfo.Instance.EndTime + "\"}";
                    // Any exception here, including a network failure thrown by Http.Post, is
                    // swallowed, so shutdown always returns Succeeded.
                    Http.Post(SystemInfo.Instance.RestServerURL + "report/plugin.json", sPostData, "BIM002",System.Text.Encoding.Default);
                }
            }
            catch (System.Exception ex)
            {
            }
            return Result.Succeeded;
        }
    }
   
    
}
