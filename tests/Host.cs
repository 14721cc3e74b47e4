using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using Lornevia.ShipAndEnvironmentData.Motion;
using Stubs.Host;

/// <summary>
/// Does the host's part as example/Program.cs does, on the example's sample data, and acts on the
/// shown dialogs; what the stand-ins print (writes, help topics) is kept in Output.
/// </summary>
class Host
{
	public static readonly string SampleData = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample.txt");
	public ParameterServer Server = new ParameterServer();
	public StateStorage Storage = new StateStorage();
	public StringWriter Output = new StringWriter();
	public List<string> Messages = new List<string>();
	private List<Timer> timers = new List<Timer>();
	private Exception failure;

	public Host()
	{
		Server.Load("Local", SampleData);
	}

	/// <summary>
	/// A value that the server gets from elsewhere: kept out of Output.
	/// </summary>
	public void Set(string path, string value, string serverApplication = "Local")
	{
		TextWriter console = Console.Out;
		Console.SetOut(TextWriter.Null);
		Server.SetValue(serverApplication, path, value, null);
		Console.SetOut(console);
	}

	/// <summary>
	/// Opens a MotionForm as the host does, calls act from its Shown event and closes it if act
	/// did not.
	/// </summary>
	public void Run(Action<MotionForm> act, string serverApplication = "Local")
	{
		MotionForm form = new MotionForm();
		form.Integrator = new ComponentIntegrator(Server, new HelpManager());
		form.NotifyActiveSourceChanged(serverApplication);
		form.LoadState(Storage, false, null);
		bool shown = false;
		form.Shown += delegate
		{
			shown = true;
			Guard(() => act(form));
			if (form.DialogResult == DialogResult.None) form.Close();
		};
		// A dialog that nothing answers fails the test instead of hanging the run.
		Every(10000, delegate
		{
			Guard(() => { throw new TimeoutException("a dialog stayed open"); });
			foreach (Form f in Application.OpenForms.Cast<Form>().Reverse().ToArray()) f.Close();
		});
		TextWriter console = Console.Out;
		Console.SetOut(Output);
		try { form.Activate(0); }
		finally
		{
			Console.SetOut(console);
			timers.ForEach(t => t.Dispose());
		}
		if (failure != null) ExceptionDispatchInfo.Capture(failure).Throw();
		if (!shown) throw new InvalidOperationException("the form did not open");
	}

	/// <summary>
	/// Once a form of the named type is open, acts on it from a timer tick.
	/// </summary>
	public void OnOpen(string typeName, Action<Form> act)
	{
		Timer timer = null;
		timer = Every(50, delegate
		{
			Form found = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.GetType().Name == typeName);
			if (found == null) return;
			timer.Stop();
			Guard(() => act(found));
			if (found.Visible && found.DialogResult == DialogResult.None) found.Close();
		});
	}

	private Timer Every(int interval, EventHandler tick)
	{
		Timer timer = new Timer();
		timer.Interval = interval;
		timer.Tick += tick;
		timers.Add(timer);
		timer.Start();
		return timer;
	}

	/// <summary>
	/// Answers the next message box with the named button and keeps what it said in Messages.
	/// </summary>
	public void Answer(string button)
	{
		OnOpen("MessageBoxForm", box =>
		{
			// Mono's message box keeps its text in this field.
			Messages.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
			foreach (Control c in box.Controls)
				if (c is Button && c.Text == button) ((Button)c).PerformClick();
		});
	}

	private void Guard(Action act)
	{
		try { act(); }
		catch (Exception e) { if (failure == null) failure = e; }
	}

	public static T Get<T>(Form form, string name) where T : Control
	{
		return (T)form.Controls[name];
	}

	public static void Click(Form form, string name)
	{
		Get<Button>(form, name).PerformClick();
	}
}
