/*
 * Drives the real launcher end to end under xUnit: each test starts the program through its entry
 * point, polls with a WinForms timer until Form1 appears, runs its checks on the UI thread, and
 * then ends the message loop. Private fields and protected event raisers are reached by
 * reflection, so renaming them in the forms breaks these tests. Tests run one at a time because
 * they share process-wide Application state and the registry.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using GameSMClient;
using GameSMClient.Properties;
using Microsoft.Win32;
using Xunit;
using Timer = System.Windows.Forms.Timer;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LauncherTests
{
	/// <summary>
	/// Lets reflection find both private fields and protected instance methods by name.
	/// </summary>
	const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

	// Minimizing is the window manager's work: the tests bring openbox to Xvfb's display.
	static LauncherTests() { Process.Start("openbox"); Thread.Sleep(1000); }

	// Starts the program through its own Main and runs the job once Form3 has opened Form1.
	static void Run(Action<Form1> job)
	{
		// Stays set if the timer gives up, so Run rethrows it when Form1 never opened.
		Exception failure = new InvalidOperationException("the launcher did not open Form1");
		int ticks = 0;
		var timer = new Timer { Interval = 100 };
		timer.Tick += delegate {
			var form1 = Application.OpenForms.OfType<Form1>().FirstOrDefault();
			// Polls every 100 ms and gives up on the 50th tick, about 5 s.
			if (form1 == null && ++ticks < 50) return;
			timer.Stop();
			if (form1 != null)
				try { job(form1); failure = null; } catch (Exception e) { failure = e; }
			// Ending the message loop makes the Invoke below return, and the job's exception is
			// kept rather than escaping the loop.
			Application.Exit();
		};
		timer.Start();
		// Blocks inside Application.Run until the tick handler calls Application.Exit.
		typeof(Form1).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] });
		timer.Dispose();
		// Rethrows with the original stack trace, so xUnit reports where the job failed.
		if (failure != null) ExceptionDispatchInfo.Capture(failure).Throw();
	}

	// The window manager changes a window's state a little later: waits for it, 5 s at most.
	static void Until(Func<bool> done) { for (int i = 0; i < 100 && !done(); i++) { Application.DoEvents(); Thread.Sleep(50); } }

	/// <summary>
	/// Reads a field on the object's runtime type; if the name is not found, GetField returns null
	/// and the call throws NullReferenceException.
	/// </summary>
	static T Get<T>(object o, string field) { return (T)o.GetType().GetField(field, Any).GetValue(o); }

	/// <summary>
	/// Calls the protected On* raiser, so the form's handlers run as if the event had fired.
	/// </summary>
	static void Raise(object o, string method, EventArgs e) { o.GetType().GetMethod(method, Any).Invoke(o, new object[] { e }); }

	/// <summary>
	/// Compares images by the pixel at (1,1) rather than by reference.
	/// </summary>
	static Color Pixel(Image image) { return ((Bitmap)image).GetPixel(1, 1); }

	// Answers the next MessageBox with the given button and returns the text it showed.
	static Func<string> Answer(DialogResult answer)
	{
		string text = null;
		var timer = new Timer { Interval = 100 };
		timer.Tick += delegate {
			// Looks for the message box as a modal form in OpenForms; ToList copies the collection
			// before the search.
			var box = Application.OpenForms.Cast<Form>().ToList().FirstOrDefault(f => f.Modal);
			if (box == null) return;
			timer.Stop();
			// Reads the shown text from the box's private field, then answers by setting
			// DialogResult, which closes the box and returns that value to the MessageBox caller.
			text = Get<string>(box, "msgbox_text");
			box.DialogResult = answer;
		};
		timer.Start();
		// The returned function gives the text once the box is answered, and null if no modal form
		// has appeared yet.
		return () => text;
	}

	[Fact]
	public void StartOpensForm1OwnedByForm3AtItsLocation()
	{
		const string ieKey = @"Software\Microsoft\Internet Explorer\Main\FeatureControl\FEATURE_BROWSER_EMULATION";
		// Removes the emulation key first, so the check after Run shows that start-up writes it.
		Registry.CurrentUser.DeleteSubKeyTree(ieKey, false);
		Run(form1 => {
			var form3 = Assert.IsType<Form3>(form1.Owner);
			Assert.Equal("Form3", form3.Name);
			Assert.Equal(form3.Location, form1.Location);
			Assert.False(Get<NotifyIcon>(form1, "notifyIcon1").Visible);
			// Each picture button must start on the first of its two images.
			var normal = new[] { Tuple.Create("prcgw", Resources.官网1), Tuple.Create("prccz", Resources.充值1), Tuple.Create("prckf", Resources.客服1),
				Tuple.Create("prclt", Resources.论坛1), Tuple.Create("prczuixiaohua", Resources.最小化1), Tuple.Create("prcguanbi", Resources.关闭1) };
			foreach (var button in normal)
				Assert.Equal(Pixel(button.Item2), Pixel(Get<PictureBox>(form1, button.Item1).BackgroundImage));
		});
		// Both the program and the test take the name from Application.ExecutablePath in the same
		// process, so the value names match.
		using (var key = Registry.CurrentUser.OpenSubKey(ieKey))
			Assert.Equal(11001, key.GetValue(System.IO.Path.GetFileName(Application.ExecutablePath)));
	}

	[Fact]
	public void HoverShowsTheSecondImageUntilThePointerLeaves()
	{
		Run(form1 => {
			foreach (var button in new[] { Tuple.Create("prczuixiaohua", Resources.最小化1, Resources.最小化2), Tuple.Create("prcguanbi", Resources.关闭1, Resources.关闭2) }) {
				var box = Get<PictureBox>(form1, button.Item1);
				// Entering shows the hover image (Item3), and leaving restores the normal one
				// (Item2).
				Raise(box, "OnMouseEnter", EventArgs.Empty);
				Assert.Equal(Pixel(button.Item3), Pixel(box.BackgroundImage));
				Raise(box, "OnMouseLeave", EventArgs.Empty);
				Assert.Equal(Pixel(button.Item2), Pixel(box.BackgroundImage));
			}
		});
	}

	[Fact]
	public void LeftDragMovesTheWindowUntilRelease()
	{
		Run(form1 => {
			// Pressing at client point (100,40) and then moving the cursor to screen point
			// (500,300) must put the window at (500−100, 300−40) = (400,260).
			Raise(form1, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 100, 40, 0));
			Cursor.Position = new Point(500, 300);
			Raise(form1, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 0, 0, 0));
			Assert.Equal(new Point(400, 260), form1.Location);
			Raise(form1, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
			// A right-button press and move must leave the window where the left drag put it.
			Raise(form1, "OnMouseDown", new MouseEventArgs(MouseButtons.Right, 1, 10, 10, 0));
			Cursor.Position = new Point(600, 400);
			Raise(form1, "OnMouseMove", new MouseEventArgs(MouseButtons.Right, 0, 0, 0, 0));
			Assert.Equal(new Point(400, 260), form1.Location);
		});
	}

	[Fact]
	public void MinimizeHidesTheTaskbarEntryAndShowsTheTray()
	{
		Run(form1 => {
			Raise(Get<PictureBox>(form1, "prczuixiaohua"), "OnClick", EventArgs.Empty);
			// Minimize must minimize every open form, Form3 included, and move the launcher from
			// the taskbar to the tray.
			Until(() => Application.OpenForms.Cast<Form>().All(f => f.WindowState == FormWindowState.Minimized));
			Assert.All(Application.OpenForms.Cast<Form>(), f => Assert.Equal(FormWindowState.Minimized, f.WindowState));
			Assert.False(form1.ShowInTaskbar);
			Assert.True(Get<NotifyIcon>(form1, "notifyIcon1").Visible);
		});
	}

	[Fact]
	public void TrayDoubleClickAndMenuRestoreBothForms()
	{
		Run(form1 => {
			var tray = Get<NotifyIcon>(form1, "notifyIcon1");
			// The same checks run once for a tray double-click and once for the tray menu's first
			// item.
			var restores = new Action[] {
				() => Raise(tray, "OnMouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0)),
				() => tray.ContextMenuStrip.Items[0].PerformClick() };
			foreach (var restore in restores) {
				Raise(Get<PictureBox>(form1, "prczuixiaohua"), "OnClick", EventArgs.Empty);
				Until(() => form1.WindowState == FormWindowState.Minimized);
				// TopMost is cleared so the assertion below shows that the restore sets it again.
				form1.Owner.TopMost = false;
				restore();
				Until(() => form1.Owner.WindowState == FormWindowState.Normal && form1.WindowState == FormWindowState.Normal);
				Assert.All(new[] { form1.Owner, form1 }, f => { Assert.Equal(FormWindowState.Normal, f.WindowState); Assert.True(f.TopMost); });
				Assert.False(tray.Visible);
				Assert.True(form1.ShowInTaskbar);
			}
		});
	}

	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	public void ExitAsksAndEndsTheProgramOnlyOnYes(int way)
	{
		Run(form1 => {
			var tray = Get<NotifyIcon>(form1, "notifyIcon1");
			// Way 0 exits through the close button, and way 1 through the tray menu's second item.
			Action exit = () => { if (way == 0) Raise(form1.prcguanbi, "OnClick", EventArgs.Empty); else tray.ContextMenuStrip.Items[1].PerformClick(); };
			Raise(Get<PictureBox>(form1, "prczuixiaohua"), "OnClick", EventArgs.Empty);
			form1.TopMost = true;
			// The answering timer is armed before exit, because the MessageBox call blocks until
			// the box is answered.
			var asked = Answer(DialogResult.No);
			exit();
			Assert.Equal("此操作将退出游戏，是否继续？", asked());
			// On No, the form must drop TopMost and stay open.
			Assert.False(form1.TopMost);
			Assert.False(form1.IsDisposed);
			// On Yes, the tray icon is hidden and every form closes.
			Answer(DialogResult.Yes);
			exit();
			Assert.False(tray.Visible);
			Assert.Empty(Application.OpenForms);
		});
	}

	static Game Launch(Form1 form1)
	{
		// Its xyserver query value, 12, becomes the suffix of the game window's title.
		var launch = new WebBrowserNavigatingEventArgs(new Uri("http://play.game-site.example/xyclient.htm?user=abc&sign=0123456&xyserver=12"), "");
		Raise(form1.webBrowser1, "OnNavigating", launch);
		// The launcher must cancel this navigation and open exactly one Game form instead.
		Assert.True(launch.Cancel);
		return Application.OpenForms.OfType<Game>().Single();
	}

	[Fact]
	public void XyclientNavigationOpensTheGameAndHidesTheLauncher()
	{
		Run(form1 => {
			// Any other page must load normally inside the launcher.
			var other = new WebBrowserNavigatingEventArgs(new Uri("http://play.game-site.example/wd/tjws/news.htm"), "");
			Raise(form1.webBrowser1, "OnNavigating", other);
			Assert.False(other.Cancel);
			Assert.True(form1.Visible);
			var game = Launch(form1);
			Assert.Equal("天骄无双 12", game.Text);
			Assert.True(game.Visible);
			Assert.False(form1.Visible);
			// Both the launcher and its owner are hidden while the game runs.
			Assert.False(form1.Owner.Visible);
		});
	}

	[Fact]
	public void ClosingTheGameEndsTheProgram()
	{
		Run(form1 => {
			Launch(form1).Close();
			// Closing the game closes Form1, which ends the program with no forms left open.
			Assert.Empty(Application.OpenForms);
		});
	}

	[Fact]
	public void PopupWindowsAreCancelled()
	{
		Run(form1 => {
			var popup = new CancelEventArgs();
			// A request to open a new browser window must be cancelled.
			Raise(form1.webBrowser1, "OnNewWindow", popup);
			Assert.True(popup.Cancel);
		});
	}

	[Fact]
	public void SetBitsRefusesABitmapWithoutAlpha()
	{
		// A 24-bit RGB bitmap has no alpha channel and must be refused with an
		// ApplicationException.
		Run(form1 => Assert.Throws<ApplicationException>(() => form1.SetBits(new Bitmap(4, 4, PixelFormat.Format24bppRgb))));
	}
}
