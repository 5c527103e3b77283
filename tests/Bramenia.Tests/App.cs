using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using RevitHost;
using Xunit;

namespace Bramenia.Tests
{
    /// <summary>
    /// The program as a user starts it: the REST stand-in on a free port of 127.0.0.1, config.ini
    /// pointing at it, and the Revit stand-in, on its own UI thread, with the add-in loaded.
    /// </summary>
    public class App : IDisposable
    {
        public static readonly string Dir = Path.GetDirectoryName(typeof(App).Assembly.Location);
        public readonly string Store = Path.Combine(Dir, "store");
        public Host Host;
        readonly Process server;
        readonly System.Collections.Generic.List<Form> dialogs = new System.Collections.Generic.List<Form>();

        public App()
        {
            // Mono's file dialog falls back to the desktop folder when the one it last used is gone,
            // and stops on a message box where that folder is missing.
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
            int port = FreePort();
            File.WriteAllText(Path.Combine(Dir, "config.ini"), "[Settings]\nRestServer=http://127.0.0.1:" + port + "/1.0/restserver/\n");
            foreach (string folder in new[] { Store, Path.Combine(Dir, "Download") })
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
            server = Process.Start(new ProcessStartInfo("mono", "RestServer.exe " + port + " \"" + Store + "\"") { UseShellExecute = false, WorkingDirectory = Dir });
            WaitFor(() => { try { new TcpClient("127.0.0.1", port).Close(); return true; } catch (SocketException) { return false; } });

            ManualResetEvent ready = new ManualResetEvent(false);
            Thread ui = new Thread(() =>
            {
                Host = new Host(Path.Combine(Dir, "Bramenia.addin"));
                Host.Shown += (s, e) => ready.Set();
                System.Windows.Forms.Application.Run(Host);
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            ready.WaitOne();
        }

        public void Dispose()
        {
            server.Kill();
        }

        /// <summary>Runs while the REST stand-in is stopped, so that no answer arrives meanwhile.</summary>
        public void WhileServerStopped(Action a)
        {
            Signal("STOP");
            try { a(); }
            finally { Signal("CONT"); }
        }

        void Signal(string name)
        {
            Process.Start(new ProcessStartInfo("kill", "-" + name + " " + server.Id) { UseShellExecute = false }).WaitForExit();
        }

        static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>Runs on the UI thread and waits for it.</summary>
        public T Ui<T>(Func<T> f) { return (T)Host.Invoke(f); }
        public void Ui(Action a) { Host.Invoke(a); }

        /// <summary>Starts on the UI thread without waiting, for a click that opens a modal dialog.</summary>
        public void Later(Action a) { Host.BeginInvoke(a); }

        public static void WaitFor(Func<bool> condition, int seconds = 20)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > end) throw new TimeoutException("waited " + seconds + " s in vain");
                Thread.Sleep(50);
            }
        }

        public static object Field(object o, string name)
        {
            return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        /// <summary>Runs a refresh's worker once more, as an answer that arrives after a newer refresh's.</summary>
        public static void Late(object refresh)
        {
            refresh.GetType().GetMethod("RefreshThread", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(refresh, null);
        }

        public static void Raise(Control c, string method, EventArgs e)
        {
            c.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { e.GetType() }, null).Invoke(c, new object[] { e });
        }

        /// <summary>A left click in the middle of the control, the pointer moved there first.</summary>
        public void Click(Control c)
        {
            Ui(() =>
            {
                Cursor.Position = c.PointToScreen(new System.Drawing.Point(c.Width / 2, c.Height / 2));
                MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, c.Width / 2, c.Height / 2, 0);
                Raise(c, "OnMouseDown", e);
                Raise(c, "OnClick", e);
                Raise(c, "OnMouseUp", e);
            });
        }

        /// <summary>The same, for a click that opens a modal dialog.</summary>
        public void ClickLater(Control c)
        {
            Later(() => Click(c));
        }

        /// <summary>The open window of this type, once it is shown.</summary>
        public T Window<T>() where T : Form
        {
            return (T)Dialog(f => f is T);
        }

