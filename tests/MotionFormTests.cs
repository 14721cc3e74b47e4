using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Lornevia.ShipAndEnvironmentData.Motion;
using Xunit;

public class MotionFormTests
{
	static ComboBox Port(Form form) { return Host.Get<ComboBox>(form, "comboBoxMotionPort"); }
	static ComboBox Protocol(Form form) { return Host.Get<ComboBox>(form, "comboBoxMotionProtocol"); }

	[Theory]
	[InlineData("MotionBinary", "Serial1", "Lornevia EM3000")]
	[InlineData("GPT_Transceiver", "WBT1", "")]
	[InlineData("None", "None", "")]
	public void OpenListsPortsAndTransceiversAndSelectsTheStabilisationSource(string stabilisation, string port, string protocol)
	{
		Host host = new Host();
		host.Set("SensorDataSubscriptionManager/Stabilisation", stabilisation);
		host.Set("TransceiverMgr/TransceiverMotionSensorSource", "WBT1");
		host.Run(form =>
		{
			Assert.Equal(new[] { "None", "Serial1", "Serial2", "Lan1", "GPT1", "WBT1" }, Port(form).Items.Cast<string>());
			Assert.Equal(port, Port(form).Text);
			Assert.Equal(protocol, Protocol(form).Text);
		});
	}

	[Fact]
	public void HelpAsksForTheMotionTopic()
	{
		Host host = new Host();
		host.Run(form => Host.Click(form, "buttonHelp"));
		Assert.Contains("help ek6_para_motion.html", host.Output.ToString());
	}

	[Fact]
	public void ClosingSavesThePositionAndLoadStateRestoresItKeepingTheSize()
	{
		Host host = new Host();
		host.Storage.SetValue("Top", 100);
		host.Storage.SetValue("Left", 120);
		host.Storage.SetValue("Height", 500);
		host.Storage.SetValue("Width", 600);
		Size size = Size.Empty;
		host.Run(form =>
		{
			Assert.Equal(new Point(120, 100), form.Location);
			size = form.Size;
			form.Location = new Point(130, 90);
		});
		Assert.NotEqual(500, size.Height);
		Assert.Equal(new object[] { 90, 130, size.Height, size.Width },
			new[] { "Top", "Left", "Height", "Width" }.Select(host.Storage.GetValue));
	}

	[Fact]
	public void LoadStateKeepsTheBoundOfAMissingKey()
	{
		Host host = new Host();
		host.Storage.SetValue("Top", 100);
		MotionForm form = new MotionForm();
		form.Left = 30;
		form.LoadState(host.Storage, false, null);
		Assert.Equal(new Point(30, 100), form.Location);
	}

	[Fact]
	public void AnotherServerApplicationIsReadAndWritten()
	{
		Host host = new Host();
		host.Server.Load("Remote", Host.SampleData);
		host.Server.SetValue("Remote", "SensorDataSubscriptionManager/Stabilisation", "MotionAscii", null);
		host.Server.SetValue("Remote", "SensorIOControl/Sensors/MotionAscii/PortNo", "Lan1", null);
		host.Run(form =>
		{
			Assert.Equal("Lan1", Port(form).Text);
			Port(form).SelectedIndex = 0;
			Host.Click(form, "OK");
		}, "Remote");
		Assert.Contains("write Remote:SensorDataSubscriptionManager/Stabilisation=None", host.Output.ToString());
		Assert.DoesNotContain("Local:", host.Output.ToString());
	}

	[Fact]
	public void CancelWritesNothing()
	{
		Host host = new Host();
		host.Run(form =>
		{
			Port(form).SelectedItem = "Serial2";
			Protocol(form).SelectedIndex = 0;
			Host.Click(form, "Cancel");
		});
		Assert.Equal("", host.Output.ToString());
	}
}
