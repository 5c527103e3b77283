// Revit host stand-in. This is not Revit: a small Windows Forms program that does Revit's part for
// an add-in. It reads a .addin manifest, loads the add-in's assembly, calls its OnStartup, shows the
// push buttons the add-in added, runs a button's command with a UIApplication whose active document
// it lists (the families and types loaded or opened into it), raises Idling on its UI thread, and
// calls OnShutdown when it closes.
// Usage: mono RevitHost.exe <path of the .addin manifest>
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace RevitHost
{
    public class Host : Form
    {
        UIControlledApplication uicApp = new UIControlledApplication();
        IExternalApplication addin;
        ListBox lbDocument = new ListBox();
        Timer tIdling = new Timer();

        public UIApplication UIApp { get; private set; }
        public List<PushButtonData> PushButtons { get; private set; }

        public Host(string addinPath)
        {
            Text = "Revit (stand-in)";
            Size = new Size(480, 360);
            UIApp = new UIApplication(new Document("项目1", ""));

            XElement xAddIn = XDocument.Load(addinPath).Root.Element("AddIn");
            string strAssembly = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(addinPath)), xAddIn.Element("Assembly").Value);
            addin = (IExternalApplication)Assembly.LoadFrom(strAssembly).CreateInstance(xAddIn.Element("FullClassName").Value);
            addin.OnStartup(uicApp);

            FlowLayoutPanel plButtons = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 40 };
            PushButtons = uicApp.Panels.SelectMany(p => p.Items).ToList();
            foreach (PushButtonData data in PushButtons)
            {
                PushButtonData d = data;
                Button b = new Button { Text = d.Text, AutoSize = true };
                b.Click += (sender, e) => Run(d);
                plButtons.Controls.Add(b);
            }
            lbDocument.Dock = DockStyle.Fill;
            Controls.Add(lbDocument);
            Controls.Add(plButtons);

            tIdling.Interval = 100;
            tIdling.Tick += (sender, e) => { UIApp.RaiseIdling(); ShowDocument(); };
            tIdling.Start();
            FormClosed += (sender, e) => addin.OnShutdown(uicApp);
        }

        /// <summary>Runs a push button's command, as a click on it does.</summary>
        public Result Run(PushButtonData data)
        {
            IExternalCommand command = (IExternalCommand)Assembly.LoadFrom(data.AssemblyName).CreateInstance(data.ClassName);
            string message = "";
            return command.Execute(new ExternalCommandData { Application = UIApp }, ref message, new ElementSet());
        }

        /// <summary>The active document and the family types in it, one a line.</summary>
        public List<string> DocumentLines()
        {
            Document doc = UIApp.ActiveUIDocument.Document;
            List<string> lines = new List<string> { (doc.IsFamilyDocument ? "族文档: " : "项目: ") + doc.Title };
            lines.AddRange(doc.Elements.OfType<FamilySymbol>().Select(s => "    " + s.Family.Name + " : " + s.Name));
            return lines;
        }

        void ShowDocument()
        {
            List<string> lines = DocumentLines();
            if (!lines.SequenceEqual(lbDocument.Items.Cast<string>()))
            {
                lbDocument.Items.Clear();
                lbDocument.Items.AddRange(lines.ToArray());
            }
        }

        [STAThread]
        static void Main(string[] args)
        {
            Application.Run(new Host(args[0]));
        }
    }
}