        public Form Dialog(Func<Form, bool> which)
        {
            Form form = null;
            WaitFor(() => (form = Ui(() => System.Windows.Forms.Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && which(f)))) != null);
            dialogs.Add(form);
            return form;
        }

        /// <summary>
        /// Disposes the dialogs that have closed, as their opener should: under Mono the finalizer
        /// of a message box would otherwise lay out its dead owner and end the process.
        /// </summary>
        void DisposeClosedDialogs()
        {
            Ui(() =>
            {
                foreach (Form f in dialogs.Where(f => !f.Visible).ToList())
                {
                    f.Dispose();
                    dialogs.Remove(f);
                }
            });
        }

        public static object Field(object o, string name, object value)
        {
            o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(o, value);
            return value;
        }

        /// <summary>A private member of the add-in's main window.</summary>
        public T Main<T>(string name) { return (T)Field(MainForm.Instance, name); }

        /// <summary>Opens the window as the 族浏览 push button does, in its browsing view.</summary>
        public void Browse()
        {
            Press(0);
        }

        /// <summary>A click on a push button of the Revit stand-in; the window takes the asked view when it next paints.</summary>
        public void Press(int button)
        {
            DisposeClosedDialogs();
            Ui(() => Host.Run(Host.PushButtons[button]));
            WaitFor(() => Ui(() => MainForm.Instance.Visible && Main<MainForm.ENShowState>("ssState") == MainForm.ENShowState.NoneState));
        }

        /// <summary>The names that a grid shows, active units only.</summary>
        internal string[] Shown(FamilyBriefUI grid)
        {
            return Ui(() => grid.UIUnit.Where(u => u.IsActive).Select(u => u.FamilyName).ToArray());
        }

        internal void WaitShown(FamilyBriefUI grid, params string[] names)
        {
            WaitFor(() => Shown(grid).SequenceEqual(names));
        }

        /// <summary>A click on a node of the category tree.</summary>
        public void ClickNode(string text)
        {
            Ui(() =>
            {
                TreeView tree = (TreeView)Field(Main<FamilyBrowsingUI>("uiFamilyBrowsing"), "tvFamilyClassify");
                TreeNode node = Nodes(tree.Nodes).First(n => n.Text == text);
                Raise(tree, "OnNodeMouseClick", new TreeNodeMouseClickEventArgs(node, MouseButtons.Left, 1, 0, 0));
            });
        }

        public static System.Collections.Generic.IEnumerable<TreeNode> Nodes(TreeNodeCollection nodes)
        {
            return nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(Nodes(n.Nodes)));
        }

        /// <summary>A click on the picture of a grid's unit, which opens that family.</summary>
        internal void ClickUnit(FamilyBriefUI grid, int index)
        {
            Click(Ui(() => (Control)Field(grid.UIUnit[index], "pbPic")));
        }

        /// <summary>Waits until the detail view shows this family with its pictures and attributes.</summary>
        public void WaitDetail(string title)
        {
            FamilyBrowsingDetailedUI detail = FamilyDetailCtrl.Instance.FBDUI;
            WaitFor(() => Ui(() => detail.Name == title && detail.TagNameList.Count == 3 && File.Exists(detail.CoverImagePath)));
        }

        /// <summary>Logs in through the 登录 label and the log-in dialog.</summary>
        public void LogIn()
        {
            if (UserCtrl.Instance.Token.Length > 0) return;
            ClickLater(Main<Label>("lbLogInOrOut"));
            LoginForm form = Window<LoginForm>();
            Ui(() => ((TextBox)Field(form, "tbUserName")).Text = "demo");
            Ui(() => ((TextBox)Field(form, "tbPassword")).Text = "demo123");
            Click((Control)Field(form, "btnLogin"));
            WaitFor(() => Ui(() => Main<Label>("lbLogInOrOut").Text) == "退出");
        }

        public void LogOut()
        {
            if (UserCtrl.Instance.Token.Length == 0) return;
            Click(Main<Label>("lbLogInOrOut"));
            WaitFor(() => Ui(() => Main<Label>("lbLogInOrOut").Text) == "登录");
        }

        /// <summary>Waits for a message box, answers it with the button and returns its text.</summary>
        public string Answer(string button = "OK")
        {
            Form box = Dialog(f => f.GetType().Name == "MessageBoxForm");
            return Ui(() =>
            {
                string text = (string)Field(box, "msgbox_text");
                box.Controls.OfType<Button>().First(b => b.Text == button).PerformClick();
                return text;
            });
        }
    }

    [CollectionDefinition("App")]
    public class AppCollection : ICollectionFixture<App> { }
}
