/*
 * Edits, in a modal dialog, which port and protocol supply vessel motion data; the values live as
 * parameters on a remote parameter server. Activate loads the saved position, subscribes a set of
 * parameter proxies, shows the dialog, and then tears the proxies down. Server callbacks are
 * re-posted to the UI thread and fill the combo boxes. StabilisationConfigChanged polls the
 * sensor's port, which raises MotionPortChanged, and that handler polls the port's protocol, which
 * raises MotionProtocolChanged. Two initialized flags swallow the first selection event of each
 * combo box, so values loaded from the server do not count as user edits. Apply writes the choice
 * through SetChanges, checks the port against other sensors, and then commits or rolls back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Utility = Lornevia.CommonAndInterfaces.Utility;
using Parameter = Lornevia.CommonAndInterfaces.Utility.Parameter;
using Interop = Lornevia.CommonAndInterfaces.Interop;

namespace Lornevia.ShipAndEnvironmentData.Motion
{
	[ComVisible(true), Guid("70C0F6A9-C11D-43ce-9294-545065312F96"), ProgId("Lornevia.Installation.MotionForm")]
	public class MotionForm : System.Windows.Forms.Form
												, Interop.RemoteCommandManagement.IDataSourceObserver
												, Interop.MmiManagement.IFormControl
												, Interop.PersistState.IPersistState


	{
		/// <summary>
		/// Sensor entry names under SensorPath. A binary protocol selects MotionBinary and the
		/// ASCII protocol selects MotionAscii, and the chosen name is also written as the
		/// stabilisation value.
		/// </summary>
		const string MotionBinarySensor = "MotionBinary";
		const string MotionAsciiSensor = "MotionAscii";
		const string SensorPortNoString = "PortNo";
		const string ProtocolString = "Protocol";
		const string RxCharTimeoutString = "RxCharTimeout";
		const string ProtocolAscii = "Ascii";
		const string ProtocolEM1000 = "EM1000";
		const string ProtocolEM3000 = "EM3000";
		const string MotionSourceString = "MotionSource";
		const string MotionPortString = "MotionPort";
		const string AvailablePortsString = "AvailablePorts";
		/// <summary>
		/// Path prefixes. A sensor entry is addressed as SensorPath + sensor + "/PortNo". Port
		/// settings are addressed as PortProviderString + port + "/Protocol" or "/RxCharTimeout",
		/// for example "SensorIOControl/HWPortManager/Serial1/Protocol".
		/// </summary>
		const string SensorPath = "SensorIOControl/Sensors/";
		const string PortProviderString = "SensorIOControl/HWPortManager/";
		/// <summary>
		/// Bit flags tested against the operation mode. A mode of 48 has both bits set, so it is
		/// running and in file replay; 16 &amp; 32 is 0.
		/// </summary>
		const long OperationLevelRunning = 16;
		const long OperationLevelFile = 32;
		private System.ComponentModel.IContainer components;

		//----------------- Member variables -----------------------
		private Interop.HelpManagement.IHelpMgr				helpManager;
		private Interop.ComponentManagement.IComponentIntegrator integrator;
		private Interop.Parameter2.IParameterServer				ParameterServer;
		Interop.StructuredParameterStorage.IStructuredParameterStorage2 stateStorage;
		/// <summary>
		/// Server application name read when subscribing, polling and opening setup forms;
		/// NotifyActiveSourceChanged replaces it.
		/// </summary>
		string serverApplicationPrefix = "Local";
		/// <summary>
		/// Sensor entry that the last serial or LAN apply pointed motionPort at. A protocol that
		/// matches neither branch in SetChanges keeps the previous value.
		/// </summary>
		private string MotionSensorString = MotionAsciiSensor;
		// The port that the last SetChanges released, and the PortNo path it was released from.
		private string releasedPort;
		private string releasedPortPath;
		// Whether the last Apply wrote the choice; OK closes only then.
		private bool applied;

		/// <summary>
		/// Each flag stays false until its combo box has seen one SelectedIndexChanged, so the
		/// selection made when the server value loads is not marked as a user change. A server
		/// value that the list lacks sets the flag directly.
		/// </summary>
		private bool motionProtocolInitialized;
		private bool motionPortInitialized;

		/// <summary>
		/// Maps a protocol's combo box index to its stored name and its display name. The order of
		/// the AddProtocol calls in the constructor fixes that index.
		/// </summary>
		private MotionProtocol protocolMap = new MotionProtocol();
		/// <summary>
		/// Set while a transceiver port is selected outside replay. It makes UpdateControlState
		/// disable the protocol box and lets CheckOKStatus enable OK without a protocol.
		/// </summary>
		private bool transceiverPortSelected;
		/// <summary>
		/// Refreshed from the file bit of the operation mode by UpdateControlState. While it is
		/// set, the selection handlers leave the protocol box and setup button alone.
		/// </summary>
		private bool bReplay;

		// parameters
		Parameter.User.ParameterProxySet paramSet;
		/// <summary>
		/// Rebuilt each time the available ports or sensors list arrives: one protocol proxy per
		/// port and one PortNo proxy per sensor. isPortChangeOK and SetChanges read them to find
		/// sensors that share a port.
		/// </summary>
		private Parameter.User.ParameterProxySet paramSetPortProtocols;
		private Parameter.User.ParameterProxySet paramSetSensorPorts;

		/// <summary>
		/// These three proxies get no path in InitializeParameters. SetChanges, a PollValue with a
		/// path, or the refused-apply path assigns one before they carry a value.
		/// </summary>
		private Parameter.User.StringParameterProxy motionRxCharTimeout = new Parameter.User.StringParameterProxy();
		private Parameter.User.StringParameterProxy motionProtocol = new Parameter.User.StringParameterProxy();
		private Parameter.User.StringParameterProxy motionPort = new Parameter.User.StringParameterProxy();
		private string[] availablePortsList = null;
		private Parameter.User.StringParameterProxy availablePorts = new Parameter.User.StringParameterProxy();
		private Parameter.User.StringParameterProxy installedTransceivers = new Parameter.User.StringParameterProxy();
		private Parameter.User.StringParameterProxy stabilisationConfig = new Parameter.User.StringParameterProxy();
		private Parameter.User.StringParameterProxy transceiverSensorSource = new Parameter.User.StringParameterProxy();
		private Parameter.User.IntParameterProxy operationMode = new Parameter.User.IntParameterProxy();
		private Parameter.User.StringParameterProxy availableSensors = new Parameter.User.StringParameterProxy();

		/// <summary>
		/// A protocol proxy tagged with its port name, so isPortChangeOK can match a port without
		/// parsing the path.
		/// </summary>
		private class SerialPortProtocolParameter : Parameter.User.StringParameterProxy
		{
			public string serialPort;
		}

		/// <summary>
		/// A PortNo proxy tagged with its sensor name. The conflict dialog lists that name, and
		/// SetChanges sets the port to "None" by it.
		/// </summary>
		private class SensorPortParameter : Parameter.User.StringParameterProxy
		{
			public string sensor;
		}

		private System.Windows.Forms.Button buttonHelp;
		private System.Windows.Forms.Button buttonApply;

		//-----------------------------------------------------------
		public MotionForm()
		{
			// Use the invariant cultural informatioon
			// to write settings to the database
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// The combo box index equals the registration index. ProtocolBoxEnable adds display
			// names 0 to 2 in this order, and SetChanges maps SelectedIndex back with
			// GetProtocolName.
			protocolMap.AddProtocol(ProtocolAscii, "Sounder / TSS1");
			protocolMap.AddProtocol(ProtocolEM1000, "Lornevia EM1000");
			protocolMap.AddProtocol(ProtocolEM3000, "Lornevia EM3000");

			ProtocolBoxEnable(true);
			// OK stays off until CheckOKStatus sees a usable selection.
			OK.Enabled = false;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MotionForm));
			this.buttonHelp = new System.Windows.Forms.Button();
			this.buttonApply = new System.Windows.Forms.Button();
			this.Cancel = new System.Windows.Forms.Button();
			this.OK = new System.Windows.Forms.Button();
			this.labelMotionProtocol = new System.Windows.Forms.Label();
			this.buttonMotionSetup = new System.Windows.Forms.Button();
			this.comboBoxMotionPort = new System.Windows.Forms.ComboBox();
			this.labelMotionPort = new System.Windows.Forms.Label();
			this.comboBoxMotionProtocol = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// buttonHelp
			// 
			resources.ApplyResources(this.buttonHelp, "buttonHelp");
			this.buttonHelp.Name = "buttonHelp";
			this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
			// 
			// buttonApply
			// 
			resources.ApplyResources(this.buttonApply, "buttonApply");
			this.buttonApply.Name = "buttonApply";
			this.buttonApply.Click += new System.EventHandler(this.buttonApply_Click);
			// 
			// Cancel
			// 
			resources.ApplyResources(this.Cancel, "Cancel");
			this.Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Cancel.Name = "Cancel";
			// 
			// OK
			// 
			resources.ApplyResources(this.OK, "OK");
			this.OK.Name = "OK";
			this.OK.Click += new System.EventHandler(this.OK_Click);
			// 
			// labelMotionProtocol
			// 
			resources.ApplyResources(this.labelMotionProtocol, "labelMotionProtocol");
			this.labelMotionProtocol.Name = "labelMotionProtocol";
			// 
			// buttonMotionSetup
			// 
			resources.ApplyResources(this.buttonMotionSetup, "buttonMotionSetup");
			this.buttonMotionSetup.Name = "buttonMotionSetup";
			this.buttonMotionSetup.Click += new System.EventHandler(this.buttonMotionSetup_Click);
			// 
			// comboBoxMotionPort
			// 
			resources.ApplyResources(this.comboBoxMotionPort, "comboBoxMotionPort");
			this.comboBoxMotionPort.Items.AddRange(new object[] {
            resources.GetString("comboBoxMotionPort.Items")});
			this.comboBoxMotionPort.Name = "comboBoxMotionPort";
			this.comboBoxMotionPort.SelectedIndexChanged += new System.EventHandler(this.comboBoxMotionPort_SelectedIndexChanged);
			// 
			// labelMotionPort
			// 
			resources.ApplyResources(this.labelMotionPort, "labelMotionPort");
			this.labelMotionPort.Name = "labelMotionPort";
			// 
			// comboBoxMotionProtocol
			// 
			resources.ApplyResources(this.comboBoxMotionProtocol, "comboBoxMotionProtocol");
			this.comboBoxMotionProtocol.Name = "comboBoxMotionProtocol";
			this.comboBoxMotionProtocol.SelectedIndexChanged += new System.EventHandler(this.comboBoxMotionProtocol_SelectedIndexChanged);
			// 
			// MotionForm
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.labelMotionProtocol);
			this.Controls.Add(this.buttonMotionSetup);
			this.Controls.Add(this.comboBoxMotionPort);
			this.Controls.Add(this.labelMotionPort);
			this.Controls.Add(this.comboBoxMotionProtocol);
			this.Controls.Add(this.buttonHelp);
			this.Controls.Add(this.buttonApply);
			this.Controls.Add(this.Cancel);
			this.Controls.Add(this.OK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MotionForm";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.MotionForm_Closing);
			this.ResumeLayout(false);

		}
		#endregion

		// ------------------ IdataSourceObserver ---------------------
		public void NotifyActiveSourceChanged(string bstrServerApplication)
		{
			// Only stores the name. It takes effect at the next Subscribe, PollValues or setup
			// form that reads the field.
			this.serverApplicationPrefix = bstrServerApplication;
		}

		// ------------------ Services from the host --------------------
		public Interop.ComponentManagement.IComponentIntegrator Integrator
		{
			// Must be set before Activate, because InitializeParameters subscribes through the
			// parameter server taken from here.
			set
			{
				integrator = value;
				ParameterServer = integrator.ParameterServer;
				helpManager = integrator.HelpManager;
			}
		}

		// ------------------ IFormControl --------------------------
		public uint Activate(int lModeless)		// Start form
		{
			try
			{
                // stateStorage is set only by LoadState or SaveState and is cleared on closing.
                // Unless the host calls LoadState first, the form keeps its current position.
                if (stateStorage!=null)
                {
                    LoadState(stateStorage, false, null);
                }

                // Subscribing raises the value callbacks that fill the port list and select the
                // current port and protocol.
                InitializeParameters(ParameterServer);

                this.ShowDialog();

                // Runs after the modal dialog closes by OK, Cancel or the title bar. By then
                // MotionForm_Closing has already saved the position and cleared the services.
                TerminateParameters();
                integrator = null;
                ParameterServer = null;
			}
            catch (Exception)
			{
			}

			// Any exception in loading, subscribing or showing is swallowed, and the host gets 0
			// in every case.
			return 0;
		}


		/// <summary>
		/// Clearing the items drops any selection, so re-enabling the box shows no protocol until
		/// one is chosen or a server value is selected again.
		/// </summary>
		private void ProtocolBoxEnable(bool enable)
		{
			comboBoxMotionProtocol.Items.Clear();
			comboBoxMotionProtocol.Text = "";
			if (enable)
			{
				// Indices 0 to 2 are the three protocols registered in the constructor; a fourth
				// registration would not appear here.
				comboBoxMotionProtocol.Items.Add(protocolMap.GetDisplayName(0));
				comboBoxMotionProtocol.Items.Add(protocolMap.GetDisplayName(1));
				comboBoxMotionProtocol.Items.Add(protocolMap.GetDisplayName(2));
			}
			comboBoxMotionProtocol.Enabled = enable;
		}

		/// <summary>
		/// Chooses the setup dialog by the port name's prefix. For example, "Serial2" opens the
		/// serial form, and "GPT1" opens the analog form only while the running bit is set. Any
		/// other name gets a message box.
		/// </summary>
		private void PortSetupForm(string sPort)
		{
			if (sPort.StartsWith("Serial"))
			{
				Lornevia.SensorIoManagement.PortSetup.SerialPortSetupForm f = new Lornevia.SensorIoManagement.PortSetup.SerialPortSetupForm(
					sPort, serverApplicationPrefix, integrator);
				f.ShowDialog();
				f.Dispose();
			}
			else if (sPort.StartsWith("Lan"))
			{
				Lornevia.SensorIoManagement.PortSetup.LanPortSetupForm f = new Lornevia.SensorIoManagement.PortSetup.LanPortSetupForm(
					sPort, serverApplicationPrefix, integrator, true, false, null);
				f.ShowDialog();
				f.Dispose();
			}
			else if (sPort.StartsWith("GPT") || sPort.StartsWith("WBT"))
			{
				// With mode 16, 16 & 16 is 16, so the setup form opens; with mode 0 the user sees
				// "Not running".
				bool isRunning = ((operationMode.GetValue() & OperationLevelRunning) != 0);
				if (isRunning)
				{
					AnalogMotionSensorSetupForm f = new AnalogMotionSensorSetupForm(sPort, serverApplicationPrefix, integrator);
					f.ShowDialog();
					f.Dispose();
				}
				else
				{
					System.Windows.Forms.MessageBox.Show("Not running", sPort);
				}
			}
			else
			{
				System.Windows.Forms.MessageBox.Show("Invalid Port", sPort);
			}
		}

		/// <summary>
		/// Builds the main proxy set from srv, hooks the change handlers, and subscribes last, so
		/// no callback arrives before its handler is attached.
		/// </summary>
		private void InitializeParameters(Object srv)
		{
			paramSet = new Parameter.User.ParameterProxySet(srv);

			paramSet.Add(availablePorts.Initialize(PortProviderString + AvailablePortsString));
			paramSet.Add(installedTransceivers.Initialize("TransceiverInstallationMgr/InstalledTransceivers"));
			paramSet.Add(transceiverSensorSource.Initialize("TransceiverMgr/TransceiverMotionSensorSource"));
			// Added without Initialize, because their paths depend on the selected port and sensor
			// and are set later.
			paramSet.Add(motionProtocol);
			paramSet.Add(motionPort);
			paramSet.Add(stabilisationConfig.Initialize("SensorDataSubscriptionManager/Stabilisation"));
			paramSet.Add(operationMode.Initialize("OperationControl/OperationMode"));
			paramSet.Add(motionRxCharTimeout);
			paramSet.Add(availableSensors.Initialize("SensorIOControl/AvailableSensors"));

			// The availablePorts and availableSensors handlers build the secondary proxy sets used
			// for conflict checks.
			installedTransceivers.ValueChangeEvent += new Parameter.User.ParameterProxy.ValueChangeEventHandler(this.InstalledTransceiversChanged);
			transceiverSensorSource.ValueChangeEvent += new Parameter.User.ParameterProxy.ValueChangeEventHandler(this.transceiverSensorSourceChanged);
			motionPort.ValueChangeEvent += new Parameter.User.ParameterProxy.ValueChangeEventHandler(this.MotionPortChanged);
			motionProtocol.ValueChangeEvent += new Parameter.User.ParameterProxy.ValueChangeEventHandler(this.MotionProtocolChanged);
			stabilisationConfig.ValueChangeEvent += new Parameter.User.ParameterProxy.ValueChangeEventHandler(this.StabilisationConfigChanged);
			operationMode.ValueChangeEvent += new Parameter.User.ParameterProxy.ValueChangeEventHandler(this.OperationModeChanged);
			availablePorts.ValueChangeEvent += new Parameter.User.ParameterProxy.ValueChangeEventHandler(this.AvailablePortsChanged);
			availableSensors.ValueChangeEvent += new Parameter.User.ParameterProxy.ValueChangeEventHandler(this.AvailableSensorsChanged);

			// Keeps the Apply button in step with the pending changes in this set.
			paramSet.StateChanged += new Parameter.User.ParameterProxySet.StateChangeEventHandler(this.ParameterSetStateChanged);

			paramSet.Subscribe(serverApplicationPrefix);
		}

		/// <summary>
		/// Undoes InitializeParameters after the dialog closes. The secondary sets may be null if
		/// their lists never arrived.
		/// </summary>
		private void TerminateParameters()
		{
			paramSet.StateChanged -= new Parameter.User.ParameterProxySet.StateChangeEventHandler(this.ParameterSetStateChanged);
			paramSet.Terminate();

			// Only these two value handlers are detached; the others stay on proxies whose set has
			// been terminated.
			motionPort.ValueChangeEvent -= new Parameter.User.ParameterProxy.ValueChangeEventHandler(this.MotionPortChanged);
			motionProtocol.ValueChangeEvent -= new Parameter.User.ParameterProxy.ValueChangeEventHandler(this.MotionProtocolChanged);


			if (paramSetPortProtocols != null) paramSetPortProtocols.Terminate();
			if (paramSetSensorPorts != null) paramSetSensorPorts.Terminate();
		}

		/// <summary>
		/// Called on closing. Activate's later cleanup clears two of these fields again.
		/// </summary>
		private void ReleaseServices()
		{
			integrator = null;
			ParameterServer = null;
			stateStorage = null;
		}

		/////////////////////////////////////////////////////////////////////////////////////
		private bool ReadyForApply()
		{
			// Accepts the selection when both combo boxes have a choice, or when the port's first
			// three characters are "GPT", "WBT" or "Non", which need no protocol. Otherwise it
			// asks for both.
			String motionPortStr = comboBoxMotionPort.SelectedItem.ToString();
			String portPrefix = motionPortStr.Substring(0,3);

			if ((comboBoxMotionPort.SelectedIndex != -1) && (comboBoxMotionProtocol.SelectedIndex != -1))
			{
				return true;
			}

			if ((portPrefix == "GPT") || (portPrefix == "WBT") || (portPrefix == "Non"))
			{
				return true;
			}

			System.Windows.Forms.MessageBox.Show("Both protocol and port must be selected");
			return false;
		}

		/////////////////////////////////////////////////////////////////////////////////////
		private void SetChanges()
		{
			// The branch follows from the first three characters: "Serial1" gives "Ser" and "Lan2"
			// gives "Lan".
			String motionPortStr = comboBoxMotionPort.SelectedItem.ToString();
			string portPrefix = motionPortStr.Substring(0,3);
			// Cleared on every call, so a refused apply restores only a port that this call
			// released.
			releasedPortPath = null;

			if ((portPrefix == "GPT") || (portPrefix == "WBT"))
			{
                // Transceiver branch: motion comes from the transceiver named by the port string,
                // and the motion port proxy goes back to its server value.
                transceiverSensorSource.SetValue(motionPortStr);
                stabilisationConfig.SetValue("GPT_Transceiver");

                motionPort.RejectChanges();
			}
			else if ((portPrefix == "Lan") || (portPrefix == "Ser"))  // Motion from serial port
			{
				// Serial or LAN branch: clears the transceiver source and writes the receive
				// timeout and protocol under the port, for example PortProviderString +
				// "Serial1/Protocol".
				transceiverSensorSource.SetValue("");

				motionRxCharTimeout.Path = PortProviderString + motionPortStr + "/" + RxCharTimeoutString;
				motionRxCharTimeout.SetValue("0");
				motionRxCharTimeout.SetChanged();

				motionProtocol.Path = PortProviderString + motionPortStr + "/" + ProtocolString;
				// Relies on the combo index matching the protocolMap index. For "Ser" or "Lan"
				// ports, ReadyForApply passed only with both boxes set.
				string protocolName = protocolMap.GetProtocolName(comboBoxMotionProtocol.SelectedIndex);
				motionProtocol.SetValue(protocolName);
				motionProtocol.SetChanged();

				// Set motionPort to and exit with the port set to the selected value
				// Motion is strictly either a binary or an ASCII sensor - (Hence: (MotionBinarySensor or MotionAsciiSensor)
				string oldMotionPort = motionPort.GetValue();
				// Before the port is moved to another sensor entry, the entry the proxy currently
				// points at is set to "None" and committed on its own. This releases the port from
				// the previous motion sensor before the path changes; a refused port change gives
				// it back. An empty or "None" value has nothing to release.
				if (oldMotionPort != null && oldMotionPort.Length > 0 && (oldMotionPort != "None"))
				{
					releasedPort = oldMotionPort;
					releasedPortPath = motionPort.Path;
					motionPort.SetValue("None");
					motionPort.SetChanged();
					motionPort.AcceptChanges();
				}
				// Either binary protocol targets the MotionBinary entry and the ASCII protocol
				// targets the MotionAscii entry. The sensor name then becomes the stabilisation
				// value that StabilisationConfigChanged reads back.
				if (ProtocolEM1000 == protocolName || ProtocolEM3000 == protocolName)
				{
					MotionSensorString = MotionBinarySensor;
				}
				else if (ProtocolAscii == protocolName)
				{
					MotionSensorString = MotionAsciiSensor;
				}

				// For example, ASCII on "Serial1" leaves
				// "SensorIOControl/Sensors/MotionAscii/PortNo" pending as "Serial1", and
				// buttonApply_Click decides whether to accept it.
				motionPort.Path = SensorPath + MotionSensorString + "/" + SensorPortNoString;
				motionPort.SetValue(motionPortStr);
				motionPort.SetChanged();
				stabilisationConfig.SetValue(MotionSensorString);
			}
			else
			{
				// Any other selection, such as the "None" entry: stabilisation is switched off,
				// the selected string is committed to the binary entry, and the ASCII entry's
				// pending state is discarded.
				transceiverSensorSource.SetValue("");
                stabilisationConfig.SetValue("None");

				// Set new port
				motionPort.Path = SensorPath + MotionBinarySensor + "/" + SensorPortNoString;
				motionPort.SetValue(motionPortStr);
				motionPort.SetChanged();
				motionPort.AcceptChanges();

				// Ensure that the other motion sensor is turned off
				motionPort.Path = SensorPath + MotionAsciiSensor + "/" + SensorPortNoString;
				motionPort.SetChanged();
				motionPort.AcceptChanges();  // restore to constructed or initialized state

				// Turn off both motion sensors
				motionPort.Path = SensorPath + MotionSensorString + "/" + SensorPortNoString;

				// Sets each binary or ASCII PortNo proxy in the sensor set to "None". This needs
				// the available sensors list to have arrived and built paramSetSensorPorts.
				foreach ( SensorPortParameter spp in paramSetSensorPorts.Parameters )
				{
					if ((spp.sensor == MotionBinarySensor) || (spp.sensor == MotionAsciiSensor))
					{
						spp.SetValue("None");
					}
				}
			}

		}

		/////////////////////////////////////////////////////////////////////////////////////
		void UpdateControlState()
		{
			// Mode 32 sets bReplay and disables the setup button and the port list; mode 16 leaves
			// them usable.
			bReplay = ((operationMode.GetValue() & OperationLevelFile) != 0);
			if (bReplay)
			{
				buttonMotionSetup.Enabled = false;
			}
			else
			{
				// Index 0 is left out, so the first entry never changes the setup button here.
				// Transceivers get the button only while running.
				if (comboBoxMotionPort.SelectedIndex > 0)
				{
					string motionPortStr = comboBoxMotionPort.SelectedItem.ToString();
					string portPrefix = motionPortStr.Substring(0,3);

					if ((portPrefix == "GPT") || (portPrefix == "WBT"))
					{
						bool isRunning = ((operationMode.GetValue() & OperationLevelRunning) != 0);
						if (isRunning == true)
						{
							buttonMotionSetup.Enabled = true;
						}
						else
						{
							buttonMotionSetup.Enabled = false;
						}
					}
					else
					{
						buttonMotionSetup.Enabled = true;
					}
				}
			}
			comboBoxMotionPort.Enabled = !bReplay;
			// The protocol box is cleared and disabled for transceiver ports and in replay.
			// Nothing here re-enables it; the selection and stabilisation handlers do that.
			if (transceiverPortSelected || bReplay)
			{
				ProtocolBoxEnable(false);
			}
		}

		/// <summary>
		/// Returns true unless the port's current server protocol differs from protocol, other
		/// sensors use the port, and the user cancels. Example: Serial1 holds another protocol and
		/// sensors A and B have PortNo "Serial1". The list reads "A,B", and OK writes "None" to
		/// both PortNo paths.
		/// </summary>
		private bool isPortChangeOK(string port, string protocol)
		{
			foreach ( SerialPortProtocolParameter p in paramSetPortProtocols.Parameters )
			{
				// A port without a protocol proxy, such as a transceiver name, falls through to
				// true.
				if (p.serialPort == port)
				{
					// Allow if no protocol is beeing set, if no change or if we are setting None
					if ("None" == p.GetValue() || p.GetValue() == protocol)
						return true;
					// Check all active sensors to see wich sensors use this port
					// since we now (another sensor is active) allready know that we are not talking
					// to this serial port. Get a list og these ports and ask user
					string sensorList = null;
					// Reads the sensors' last polled values, so a sensor is found only if the
					// sensor set has polled it.
					foreach( SensorPortParameter sp in paramSetSensorPorts.Parameters )
					{
						if (sp.GetValue() == port)
						{
							if (sensorList == null)
								sensorList = sp.sensor;
							else
							{
								sensorList += ",";
								sensorList += sp.sensor;
							}
						}
					}
					// A different protocol but no sensor on the port leaves nothing to release, so
					// the change goes ahead.
					if (sensorList == null)
						return true;
					String str = port + " is already used by the following sensor(s):\r\n\r\n" + sensorList  + "\r\n\r\n";
					str += "Continue will release the port from the conflicting sensors(s)";
					if (DialogResult.OK == MessageBox.Show(this, str, "Port protocol conflict", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation))
					{
						// Release the port from the conflicting sensors
						String[] stoppedSensors = sensorList.Split(',');
						foreach(String sensor in stoppedSensors)
						{
							string srvPathStr = SensorPath + sensor + "/" + SensorPortNoString;
					        paramSet.SetStr(srvPathStr, "None");
						}
						return true;  // Make the change
					}
					else
					{
						return false;  // Don't make the change
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Index 0 alone is enough for OK. Any other port also needs a protocol unless it is a
		/// transceiver, and with no port OK stays off.
		/// </summary>
		void CheckOKStatus()
		{
			if (comboBoxMotionPort.SelectedIndex == 0)
			{
				OK.Enabled = true;
			}
			else if(comboBoxMotionPort.SelectedIndex != -1)
			{
				if ((comboBoxMotionProtocol.SelectedIndex != -1) || transceiverPortSelected)
					OK.Enabled = true;
				else
					OK.Enabled = false;
			}
			else
			{
				OK.Enabled = false;
			}
		}

		/// <summary>
		/// Restores only the position, using the current bounds as defaults when Top or Left is
		/// missing. The current size is kept, although SaveState stores it.
		/// </summary>
		public void LoadState(object pUnkStateContext, bool bPartialLoad, object pIUnkClientsEnum)
		{
		    try
		    {
		        // Kept so Activate and MotionForm_Closing can reload and save later. Any
		        // exception, including a context of another type, leaves the form where it is.
		        stateStorage = pUnkStateContext as Interop.StructuredParameterStorage.IStructuredParameterStorage2;

		        // top, left, width, height
		        Utility.ParamStg ps = new Utility.ParamStg(pUnkStateContext);
		        int top =  ps.GetLongValue("Top",  Bounds.Top);
		        int left = ps.GetLongValue("Left", Bounds.Left);
		        int height, width;

		        height = this.Bounds.Height;
		        width = this.Bounds.Width;
		        this.SetBounds(left, top, width, height);
		    }
            catch (Exception)
		    {}
		}

		/// <summary>
		/// Writes all four bounds and remembers the context for the next Activate.
		/// </summary>
		public void SaveState(object pUnkStateContext, bool bPartialSave, object pIUnkClientsEnum)
		{
		    try
		    {
		        stateStorage = pUnkStateContext as Interop.StructuredParameterStorage.IStructuredParameterStorage2;

		        // top, left, width, height
		        Utility.ParamStg ps = new Utility.ParamStg(pUnkStateContext);
		        ps.SetLongValue("Top",    Bounds.Top);
		        ps.SetLongValue("Left",   Bounds.Left);
		        ps.SetLongValue("Height", Bounds.Height);
		        ps.SetLongValue("Width",  Bounds.Width);
		    }
            catch (Exception)
            {
            }
		}


		/// <summary>
		/// Saves before ReleaseServices clears stateStorage; in the reverse order nothing would be
		/// saved.
		/// </summary>
		private void MotionForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (stateStorage != null) SaveState(stateStorage, false, null);

			ReleaseServices();
		}


        private Label labelMotionProtocol;
        private Button buttonMotionSetup;
        private ComboBox comboBoxMotionPort;
        private Label labelMotionPort;
        private ComboBox comboBoxMotionProtocol;
        private Button Cancel;
        private Button OK;


		//-------------------------------------------
		// Click Help button
        private void buttonHelp_Click(object sender, System.EventArgs e)
		{
			// Help is shown only when the host supplied a help manager through Integrator.
			if (helpManager != null)
			{
				helpManager.ShowHelp(this, "ek6_para_motion.html");
			}
		}


		/// <summary>
		/// Apply button click
		/// </summary>
		private void buttonApply_Click(object sender, System.EventArgs e)
		{
			// Reset first, so an exception, a failed ReadyForApply or a refused port change each
			// leave it false for OK_Click.
			applied = false;
			try
			{
				if (ReadyForApply())
				{
					// Measured before SetChanges, while motionPort still holds the server's value
					// for its old path. For example, server "Serial1" and selection "Lan2" give
					// true.
					bool portChanged = (motionPort.GetValue() != comboBoxMotionPort.SelectedItem.ToString());

					SetChanges();

					if (motionPort.GetValue() == null)
					{
						// This may happen if motion source has been set to a value that's not
						// represented in the combo box and the there has being some change to
						// the combo box selection - so motion port is not defined yet! Can't
						// do accept, must reject! One example whare this situation is likely
						// to occur is when motion source has been set to Ser1 and the related
						// transceiver is not is use - when operator selects another port
						// other than none without first selecting another motion source than
						// Ser1 - we end up here
                        motionPort.RejectChanges();
						paramSet.AcceptChanges();
						buttonApply.Enabled = paramSet.HasChanges();
					}
					else if (portChanged && (0 != String.Compare(motionPort.GetValue(), "None", false)))
					{
					    // A new port other than "None": the user may be asked to release it from
					    // other sensors before anything is committed.
					    if (isPortChangeOK(motionPort.GetValue(), motionProtocol.GetValue()))
						{
							paramSet.AcceptChanges();
							buttonApply.Enabled = paramSet.HasChanges();
						}
						else
						{
							// The released port goes back to its sensor. Rejecting and then
							// re-polling that sensor makes MotionPortChanged select the port the
							// server still holds, so the combo box drops the refused choice.
							motionPort.RejectChanges();
							// releasedPortPath is non-null only when this Apply's SetChanges
							// committed "None" over a previous port.
							if (releasedPortPath != null)
							{
								paramSet.SetStr(releasedPortPath, releasedPort);
								motionPort.Path = releasedPortPath;
							}
							// The early return leaves applied false, so OK_Click keeps the dialog
							// open with the restored selection.
							motionPort.PollValue();
							return;
						}
					}
					else
					{
						paramSet.AcceptChanges();
						buttonApply.Enabled = paramSet.HasChanges();
					}
					// Reached after the commit in all three branches.
					applied = true;
				}
			}
		    catch (Exception)
			{}
		}

        /// <summary>
        /// Closes with DialogResult.OK only after a successful apply; Cancel closes through the
        /// button's own DialogResult.
        /// </summary>
        private void OK_Click(object sender, EventArgs e)
        {
            buttonApply_Click(sender, e);
            // A refused or failed Apply keeps the dialog open with the choice to correct.
            if (!applied) return;

            DialogResult = DialogResult.OK;
            this.Close();
        }

        private void buttonMotionSetup_Click(object sender, System.EventArgs e)
		{
			// Passes the port text, whose prefix PortSetupForm uses to pick the setup dialog.
			PortSetupForm(comboBoxMotionPort.Text);
		}

		private void comboBoxMotionProtocol_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The first event comes from loading the server value and is not a change. Later
			// events mark the protocol proxy changed and enable Apply.
			if (motionProtocolInitialized)
			{
				motionProtocol.SetChanged();
				buttonApply.Enabled = true;
			}
			else
			{
				motionProtocolInitialized = true;
			}
			CheckOKStatus();
		}

		/// <summary>
		/// Updates the port proxy's change state, the transceiver flag and the protocol box for the
		/// new selection, then recomputes OK.
		/// </summary>
		private void comboBoxMotionPort_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// A server value that the list lacks leaves no port chosen, and OK waits for one.
			if (comboBoxMotionPort.SelectedIndex == -1)
			{
				CheckOKStatus();
				return;
			}

			// The -1 case returned above, so SelectedItem is set here.
			string portStr = comboBoxMotionPort.SelectedItem.ToString();

			if (motionPortInitialized)
			{
				motionPort.SetChanged();
				buttonApply.Enabled = true;
			}
			else
			{
				motionPortInitialized = true;
			}

			transceiverPortSelected = false;

			// Transceiver names are recognised by prefix, for example "GPT1". They use no
			// protocol, so pending protocol and port edits are discarded outside replay.
			if (("GPT" == portStr.Substring(0,3)) || ("WBT" == portStr.Substring(0,3)))
			{
				if (!bReplay)
				{
					transceiverPortSelected = true;
					ProtocolBoxEnable(false);

					 // Rejected so Apply does not also write the previous serial choice. For this
					 // port, SetChanges writes only the transceiver source and the stabilisation.
					 motionProtocol.RejectChanges();
                     motionPort.RejectChanges();
				}

                bool isRunning = ((operationMode.GetValue() & OperationLevelRunning) != 0);
                if (isRunning == true)
                {
                	buttonMotionSetup.Enabled = true;
                }
                else
                {
                	buttonMotionSetup.Enabled = false;
                }
            }
			else if ("None" == portStr)
			{
				// The None entry discards a pending protocol edit and hides the protocol choice.
				if (!bReplay)
				{
					ProtocolBoxEnable(false);
					buttonMotionSetup.Enabled = false;

					// rejectChanges rejects all pending changes thus resetting the
					// data control to its original state. Note that the out-come
					// is equal to that of calling RejectChanges for the various
					// individual controls
		            motionProtocol.RejectChanges();
				}
			}
			else
			{
				if (!bReplay)
				{
					ProtocolBoxEnable(true);
					buttonMotionSetup.Enabled = true;
					// A hardware port with no protocol shown gets ProtocolEM3000 preselected. This
					// runs the protocol handler too, and marks the protocol changed once it is
					// initialized.
					if (comboBoxMotionProtocol.SelectedIndex == -1)
					{
						comboBoxMotionProtocol.SelectedIndex = comboBoxMotionProtocol.FindStringExact(protocolMap.GetDisplayName(ProtocolEM3000));
					}
				}
			}
			CheckOKStatus();
		}

		/// <summary>
		/// Receives the comma-separated port list, adds new ports to the combo box, and rebuilds
		/// the protocol proxies used by isPortChangeOK.
		/// </summary>
		public void AvailablePortsChanged(Object sender, Parameter.User.ParameterProxy.ValueChangeEventArgs args)
		{

			// Server callbacks may arrive on another thread, so the handler re-posts itself to the
			// UI thread with the same arguments before touching controls.
			if (this.InvokeRequired) // if invoked from another thread, run as delegate
			{
				Parameter.User.ParameterProxy.ValueChangeEventHandler d = new Parameter.User.ParameterProxy.ValueChangeEventHandler(AvailablePortsChanged);
				this.BeginInvoke(d,new object[] {sender, args});
				return;
			}

			availablePortsList = args.parameterValue.ToString().Split(',');
			if (availablePortsList != null)
			{
			    // Ports containing "eplay" are not offered, and ports already listed are not added
			    // twice. Both kinds still get a protocol proxy below.
			    foreach (string s in availablePortsList)
			        if (!s.Contains("eplay") && !comboBoxMotionPort.Items.Contains(s))
			            comboBoxMotionPort.Items.Add(s);
			}
			if ((availablePortsList != null) && (availablePortsList.Length > 0))
			{
				// A new list replaces the old set entirely; the old set is terminated first so its
				// proxies stop reporting.
				if (paramSetPortProtocols == null)
				{
					paramSetPortProtocols = new Parameter.User.ParameterProxySet(ParameterServer);
				}
				else
				{
					paramSetPortProtocols.Terminate();
					paramSetPortProtocols = null;
					paramSetPortProtocols = new Parameter.User.ParameterProxySet(ParameterServer);
				}

				// For example, "Serial1,Lan2" gives proxies for
				// ".../HWPortManager/Serial1/Protocol" and ".../Lan2/Protocol".
				foreach (string port in availablePortsList)
				{
					SerialPortProtocolParameter parameter = new SerialPortProtocolParameter();
					parameter.serialPort = port;
					paramSetPortProtocols.Add(parameter.Initialize(PortProviderString + port + "/" + ProtocolString));
				}

				paramSetPortProtocols.ParameterChanged += new Parameter.User.ParameterProxySet.ParameterChangeEventHandler(this.SerialPortProtocolChanged);

				// The values are fetched from the source that is active at this moment.
				paramSetPortProtocols.PollValues(serverApplicationPrefix);
			}
		}

		/// <summary>
		/// Follows the same pattern as AvailablePortsChanged, for sensors. Each sensor name gets
		/// one PortNo proxy, tagged with that name for the conflict dialog and the release in
		/// SetChanges.
		/// </summary>
		public void AvailableSensorsChanged(Object sender, Parameter.User.ParameterProxy.ValueChangeEventArgs args)
		{

			if (this.InvokeRequired) // if invoked from another thread, run as delegate
			{
				Parameter.User.ParameterProxy.ValueChangeEventHandler d = new Parameter.User.ParameterProxy.ValueChangeEventHandler(AvailableSensorsChanged);
				this.BeginInvoke(d,new object[] {sender, args});
				return;
			}

			string[] availableSensorsList = args.parameterValue.ToString().Split(',');
			if ((availableSensorsList != null)&&(availableSensorsList.Length > 0))
			{
				if (paramSetSensorPorts == null)
				{
					paramSetSensorPorts = new Parameter.User.ParameterProxySet(ParameterServer);
				}
				else
				{
					paramSetSensorPorts.Terminate();
					paramSetSensorPorts = null;
					paramSetSensorPorts = new Parameter.User.ParameterProxySet(ParameterServer);
				}

				foreach (string sensor in availableSensorsList)
				{
					SensorPortParameter parameter = new SensorPortParameter();
					parameter.sensor = sensor;
					paramSetSensorPorts.Add(parameter.Initialize(SensorPath + sensor + "/" + SensorPortNoString));
				}

				paramSetSensorPorts.ParameterChanged += new Parameter.User.ParameterProxySet.ParameterChangeEventHandler(this.SensorPortsChanged);

				paramSetSensorPorts.PollValues(serverApplicationPrefix);
			}
		}

		/// <summary>
		/// Shows the server's motion port in the combo box, then polls that port's protocol.
		/// </summary>
		public void MotionPortChanged(Object sender, Parameter.User.ParameterProxy.ValueChangeEventArgs args)
		{
			// Events of the setting type are ignored here, so the form's own SetValue calls do not
			// move the combo box.
			if (args.changeType == Parameter.User.ParameterProxy.ChangeType.setting)
				return;

			// A sensor with no port value selects nothing, as a port that the list lacks does, so
			// the next user selection counts as a change.
			if (args.parameterValue == null)
			{
				motionPortInitialized = true;
				return;
			}

			if (this.InvokeRequired) // if invoked from another thread, run as delegate
			{
				Parameter.User.ParameterProxy.ValueChangeEventHandler d = new Parameter.User.ParameterProxy.ValueChangeEventHandler(MotionPortChanged);
				this.BeginInvoke(d,new object[] {sender, args});
				return;
			}

			// A value missing from the list gives -1; the flag is then set so the next user pick
			// counts as a change.
			comboBoxMotionPort.SelectedIndex = comboBoxMotionPort.FindStringExact(args.parameterValue.ToString());
			if (comboBoxMotionPort.SelectedIndex == -1) motionPortInitialized = true;

			// Setup is offered for any listed port other than the first entry.
			buttonMotionSetup.Enabled = (comboBoxMotionPort.SelectedIndex > 0);

			// Points the protocol proxy at this port: "Serial1" polls
			// ".../HWPortManager/Serial1/Protocol", which raises MotionProtocolChanged.
			motionProtocol.PollValue(PortProviderString + args.parameterValue.ToString() + "/" + ProtocolString);
		}

		public void MotionProtocolChanged(Object sender, Parameter.User.ParameterProxy.ValueChangeEventArgs args)
		{
			if (args.changeType == Parameter.User.ParameterProxy.ChangeType.setting)
				return;

			// This happen if motion port parameter is Null.
			if (args.parameterValue == null)
			    return;

			if (this.InvokeRequired) // if invoked from another thread, run as delegate
			{
				Parameter.User.ParameterProxy.ValueChangeEventHandler d = new Parameter.User.ParameterProxy.ValueChangeEventHandler(MotionProtocolChanged);
				this.BeginInvoke(d,new object[] {sender, args});
				return;
			}

			// Translates the stored protocol name to its display name and selects it. An unknown
			// name leaves -1 and marks the protocol as initialized.
			comboBoxMotionProtocol.SelectedIndex = comboBoxMotionProtocol.FindStringExact(protocolMap.GetDisplayName(args.parameterValue.ToString()));

			if (comboBoxMotionProtocol.SelectedIndex == -1) motionProtocolInitialized = true;
		}

		public void SerialPortProtocolChanged(Object sender, Parameter.User.ParameterProxySet.ParameterChangeEventArgs args)
		{

			if (this.InvokeRequired) // if invoked from another thread, run as delegate
			{
				Parameter.User.ParameterProxySet.ParameterChangeEventHandler d = new Parameter.User.ParameterProxySet.ParameterChangeEventHandler(SerialPortProtocolChanged);
				this.BeginInvoke(d,new object[] {sender, args});
				return;
			}

			paramSetPortProtocols.IsValid();
		}

		public void SensorPortsChanged(Object sender, Parameter.User.ParameterProxySet.ParameterChangeEventArgs args)
		{

			if (this.InvokeRequired) // if invoked from another thread, run as delegate
			{
				Parameter.User.ParameterProxySet.ParameterChangeEventHandler d = new Parameter.User.ParameterProxySet.ParameterChangeEventHandler(SensorPortsChanged);
				this.BeginInvoke(d,new object[] {sender, args});
				return;
			}

			paramSetSensorPorts.IsValid();
		}

		/// <summary>
		/// Appends each installed transceiver name to the port list, so it can be selected
		/// alongside the hardware ports.
		/// </summary>
		public void InstalledTransceiversChanged(Object sender, Parameter.User.ParameterProxy.ValueChangeEventArgs args)
		{
			if (args.changeType == Parameter.User.ParameterProxy.ChangeType.setting)
				return;

		    if (args.parameterValue == null)
		        return;

			if (this.InvokeRequired) // if invoked from another thread, run as delegate
			{
				Parameter.User.ParameterProxy.ValueChangeEventHandler d = new Parameter.User.ParameterProxy.ValueChangeEventHandler(InstalledTransceiversChanged);
				this.BeginInvoke(d,new object[] {sender, args});
				return;
			}

			string[] installedTransceiversList = args.parameterValue.ToString().Split(',');
			foreach (string s in installedTransceiversList)
			{
				comboBoxMotionPort.Items.Add(s);
			}
		}

		public void transceiverSensorSourceChanged(Object sender, Parameter.User.ParameterProxy.ValueChangeEventArgs args)
		{
			switch (args.changeType)
			{
				case Parameter.User.ParameterProxy.ChangeType.setting:
					return;
				case Parameter.User.ParameterProxy.ChangeType.polling:
				case Parameter.User.ParameterProxy.ChangeType.reverting:
				default:  // change in parameter that affects us
					break;
			}
		}

		/// <summary>
		/// The stabilisation value decides how the dialog reads the current source. A sensor name
		/// polls that sensor's port, "GPT_Transceiver" selects the transceiver source, and any
		/// other value selects "None".
		/// </summary>
		public void StabilisationConfigChanged(Object sender, Parameter.User.ParameterProxy.ValueChangeEventArgs args)
		{
			if (args.changeType == Parameter.User.ParameterProxy.ChangeType.setting)
				return;

			if (this.InvokeRequired) // if invoked from another thread, run as delegate
			{
				Parameter.User.ParameterProxy.ValueChangeEventHandler d = new Parameter.User.ParameterProxy.ValueChangeEventHandler(StabilisationConfigChanged);
				this.BeginInvoke(d,new object[] {sender, args});
				return;
			}

			// Starts with the protocol box and setup button disabled; only the sensor branch
			// re-enables them, and only outside replay.
			ProtocolBoxEnable(false);
			buttonMotionSetup.Enabled = false;
			string stabilisationString = args.parameterValue.ToString();
			if ((MotionBinarySensor == stabilisationString) || (MotionAsciiSensor == stabilisationString))
			{
				if (!bReplay)
				{
					ProtocolBoxEnable(true);
					buttonMotionSetup.Enabled = true;
				}
				motionPort.PollValue(SensorPath + stabilisationString + "/" + SensorPortNoString);  // triggers MotionPortChanged
			}
			else if ("GPT_Transceiver" == stabilisationString)
			{
				// Selects the transceiver that the source parameter names; the selection handler
				// then sets transceiverPortSelected.
				comboBoxMotionPort.SelectedIndex = comboBoxMotionPort.FindStringExact(transceiverSensorSource.GetValue());
			}
			else
			{
				comboBoxMotionPort.SelectedIndex = comboBoxMotionPort.FindStringExact("None");
			}
		}

		/// <summary>
		/// Raised by the main set whenever its change state moves.
		/// </summary>
		private void ParameterSetStateChanged(Object sender, EventArgs e)
		{
			buttonApply.Enabled = paramSet.HasChanges();
		}

		/// <summary>
		/// The operation mode carries the replay and running bits, and UpdateControlState
		/// recomputes the controls from them.
		/// </summary>
		public void OperationModeChanged(Object sender, Parameter.User.ParameterProxy.ValueChangeEventArgs args)
		{

			if (args.changeType == Parameter.User.ParameterProxy.ChangeType.setting)
				return;

			if (this.InvokeRequired) // if invoked from another thread, run as delegate
			{
				Parameter.User.ParameterProxy.ValueChangeEventHandler d = new Parameter.User.ParameterProxy.ValueChangeEventHandler(OperationModeChanged);
				this.BeginInvoke(d,new object[] {sender, args});
				return;
			}

			UpdateControlState();
		}
	}
}
