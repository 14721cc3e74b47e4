/*
 * Drives the analog motion sensor setup dialog the way a user reaches it: MotionForm is opened
 * with GPT1 chosen as its port and the setup button clicked, and a Host timer catches the dialog
 * once it is open. The tests check the values the dialog shows, that Apply is enabled only after
 * an edit and writes just that edit, that help asks for its topic, and that OK writes while Cancel
 * does not.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

public class AnalogMotionSensorSetupFormTests
{
	static readonly string[] Names = { "HeaveVoltageSensitivity", "HeaveVoltageOffset", "RollVoltageSensitivity", "RollVoltageOffset", "PitchVoltageSensitivity", "PitchVoltageOffset" };

	static NumericUpDown Box(Form form, string name) { return Host.Get<NumericUpDown>(form, "numericUpDown" + name); }

	/// <summary>
	/// Opens the dialog for GPT1 from MotionForm's setup button, as a user does, and acts on it.
	/// </summary>
	static void Open(Host host, Action<Form> act)
	{
		// OnOpen is registered before Run because Run does not return until MotionForm closes; the
		// dialog that the click opens is found by OnOpen's timer, which checks every 50 ms.
		host.OnOpen("AnalogMotionSensorSetupForm", act);
		host.Run(form =>
		{
			Host.Get<ComboBox>(form, "comboBoxMotionPort").SelectedItem = "GPT1";
			Host.Click(form, "buttonMotionSetup");
		});
	}

	[Fact]
	public void ShowsTheTransceiversValuesAndApplyWritesAnEdit()
	{
		Host host = new Host();
		Open(host, dialog =>
		{
			Button apply = Host.Get<Button>(dialog, "buttonApply");
			// The boxes follow the order of Names, so 0.50 is the heave sensitivity and 1.50 the
			// pitch offset.
			Assert.Equal(new[] { 0.50m, 0.10m, 0.25m, -0.20m, 0.75m, 1.50m }, Names.Select(n => Box(dialog, n).Value));
			Assert.False(apply.Enabled);
			Box(dialog, "RollVoltageOffset").Value = 2.5m;
			Assert.True(apply.Enabled);
			apply.PerformClick();
			Assert.False(apply.Enabled);
			Host.Click(dialog, "buttonHelp");
		});
		// Only the one edited box is written, and 2.5m is written as "2.5"; the help line follows
		// it.
		Assert.Equal("write Local:TransceiverMgr/GPT1/RollVoltageOffset=2.5" + Environment.NewLine
			+ "help ek6_para_analog_motion_sensor_setup.html" + Environment.NewLine, host.Output.ToString());
	}

	[Theory]
	[InlineData("OK", "0.3")]
	[InlineData("Cancel", "0.10")]
	public void OKWritesTheEditAndCancelDoesNot(string button, string heaveOffset)
	{
		Host host = new Host();
		bool closed = false;
		Open(host, dialog =>
		{
			dialog.FormClosed += delegate { closed = true; };
			Box(dialog, "HeaveVoltageOffset").Value = 0.3m;
			Host.Click(dialog, button);
		});
		Assert.True(closed);
		Assert.Equal(heaveOffset, host.Server.GetValue("Local", "TransceiverMgr/GPT1/HeaveVoltageOffset"));
	}
}
