/*
 * xUnit tests that build frmMain with the arguments Main would pass and drive it through its
 * menus, checking its title, which menu items are enabled and the lines in its message list. Each
 * test object gets its own temporary folder set as SCM_SERVICES, where the ServiceController shown
 * keeps each service as a file holding its status name, so service and status set and read that
 * state directly. The constructor deletes CONFIG so no saved choice leaks between tests. Dispose
 * stops and disposes every opened form, then removes the config and the folder. waitFor pumps the
 * message loop while it polls, so work queued to the form can run while a test waits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace ServiceManager.Tests
{
    /// <summary>
    /// Drives frmMain as Main makes it, on services kept by the stand-in in a temporary SCM_SERVICES folder.
    /// </summary>
    public class frmMainTests : IDisposable
    {
        /// <summary>
        /// The GUID, formatted as 32 hex digits without hyphens, keeps each test's services apart
        /// from any other run's.
        /// </summary>
        private string _dir = Path.Combine(Path.GetTempPath(), "scm-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Every form opened, so Dispose can stop and dispose each one even after a failed
        /// assertion.
        /// </summary>
        private List<frmMain> _forms = new List<frmMain>();

        public frmMainTests()
        {
            Directory.CreateDirectory(_dir);
            // ServiceController.getFolder reads this variable on every call, so machine "." and
            // this host's name both resolve to _dir from here on.
            Environment.SetEnvironmentVariable("SCM_SERVICES", _dir);
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + Path.Combine(_dir, "evlog"));
            // Main's entry assembly, which the test host is not
            typeof(frmMain).GetField("_assembly", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, typeof(frmMain).Assembly);
            // Without a saved choice, a form opened with no arguments watches nothing, which
            // NothingIsWatchedUntilAServiceIsChosen relies on.
            File.Delete(ServiceHelper.CONFIG);
        }

        public void Dispose()
        {
            foreach (frmMain form in _forms)
            {
                // The same flag the Exit item is shown to set in
                // UserCloseHidesDoubleClickShowsAndExitEnds, set before disposing each form.
                get<ServiceHelper>(form, "_shlp")._bStopWork = true;
                form.Dispose();
            }
            File.Delete(ServiceHelper.CONFIG);
            // Recursive, so the service files and the evlog folder go too.
            Directory.Delete(_dir, true);
        }

        private static T get<T>(object obj, string name)
        {
            // GetField returns null for an unknown name, so a misspelt field fails here with a
            // NullReferenceException.
            return (T)obj.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(obj);
        }

        private frmMain open(params string[] args)
        {
            frmMain form = new frmMain(args);
            _forms.Add(form);
            // Show rather than ShowDialog, so the test keeps control and pumps messages itself
            // through waitFor.
            form.Show();
            return form;
        }

        private void service(string name, string status)
        {
            // The text must be a ServiceControllerStatus name, since Status trims it and parses it
            // with Enum.Parse.
            File.WriteAllText(Path.Combine(_dir, name), status);
        }

        private string status(string name)
        {
            return File.ReadAllText(Path.Combine(_dir, name));
        }

        private static void waitFor(Func<bool> condition)
        {
            // A condition still false after 15 seconds fails the test with "timed out".
            DateTime end = DateTime.Now.AddSeconds(15);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out");
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        private static string[] lines(frmMain form, string text)
        {
            // A substring match, so a line need only contain the text, such as "Svc: Running".
            return get<ListBox>(form, "lstBoxMsg").Items.Cast<object>().Select(o => o.ToString()).Where(l => l.Contains(text)).ToArray();
        }

        private static void click(frmMain form, string item)
        {
            // PerformClick runs the handlers before returning, so the asserts after a click need
            // no waitFor.
            get<ToolStripMenuItem>(form, item).PerformClick();
        }

        [Fact]
        public void StartWatchesTheServiceAndFollowsItsChanges()
        {
            service("Svc", "Running");
            frmMain form = open("Svc");
            waitFor(() => form.Text == "Serverstatus: Running");
            Assert.False(get<ToolStripMenuItem>(form, "startToolStripMenuItem").Enabled);
            Assert.True(get<ToolStripMenuItem>(form, "stopToolStripMenuItem").Enabled);
            Assert.True(get<ToolStripMenuItem>(form, "restartToolStripMenuItem").Enabled);

            // Changed behind the form's back, so only the form's own polling can bring the new
            // title.
            service("Svc", "Stopped");
            waitFor(() => form.Text == "Serverstatus: Stopped");
            Assert.True(get<ToolStripMenuItem>(form, "startToolStripMenuItem").Enabled);
            Assert.False(get<ToolStripMenuItem>(form, "stopToolStripMenuItem").Enabled);
            Assert.False(get<ToolStripMenuItem>(form, "restartToolStripMenuItem").Enabled);
            // One line for each change of status, none for a poll that finds it unchanged
            get<ServiceHelper>(form, "_shlp").getStatus(null);
            // Still exactly one line each after an extra poll that finds the status unchanged.
            Assert.Single(lines(form, "Svc: Running"));
            Assert.Single(lines(form, "Svc: Stopped"));
        }

        [Fact]
        public void MissingServiceOrMachineOnlyAddsLines()
        {
            // No file is named Nope, so getFile throws "Service Nope was not found on computer
            // '.'" and the title stays empty.
            frmMain form = open("Nope");
            waitFor(() => lines(form, "Nope").Length > 0);
            Assert.Single(lines(form, "Service Nope was not found"));
            Assert.Equal("Serverstatus: ", form.Text);

            // farhost is neither "." nor this host, so getFolder throws for both listing and
            // status, leaving Option empty; the test waits for exactly two lines naming farhost.
            frmMain remote = open("Svc", "farhost");
            Assert.Empty(get<ToolStripMenuItem>(remote, "optionToolStripMenuItem").DropDownItems);
            Assert.Equal("Server: farhost", get<ToolStripMenuItem>(remote, "serverToolStripMenuItem").Text);
            waitFor(() => lines(remote, "farhost").Length == 2);
        }

        [Fact]
        public void StartStopAndRestartActOnTheService()
        {
            service("Svc", "Stopped");
            frmMain form = open("Svc");
            waitFor(() => form.Text == "Serverstatus: Stopped");

            click(form, "startToolStripMenuItem");
            // Start writes Running at once, so WaitForStatus succeeds on its first read and the
            // click returns with the file already changed.
            Assert.Equal("Running", status("Svc"));
            Assert.Equal("Serverstatus: Running", form.Text);

            click(form, "stopToolStripMenuItem");
            Assert.Equal("Stopped", status("Svc"));
            Assert.Equal("Serverstatus: Stopped", form.Text);

            click(form, "startToolStripMenuItem");
            DateTime written = File.GetLastWriteTimeUtc(Path.Combine(_dir, "Svc"));
            // Lets the file's write time move on, so the later time below shows restart rewrote
            // the file although it reads Running before and after.
            Thread.Sleep(50);
            click(form, "restartToolStripMenuItem");
            Assert.Equal("Running", status("Svc"));
            Assert.True(File.GetLastWriteTimeUtc(Path.Combine(_dir, "Svc")) > written);
            Assert.Equal("Serverstatus: Running", form.Text);
        }

        [Fact]
        public void FailedCommandOnlyAddsALine()
        {
            service("Svc", "Stopped");
            frmMain form = open("Svc");
            waitFor(() => form.Text == "Serverstatus: Stopped");
            // Start now throws in getFile before writing, so controlService adds one error line
            // and skips the status refresh that would change the title.
            File.Delete(Path.Combine(_dir, "Svc"));
            int count = get<ListBox>(form, "lstBoxMsg").Items.Count;

            click(form, "startToolStripMenuItem");
            Assert.Equal(count + 1, get<ListBox>(form, "lstBoxMsg").Items.Count);
            Assert.Single(lines(form, "Service Svc was not found"));
            Assert.Equal("Serverstatus: Stopped", form.Text);
        }

        [Fact]
        public void OptionListsEachServiceAndTheChosenOneIsWatchedAndRemembered()
        {
            service("A", "Running");
            service("B", "Stopped");
            frmMain form = open("A");
            ToolStripItemCollection items = get<ToolStripMenuItem>(form, "optionToolStripMenuItem").DropDownItems;
            ToolStripMenuItem a = (ToolStripMenuItem)items[0];
            ToolStripMenuItem b = (ToolStripMenuItem)items[1];
            // GetServices sorts the files, so B is the last entry; waiting on its image waits for
            // both icons.
            waitFor(() => b.Image != null);
            Assert.Equal(new[] { "A", "B" }, items.Cast<ToolStripItem>().Select(i => i.Text));
            Hashtable images = get<Hashtable>(form, "_images");
            // The images are keyed by status name, matching the sc.Status.ToString() that
            // getStatus passes to setIcon.
            Assert.Same(images["Running"], a.Image);
            Assert.Same(images["Stopped"], b.Image);
            Assert.True(a.Checked);
            Assert.False(b.Checked);

            b.PerformClick();
            Assert.Equal("Serverstatus: Stopped", form.Text);
            Assert.True(get<ToolStripMenuItem>(form, "startToolStripMenuItem").Enabled);
            Assert.True(b.Checked);
            Assert.False(a.Checked);

            // Opened with no arguments, it must take service B from the CONFIG written when B was
            // clicked.
            frmMain again = open();
            waitFor(() => again.Text == "Serverstatus: Stopped");
            Assert.Equal("B", get<ServiceHelper>(again, "_shlp")._scMain.Service);
        }

        [Fact]
        public void NothingIsWatchedUntilAServiceIsChosen()
        {
            service("A", "Running");
            frmMain form = open();
            waitFor(() => get<ToolStripMenuItem>(form, "optionToolStripMenuItem").DropDownItems[0].Image != null);
            Assert.Equal("Serverstatus: ", form.Text);
            // With CONFIG deleted and no arguments, no controller exists at all.
            Assert.Null(get<ServiceHelper>(form, "_shlp")._scMain);
        }

        [Fact]
        public void MessageWindowShowsScreensAndApplicationLog()
        {
            string source = "SvcMgrTest";
            if (!EventLog.SourceExists(source))
                EventLog.CreateEventSource(source, "Application");
            frmMain form = open();
            Assert.NotEmpty(lines(form, "Primary Screen: True"));
            Assert.StartsWith("Server: ", get<ToolStripMenuItem>(form, "serverToolStripMenuItem").Text);
            // The test expects "." to be shown as a real machine name.
            Assert.NotEqual("Server: .", get<ToolStripMenuItem>(form, "serverToolStripMenuItem").Text);

            EventLog.WriteEntry(source, "written by the test");
            waitFor(() => lines(form, source + ": written by the test").Length == 1);
        }

        [Fact]
        public void UserCloseHidesDoubleClickShowsAndExitEnds()
        {
            frmMain form = open();
            form.Close();
            // A user close hides the form and keeps it alive for the tray icon.
            Assert.False(form.IsDisposed);
            Assert.False(form.Visible);

            // Invoked by reflection with a null sender, since no real mouse event reaches the tray
            // icon in a test.
            typeof(frmMain).GetMethod("TrayIcon_MouseDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(form, new object[] { null, new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0) });
            Assert.True(form.Visible);

            click(form, "exitToolStripMenuItem");
            Assert.True(get<ServiceHelper>(form, "_shlp")._bStopWork);
            Assert.True(form.IsDisposed);
        }

        [Fact]
        public void CopyAndClearTheList()
        {
            frmMain form = open();
            ListBox list = get<ListBox>(form, "lstBoxMsg");
            // Index 0 exists because the list already holds the screen lines written at startup.
            list.SelectedIndex = 0;
            click(form, "copyToolStripMenuItem");
            Assert.Equal(list.Items[0].ToString(), Clipboard.GetText());

            click(form, "clearToolStripMenuItem");
            Assert.Empty(list.Items);
        }
    }
}
