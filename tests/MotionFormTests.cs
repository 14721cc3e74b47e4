/*
 * Opens MotionForm through Host on the sample data and checks how it picks and writes the motion
 * sensor source. The tests cover the port list, the protocol box tied to the chosen port, the
 * writes that Apply and OK make and Cancel does not, the prompts for a taken port or a missing
 * protocol, the operation modes that lock controls, the setup dialog picked by port kind, and
 * saving and restoring the window position. Values given to host.Set before Run are the server's
 * state at open; those set inside act arrive as changes while the form is shown.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Lornevia.ShipAndEnvironmentData.Motion;
using Xunit;

public class MotionFormTests
{
	static ComboBox Port(Form form) { return Host.Get<ComboBox>(form, "comboBoxMotionPort"); }
	static ComboBox Protocol(Form form) { return Host.Get<ComboBox>(form, "comboBoxMotionProtocol"); }

	/// <summary>
	/// The stabilisation value picks what the port box shows. MotionBinary shows its port Serial1
	/// and that port's protocol. GPT_Transceiver shows the transceiver source WBT1 with no
	/// protocol. MotionAscii whose port value is null leaves both boxes empty.
	/// </summary>
	[Theory]
	[InlineData("MotionBinary", "None", "Serial1", "Lornevia EM3000")]
	[InlineData("GPT_Transceiver", "None", "WBT1", "")]
	[InlineData("None", "None", "None", "")]
	[InlineData("MotionAscii", null, "", "")]
	public void OpenListsPortsAndTransceiversAndSelectsTheStabilisationSource(string stabilisation, string asciiPort, string port, string protocol)
	{
		Host host = new Host();
		host.Set("SensorDataSubscriptionManager/Stabilisation", stabilisation);
		host.Set("SensorIOControl/Sensors/MotionAscii/PortNo", asciiPort);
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

	/// <summary>
	/// Top and Left are restored, while the stored 500 × 600 size is not applied. Closing saves all
	/// four values: after the move to (130, 90), Top becomes 90 and Left 130, and the size saved is
	/// the one the form kept.
	/// </summary>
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

	/// <summary>
	/// Only Top is stored, so Left keeps the 30 it had before LoadState.
	/// </summary>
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

	/// <summary>
	/// Every read and write goes to the server application named by NotifyActiveSourceChanged.
	/// Index 0 is "None", so OK writes None to the Remote stabilisation value and writes nothing
	/// under Local.
	/// </summary>
	[Fact]
	public void AnotherServerApplicationIsReadAndWritten()
	{
		Host host = new Host();
		host.Server.Load("Remote", Host.SampleData);
		host.Set("SensorDataSubscriptionManager/Stabilisation", "MotionAscii", "Remote");
		host.Set("SensorIOControl/Sensors/MotionAscii/PortNo", "Lan1", "Remote");
		host.Run(form =>
		{
			Assert.Equal("Lan1", Port(form).Text);
			Port(form).SelectedIndex = 0;
			Host.Click(form, "OK");
		}, "Remote");
		Assert.Contains("write Remote:SensorDataSubscriptionManager/Stabilisation=None", host.Output.ToString());
		Assert.DoesNotContain("Local:", host.Output.ToString());
	}

	/// <summary>
	/// Edits followed by Cancel leave Output empty, so no value is written.
	/// </summary>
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

	/// <summary>
	/// Reads the server directly, which shows what the form wrote rather than what it displays.
	/// </summary>
	static string Value(Host host, string path) { return host.Server.GetValue("Local", path); }

	/// <summary>
	/// The display name picks the protocol and, through it, the sensor: "Sounder / TSS1" is Ascii
	/// for MotionAscii, and EM1000 is for MotionBinary. The MotionBinary port is written None even
	/// when MotionBinary then takes Lan1. The WBT1 transceiver source set before the run is
	/// emptied.
	/// </summary>
	[Theory]
	[InlineData("Serial1", "Sounder / TSS1", "Ascii", "MotionAscii")]
	[InlineData("Lan1", "Lornevia EM1000", "EM1000", "MotionBinary")]
	public void ApplyingAPortWithAProtocolMovesTheMotionSensorThere(string port, string display, string protocol, string sensor)
	{
		Host host = new Host();
		host.Set("TransceiverMgr/TransceiverMotionSensorSource", "WBT1");
		host.Run(form =>
		{
			Port(form).SelectedItem = port;
			Protocol(form).SelectedItem = display;
			Host.Click(form, "buttonApply");
		});
		string output = host.Output.ToString();
		Assert.Contains("write Local:SensorIOControl/Sensors/MotionBinary/PortNo=None", output);
		Assert.Equal(protocol, Value(host, "SensorIOControl/HWPortManager/" + port + "/Protocol"));
		Assert.Equal("0", Value(host, "SensorIOControl/HWPortManager/" + port + "/RxCharTimeout"));
		Assert.Equal(port, Value(host, "SensorIOControl/Sensors/" + sensor + "/PortNo"));
		Assert.Equal(sensor, Value(host, "SensorDataSubscriptionManager/Stabilisation"));
		Assert.Equal("", Value(host, "TransceiverMgr/TransceiverMotionSensorSource"));
	}

	[Fact]
	public void ChoosingAPortWithNoProtocolPreselectsEM3000()
	{
		Host host = new Host();
		host.Run(form =>
		{
			Port(form).SelectedItem = "Lan1";
			Assert.Equal("Lornevia EM3000", Protocol(form).Text);
		});
	}

	/// <summary>
	/// Serial2 is used by the GPS sensor, so Apply asks first. With OK, motion takes Serial2, GPS
	/// is set to None and Serial2's protocol becomes EM3000. With Cancel, the box goes back to
	/// Serial1 and GPS keeps Serial2 with NMEA.
	/// </summary>
	[Theory]
	[InlineData("OK", "Serial2", "None", "EM3000")]
	[InlineData("Cancel", "Serial1", "Serial2", "NMEA")]
	public void APortThatAnotherSensorUsesIsTakenOnlyWhenTheUserAgrees(string answer, string motionPort, string gpsPort, string serial2Protocol)
	{
		Host host = new Host();
		host.Answer(answer);
		host.Run(form =>
		{
			Port(form).SelectedItem = "Serial2";
			Host.Click(form, "buttonApply");
			Assert.Equal(motionPort, Port(form).Text);
		});
		Assert.Contains("GPS", host.Messages.Single());
		Assert.Equal(motionPort, Value(host, "SensorIOControl/Sensors/MotionBinary/PortNo"));
		Assert.Equal(gpsPort, Value(host, "SensorIOControl/Sensors/GPS/PortNo"));
		Assert.Equal(serial2Protocol, Value(host, "SensorIOControl/HWPortManager/Serial2/Protocol"));
	}

	/// <summary>
	/// A transceiver port lists no protocols. Applying it sets the transceiver source and
	/// stabilisation but leaves the MotionBinary port at Serial1.
	/// </summary>
	[Fact]
	public void ATransceiverBecomesTheMotionSource()
	{
		Host host = new Host();
		host.Run(form =>
		{
			Port(form).SelectedItem = "GPT1";
			Assert.Equal(0, Protocol(form).Items.Count);
			Host.Click(form, "buttonApply");
		});
		Assert.Equal("GPT1", Value(host, "TransceiverMgr/TransceiverMotionSensorSource"));
		Assert.Equal("GPT_Transceiver", Value(host, "SensorDataSubscriptionManager/Stabilisation"));
		Assert.Equal("Serial1", Value(host, "SensorIOControl/Sensors/MotionBinary/PortNo"));
	}

	/// <summary>
	/// None clears every source: both sensor ports and stabilisation become None, and the
	/// transceiver source becomes empty.
	/// </summary>
	[Fact]
	public void NoneTurnsBothMotionSensorsOff()
	{
		Host host = new Host();
		host.Set("TransceiverMgr/TransceiverMotionSensorSource", "WBT1");
		host.Set("SensorIOControl/Sensors/MotionAscii/PortNo", "Lan1");
		host.Run(form =>
		{
			Port(form).SelectedItem = "None";
			Host.Click(form, "OK");
		});
		Assert.Equal("None", Value(host, "SensorIOControl/Sensors/MotionBinary/PortNo"));
		Assert.Equal("None", Value(host, "SensorIOControl/Sensors/MotionAscii/PortNo"));
		Assert.Equal("None", Value(host, "SensorDataSubscriptionManager/Stabilisation"));
		Assert.Equal("", Value(host, "TransceiverMgr/TransceiverMotionSensorSource"));
	}

	/// <summary>
	/// OK stays disabled when the port is not in the list (Serial9 shows as empty text) or when the
	/// port's protocol is not a listed motion protocol (Serial1 with NMEA shows no protocol).
	/// </summary>
	[Theory]
	[InlineData("SensorIOControl/Sensors/MotionBinary/PortNo", "Serial9", "")]
	[InlineData("SensorIOControl/HWPortManager/Serial1/Protocol", "NMEA", "Serial1")]
	public void OKNeedsAPortAndItsProtocol(string path, string value, string port)
	{
		Host host = new Host();
		host.Set(path, value);
		host.Run(form =>
		{
			Assert.Equal(port, Port(form).Text);
			Assert.Equal(-1, Protocol(form).SelectedIndex);
			Assert.False(Host.Get<Button>(form, "OK").Enabled);
		});
	}

	/// <summary>
	/// Both values change while the form is shown; the new port Serial9 is not listed, so nothing
	/// is selected and OK is disabled.
	/// </summary>
	[Fact]
	public void OKIsDisabledWhenTheServersPortLeavesTheList()
	{
		Host host = new Host();
		host.Run(form =>
		{
			host.Set("SensorIOControl/Sensors/MotionAscii/PortNo", "Serial9");
			host.Set("SensorDataSubscriptionManager/Stabilisation", "MotionAscii");
			Assert.Equal(-1, Port(form).SelectedIndex);
			Assert.False(Host.Get<Button>(form, "OK").Enabled);
		});
	}

	/// <summary>
	/// With these values the protocol box opens empty, so Apply only shows the message, answered
	/// with OK by Answer, and writes nothing.
	/// </summary>
	[Fact]
	public void ApplyWithAPortAndNoProtocolSaysSoAndWritesNothing()
	{
		Host host = new Host();
		host.Set("SensorIOControl/HWPortManager/Serial1/Protocol", "Ascii");
		host.Set("OperationControl/OperationMode", "48");
		host.Answer("OK");
		host.Run(form =>
		{
			Assert.Equal("", Protocol(form).Text);
			Host.Click(form, "buttonApply");
		});
		Assert.Equal("Both protocol and port must be selected", host.Messages.Single());
		Assert.Equal("", host.Output.ToString());
	}

	/// <summary>
	/// Mode 32 disables the port box and the setup button and empties the protocol list. Mode 0
	/// enables the port box but keeps setup disabled for WBT1. Mode 16 enables setup.
	/// </summary>
	[Fact]
	public void FileReplayAndRunningFollowTheOperationMode()
	{
		Host host = new Host();
		host.Set("OperationControl/OperationMode", "32");
		host.Run(form =>
		{
			Assert.False(Port(form).Enabled);
			Assert.False(Host.Get<Button>(form, "buttonMotionSetup").Enabled);
			Assert.Equal(0, Protocol(form).Items.Count);

			host.Set("OperationControl/OperationMode", "0");
			Assert.True(Port(form).Enabled);
			Port(form).SelectedItem = "WBT1";
			Assert.False(Host.Get<Button>(form, "buttonMotionSetup").Enabled);

			host.Set("OperationControl/OperationMode", "16");
			Assert.True(Host.Get<Button>(form, "buttonMotionSetup").Enabled);
		});
	}

	/// <summary>
	/// The dialog type follows the port kind: serial, LAN or transceiver. The first two dialogs are
	/// titled with their port, and the analog dialog has a fixed title.
	/// </summary>
	[Theory]
	[InlineData("Serial2", "SerialPortSetupForm", "Serial port setup: Serial2")]
	[InlineData("Lan1", "LanPortSetupForm", "LAN port setup: Lan1")]
	[InlineData("GPT1", "AnalogMotionSensorSetupForm", "Analog Motion Sensor Setup")]
	public void SetupOpensTheDialogOfThePort(string port, string dialog, string title)
	{
		Host host = new Host();
		string opened = null;
		host.OnOpen(dialog, f => opened = f.Text);
		host.Run(form =>
		{
			Port(form).SelectedItem = port;
			Host.Click(form, "buttonMotionSetup");
		});
		Assert.Equal(title, opened);
	}

	/// <summary>
	/// Com9 is typed rather than chosen from the list.
	/// </summary>
	[Fact]
	public void SetupOfAnUnknownPortSaysInvalidPort()
	{
		Host host = new Host();
		host.Answer("OK");
		host.Run(form =>
		{
			Port(form).Text = "Com9";
			Host.Click(form, "buttonMotionSetup");
		});
		Assert.Equal("Invalid Port", host.Messages.Single());
	}

	/// <summary>
	/// The mode is written from another thread and waited for, so it is on the server before the
	/// click.
	/// </summary>
	[Fact]
	public void SetupOfATransceiverWhenNotRunningSaysSo()
	{
		Host host = new Host();
		host.Answer("OK");
		host.Run(form =>
		{
			Port(form).SelectedItem = "GPT1";
			System.Threading.Tasks.Task.Run(() => host.Set("OperationControl/OperationMode", "0")).Wait();
			Host.Click(form, "buttonMotionSetup");
		});
		Assert.Equal("Not running", host.Messages.Single());
	}
}
