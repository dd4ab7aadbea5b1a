/*
 * Drives the calibration wizard from CalibrationLE.Program.CreateWizard without showing its form.
 * Device and ball messages go as JSON datagrams to the loopback feed on port 50030, and buttons
 * are pressed by calling Control's protected On* methods through reflection. Each test runs inside
 * Wizard, which holds the projector port, gives the repository a temporary path and raises
 * OnShown. Each step is followed by Pump, which lets queued UI work run until the expected page or
 * value appears. Answering closes any message box that opens meanwhile and counts them.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using CalibrationLE.Presenter;
using CalibrationLE.Views.Pages;
using FOCUSLE.Integration;
using FOCUSLE.Model;
using FOCUSLE.Util;
using Xunit;
using WinForm = System.Windows.Forms.Form;

/// <summary>
/// The wizard as CalibrationLE's Program joins it, on a form created but not shown: a listener on
/// 127.0.0.1:50020 stands for ProjectorManager, the device is the stand-in fed by UDP, buttons are
/// clicked through their OnClick / OnMouseDown and the UI thread's queue is pumped meanwhile.
/// </summary>
public class CalibrationTests
{
    private static void Feed(string json)
    {
        // Each message gets a new client, sent to the feed's default port; if ZENLANIX_FEED_PORT
        // is set to another port, these datagrams reach nothing.
        using var feed = new UdpClient();
        byte[] b = Encoding.UTF8.GetBytes(json);
        feed.Send(b, b.Length, "127.0.0.1", 50030);
    }

    private static void Pump(Func<bool> done)
    {
        // At most 1000 rounds of about 10 ms each, roughly ten seconds, before the assertion fails
        // the test.
        for (int i = 0; i < 1000 && !done(); i++)
        {
            Application.DoEvents();
            Thread.Sleep(10);
        }
        Assert.True(done());
    }

    /// <summary>
    /// Find searches all descendants, and Single throws unless exactly one control has that name;
    /// the protected method raises the event as the user's own action would.
    /// </summary>
    private static void Raise(Control root, string button, string method, EventArgs e) =>
        typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(root.Controls.Find(button, true).Single(), new object[] { e });

    private static void Wizard(Action<WinForm, CalibrationWizardPresenter, string> steps)
    {
        // Set on the test thread, so posts through the current context land in this thread's
        // queue, which Application.DoEvents runs.
        SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
        using var projector = new UdpClient(new IPEndPoint(IPAddress.Loopback, 50020));
        // GetTempFileName creates the file, and deleting it leaves a free path, so File.Exists
        // later shows that the wizard saved.
        string file = Path.GetTempFileName();
        File.Delete(file);
        var device = new FssDevice(new MeasurementSetting());
        var projection = new ProjectionMapping(new NullLogger(), "ProjectorManager.exe");
        using WinForm form = CalibrationLE.Program.CreateWizard(projection, device, new AppSettings(),
            new CalibrationInfoRepository(file, new NullLogger()), new NullLogger(), out CalibrationWizardPresenter presenter);
        try
        {
            // Shown, as Application.Run raises it: the wizard initialises.
            typeof(WinForm).GetMethod("OnShown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { EventArgs.Empty });
            // The wizard starts on page 0; later steps count pages from here.
            Pump(() => presenter.GetShowPage() == 0);
            steps(form, presenter, file);
        }
        finally
        {
            projection.Destroy();
            device.Dispose();
            File.Delete(file);
        }
    }

    /// <summary>
    /// The X values fed on corner pages 3 to 6 in turn. They are all different, so a matching
    /// ExtDeviceX proves each page got its own ball.
    /// </summary>
    private static readonly float[] xs = { 0.12f, -0.12f, -0.11f, 0.13f };

    /// <summary>Next from page 0 to the last corner page, a ball placed on each corner page.</summary>
    private static void ToTheLastCorner(WinForm form, CalibrationWizardPresenter presenter)
    {
        for (int page = 1; page <= 6; page++)
        {
            Raise(form, "btnNext", "OnClick", EventArgs.Empty);
            Pump(() => presenter.GetShowPage() == page);
            // The view for page n is taken as child n of the form's first control.
            var view = form.Controls[0].Controls[page];
            if (page >= 3)
            {
                var corner = (ExtDeviceCalibrationView)view;
                // Braces are doubled in the interpolation; page 3 sends
                // {"Ball":{"X":0.12,"Y":-0.3}}.
                Feed($"{{\"Ball\":{{\"X\":{xs[page - 3]},\"Y\":-0.3}}}}");
                Pump(() => corner.ExtDeviceX == xs[page - 3]);
            }
            if (page == 3)
            {
                var left = new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0);
                Raise(view, "btnLeft", "OnMouseDown", left);
                Raise(view, "btnLeft", "OnMouseUp", left);
            }
        }
    }

    [Fact]
    public void NextThroughThePagesWithBallsPlacedSavesTheCornerPairs()
    {
        Wizard((form, presenter, file) =>
        {
            Feed("{\"Device\":\"Hawk\",\"Serial\":\"B2\"}"); // one stance only: page 6 ends the wizard
            // No condition can be pumped for the device list, so the sleep gives the receive
            // thread time to add the device.
            Thread.Sleep(300);
            ToTheLastCorner(form, presenter);
            Raise(form, "btnNext", "OnClick", EventArgs.Empty);
            // The file appears only when the save after the last corner page has run.
            Pump(() => File.Exists(file));

            var info = new CalibrationInfo();
            Assert.True(new CalibrationInfoRepository(file, new NullLogger()).Load(ref info));
            var corners = info.GetConfig(true).CalibrationDeviceAndPhysical;
            Assert.Equal(("Hawk", "B2"), (info.ExtDeviceName, info.ExtDeviceSN));
            // The four X values, fed in page order, come back as Actual.X of the corners in this
            // order.
            Assert.Equal(xs, new[] { corners.LeftTop, corners.RightTop, corners.RightBottom, corners.LeftBottom }.Select(c => c.Actual.X));
            Assert.Equal((0.1f, -0.3f), (corners.LeftTop.Ideal.X, corners.LeftTop.Actual.Y));
        });
    }

    /// <summary>
    /// Does act and waits until the wizard shows a message box, and half a second more; each box is
    /// closed. Returns how many were shown.
    /// </summary>
    private static int Answering(WinForm form, Action act)
    {
        int shown = 0;
        // Ticks are handled only while messages are pumped, which Pump and the loop below do.
        using var timer = new System.Windows.Forms.Timer { Interval = 100 };
        timer.Tick += (s, e) =>
        {
            foreach (WinForm box in Application.OpenForms.Cast<WinForm>().Where(f => f != form && f.Visible).ToList())
            {
                shown++;
                box.Close();
            }
        };
        timer.Start();
        act();
        Pump(() => shown > 0);
        // Half a second more of pumping, so a second box would also be counted and closed.
        for (int i = 0; i < 50; i++)
        {
            Application.DoEvents();
            Thread.Sleep(10);
        }
        return shown;
    }

    [Fact]
    public void SaveFailingAfterTheFirstOfTwoStancesShowsTheErrorAndAsksNoMore()
    {
        Wizard((form, presenter, file) =>
        {
            Directory.CreateDirectory(file); // calibration.json can't be written in its place
            try
            {
                Feed("{\"Device\":\"Falcon\",\"Serial\":\"D4\"}"); // two stances: page 6 saves and asks
                Thread.Sleep(300);
                ToTheLastCorner(form, presenter);
                // Exactly one box, and the wizard stays on the last corner page.
                Assert.Equal(1, Answering(form, () => Raise(form, "btnNext", "OnClick", EventArgs.Empty)));
                Assert.Equal(6, presenter.GetShowPage());
            }
            finally
            {
                // Removed before Wizard's finally runs, because File.Delete on a directory path
                // throws.
                Directory.Delete(file);
            }
        });
    }

    [Fact]
    public void NextOnTheDevicePageWithNothingSelectedShowsTheErrorAndStays()
    {
        Wizard((form, presenter, file) =>
        {
            // No device was fed, so page 1 has nothing to select.
            Raise(form, "btnNext", "OnClick", EventArgs.Empty);
            Pump(() => presenter.GetShowPage() == 1);
            Answering(form, () => Raise(form, "btnNext", "OnClick", EventArgs.Empty));
            Assert.Equal(1, presenter.GetShowPage());
            // The failed Next must leave the button usable.
            Assert.True(form.Controls.Find("btnNext", true).Single().Enabled);
        });
    }

    [Fact]
    public void DeviceGoneOnACornerPageShowsTheErrorAndGoesBackToTheProjectorPage()
    {
        Wizard((form, presenter, file) =>
        {
            Feed("{\"Device\":\"Hawk\",\"Serial\":\"C3\"}");
            Thread.Sleep(300);
            for (int page = 1; page <= 3; page++)
            {
                Raise(form, "btnNext", "OnClick", EventArgs.Empty);
                Pump(() => presenter.GetShowPage() == page);
            }
            // The removal raises Disconnect only because C3 is the connected serial; Answering
            // closes the error box.
            Answering(form, () => Feed("{\"Device\":null,\"Serial\":\"C3\"}"));
            Pump(() => presenter.GetShowPage() == 2);
        });
    }
}
