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

        public App()
        {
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

        static void Raise(Control c, string method, EventArgs e)
        {
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { e });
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
            T form = null;
            WaitFor(() => (form = Ui(() => System.Windows.Forms.Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible))) != null);
            return form;
        }

        /// <summary>Waits for a message box, answers it with the button and returns its text.</summary>
        public string Answer(string button = "OK")
        {
            Form box = null;
            WaitFor(() => (box = Ui(() => System.Windows.Forms.Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm" && f.Visible))) != null);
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
