/*
 * Shows six numeric fields (heave, roll and pitch, each with a voltage sensitivity and a voltage
 * offset), each bound to a parameter under one transceiver's path on a parameter server. The
 * constructor builds the controls, then the parameters, attaches each parameter to its control and
 * starts polling. OK and Apply commit changes through the shared proxy set. The set's state-change
 * event keeps Apply enabled only while changes are pending. Closing the form by any route unhooks
 * and terminates the set.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.CommonAndInterfaces.Interop.HelpManagement;
using Lornevia.CommonAndInterfaces.Utility;


namespace Lornevia.ShipAndEnvironmentData.Motion
{
	/// <summary>
	/// Dialog for the voltage sensitivity and offset of an analog motion sensor.
	/// </summary>
	public class AnalogMotionSensorSetupForm : System.Windows.Forms.Form
	{
        private Lornevia.CommonAndInterfaces.Interop.HelpManagement.IHelpMgr helpManager;
        /// <summary>
        /// Holds all six parameters, so one AcceptChanges or HasChanges call covers every field.
        /// </summary>
        private Lornevia.CommonAndInterfaces.Utility.Parameter.User.ParameterProxySet paramSet;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private NumericUpDown numericUpDownRollVoltageSensitivity;
        private Label labelRollVoltageSensitivity;
        private Button buttonHelp;
        private Button buttonApply;
        private Button Cancel;
        private Button OK;
        private Label labelPitchVoltageSensitivity;
        private NumericUpDown numericUpDownPitchVoltageSensitivity;
        private Label labelRollVoltageOffset;
        private NumericUpDown numericUpDownRollVoltageOffset;
        private Label labelPitchVoltageOffset;
        private NumericUpDown numericUpDownPitchVoltageOffset;
        private Label labelHeaveVoltageSensitivity;
        private NumericUpDown numericUpDownHeaveVoltageSensitivity;
        private Label labelHeaveVoltageOffset;
        private NumericUpDown numericUpDownHeaveVoltageOffset;
        private GUIDoubleParameter heaveVoltageSensitivity;
        private GUIDoubleParameter heaveVoltageOffset;
        private GUIDoubleParameter rollVoltageSensitivity;
        private GUIDoubleParameter rollVoltageOffset;
        private GUIDoubleParameter pitchVoltageSensitivity;
        private GUIDoubleParameter pitchVoltageOffset;

        /// <summary>
        /// InitializeComponent must run first because InitializeParameters attaches parameters to
        /// the numeric controls it creates. The help manager is stored as given and checked for
        /// null only when Help is clicked.
        /// </summary>
        public AnalogMotionSensorSetupForm(string transceiver, string serverApplication, Lornevia.CommonAndInterfaces.Interop.ComponentManagement.IComponentIntegrator integrator)
        {
            InitializeComponent();

            heaveVoltageSensitivity = new GUIDoubleParameter();
            heaveVoltageOffset = new GUIDoubleParameter();
            rollVoltageSensitivity = new GUIDoubleParameter();
            rollVoltageOffset = new GUIDoubleParameter();
            pitchVoltageSensitivity = new GUIDoubleParameter();
            pitchVoltageOffset = new GUIDoubleParameter();

            helpManager = integrator.HelpManager;
            InitializeParameters(transceiver, serverApplication, integrator.ParameterServer);
        }
        
        /// <summary>
        /// Commits before closing; the close then raises FormClosing, which terminates the
        /// parameter set.
        /// </summary>
        private void OK_Click(object sender, System.EventArgs e)
        {
            paramSet.AcceptChanges();
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Closes without calling AcceptChanges, so edits since the last Apply are not committed
        /// here.
        /// </summary>
        private void Cancel_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// After committing, Apply is re-enabled only if the set still reports changes.
        /// </summary>
        private void buttonApply_Click(object sender, System.EventArgs e)
        {
            paramSet.AcceptChanges();
            this.buttonApply.Enabled = paramSet.HasChanges();
        }

        private void buttonHelp_Click(object sender, System.EventArgs e)
        {
            if (helpManager != null)
            {
                helpManager.ShowHelp(this, "ek6_para_analog_motion_sensor_setup.html");
            }
        }

        /// <summary>
        /// Runs for OK, Cancel and the window's close box alike, so termination happens on every
        /// close path.
        /// </summary>
        private void AnalogMotionSensorSetupForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            TerminateParameters();
        }

        /// <summary>
        /// Each parameter path is the transceiver prefix plus its name; for a transceiver "T1",
        /// heave sensitivity reads "TransceiverMgr/T1/HeaveVoltageSensitivity". The handler is
        /// subscribed before PollValues, so state changes raised once polling starts reach the
        /// Apply button.
        /// </summary>
        private void InitializeParameters(string transceiver, string serverApplication, object parameterServer)
        {
            string containerPath = "TransceiverMgr/" + transceiver + "/";

            paramSet = new ParameterProxySet(parameterServer);
            paramSet.Add(heaveVoltageSensitivity.Initialize(containerPath + "HeaveVoltageSensitivity"));
            paramSet.Add(heaveVoltageOffset.Initialize(containerPath + "HeaveVoltageOffset"));
            paramSet.Add(rollVoltageSensitivity.Initialize(containerPath + "RollVoltageSensitivity"));
            paramSet.Add(rollVoltageOffset.Initialize(containerPath + "RollVoltageOffset"));
            paramSet.Add(pitchVoltageSensitivity.Initialize(containerPath + "PitchVoltageSensitivity"));
            paramSet.Add(pitchVoltageOffset.Initialize(containerPath + "PitchVoltageOffset"));

            heaveVoltageSensitivity.Attach(numericUpDownHeaveVoltageSensitivity);
            heaveVoltageOffset.Attach(numericUpDownHeaveVoltageOffset);
            rollVoltageSensitivity.Attach(numericUpDownRollVoltageSensitivity);
            rollVoltageOffset.Attach(numericUpDownRollVoltageOffset);
            pitchVoltageSensitivity.Attach(numericUpDownPitchVoltageSensitivity);
            pitchVoltageOffset.Attach(numericUpDownPitchVoltageOffset);

            paramSet.StateChanged += new ParameterProxySet.StateChangeEventHandler(ParameterSetStateChanged);
            paramSet.PollValues(serverApplication);
        }

        private void TerminateParameters()
        {
            // Unsubscribing before Terminate means no StateChanged raised during termination
            // reaches ParameterSetStateChanged. A new delegate removes the earlier one because
            // both target the same method on this instance.
            paramSet.StateChanged -= new ParameterProxySet.StateChangeEventHandler(ParameterSetStateChanged);
            paramSet.Terminate();
        }

        private void ParameterSetStateChanged(object sender, EventArgs e)
        {
            buttonApply.Enabled = paramSet.HasChanges();
        }

		#region Windows Form Designer generated code
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Decimal arrays are lo, mid, hi and flags; 131072 puts scale 2 in the flags, so
        /// {1,0,0,131072} is 0.01, and -2147483648 sets the sign bit, so {10,0,0,-2147483648} is
        /// -10. Sensitivities range 0.01 to 1 with default 1; offsets range -10 to 10; all step by
        /// 0.01.
        /// </summary>
        private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnalogMotionSensorSetupForm));
            this.numericUpDownRollVoltageSensitivity = new System.Windows.Forms.NumericUpDown();
            this.labelRollVoltageSensitivity = new System.Windows.Forms.Label();
            this.buttonHelp = new System.Windows.Forms.Button();
            this.buttonApply = new System.Windows.Forms.Button();
            this.Cancel = new System.Windows.Forms.Button();
            this.OK = new System.Windows.Forms.Button();
            this.labelPitchVoltageSensitivity = new System.Windows.Forms.Label();
            this.numericUpDownPitchVoltageSensitivity = new System.Windows.Forms.NumericUpDown();
            this.labelRollVoltageOffset = new System.Windows.Forms.Label();
            this.numericUpDownRollVoltageOffset = new System.Windows.Forms.NumericUpDown();
            this.labelPitchVoltageOffset = new System.Windows.Forms.Label();
            this.numericUpDownPitchVoltageOffset = new System.Windows.Forms.NumericUpDown();
            this.labelHeaveVoltageSensitivity = new System.Windows.Forms.Label();
            this.numericUpDownHeaveVoltageSensitivity = new System.Windows.Forms.NumericUpDown();
            this.labelHeaveVoltageOffset = new System.Windows.Forms.Label();
            this.numericUpDownHeaveVoltageOffset = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRollVoltageSensitivity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPitchVoltageSensitivity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRollVoltageOffset)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPitchVoltageOffset)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownHeaveVoltageSensitivity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownHeaveVoltageOffset)).BeginInit();
            this.SuspendLayout();
            // 
            // numericUpDownRollVoltageSensitivity
            // 
            this.numericUpDownRollVoltageSensitivity.DecimalPlaces = 2;
            this.numericUpDownRollVoltageSensitivity.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            resources.ApplyResources(this.numericUpDownRollVoltageSensitivity, "numericUpDownRollVoltageSensitivity");
            this.numericUpDownRollVoltageSensitivity.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownRollVoltageSensitivity.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numericUpDownRollVoltageSensitivity.Name = "numericUpDownRollVoltageSensitivity";
            this.numericUpDownRollVoltageSensitivity.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // labelRollVoltageSensitivity
            // 
            resources.ApplyResources(this.labelRollVoltageSensitivity, "labelRollVoltageSensitivity");
            this.labelRollVoltageSensitivity.Name = "labelRollVoltageSensitivity";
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
            this.Cancel.Click += new System.EventHandler(this.Cancel_Click);
            // 
            // OK
            // 
            resources.ApplyResources(this.OK, "OK");
            this.OK.Name = "OK";
            this.OK.Click += new System.EventHandler(this.OK_Click);
            // 
            // labelPitchVoltageSensitivity
            // 
            resources.ApplyResources(this.labelPitchVoltageSensitivity, "labelPitchVoltageSensitivity");
            this.labelPitchVoltageSensitivity.Name = "labelPitchVoltageSensitivity";
            // 
            // numericUpDownPitchVoltageSensitivity
            // 
            this.numericUpDownPitchVoltageSensitivity.DecimalPlaces = 2;
            this.numericUpDownPitchVoltageSensitivity.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            resources.ApplyResources(this.numericUpDownPitchVoltageSensitivity, "numericUpDownPitchVoltageSensitivity");
            this.numericUpDownPitchVoltageSensitivity.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownPitchVoltageSensitivity.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numericUpDownPitchVoltageSensitivity.Name = "numericUpDownPitchVoltageSensitivity";
            this.numericUpDownPitchVoltageSensitivity.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // labelRollVoltageOffset
            // 
            resources.ApplyResources(this.labelRollVoltageOffset, "labelRollVoltageOffset");
            this.labelRollVoltageOffset.Name = "labelRollVoltageOffset";
            // 
            // numericUpDownRollVoltageOffset
            // 
            this.numericUpDownRollVoltageOffset.DecimalPlaces = 2;
            this.numericUpDownRollVoltageOffset.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            resources.ApplyResources(this.numericUpDownRollVoltageOffset, "numericUpDownRollVoltageOffset");
            this.numericUpDownRollVoltageOffset.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numericUpDownRollVoltageOffset.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            -2147483648});
            this.numericUpDownRollVoltageOffset.Name = "numericUpDownRollVoltageOffset";
            // 
            // labelPitchVoltageOffset
            // 
            resources.ApplyResources(this.labelPitchVoltageOffset, "labelPitchVoltageOffset");
            this.labelPitchVoltageOffset.Name = "labelPitchVoltageOffset";
            // 
            // numericUpDownPitchVoltageOffset
            // 
            this.numericUpDownPitchVoltageOffset.DecimalPlaces = 2;
            this.numericUpDownPitchVoltageOffset.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            resources.ApplyResources(this.numericUpDownPitchVoltageOffset, "numericUpDownPitchVoltageOffset");
            this.numericUpDownPitchVoltageOffset.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numericUpDownPitchVoltageOffset.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            -2147483648});
            this.numericUpDownPitchVoltageOffset.Name = "numericUpDownPitchVoltageOffset";
            // 
            // labelHeaveVoltageSensitivity
            // 
            resources.ApplyResources(this.labelHeaveVoltageSensitivity, "labelHeaveVoltageSensitivity");
            this.labelHeaveVoltageSensitivity.Name = "labelHeaveVoltageSensitivity";
            // 
            // numericUpDownHeaveVoltageSensitivity
            // 
            this.numericUpDownHeaveVoltageSensitivity.DecimalPlaces = 2;
            this.numericUpDownHeaveVoltageSensitivity.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            resources.ApplyResources(this.numericUpDownHeaveVoltageSensitivity, "numericUpDownHeaveVoltageSensitivity");
            this.numericUpDownHeaveVoltageSensitivity.Maximum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDownHeaveVoltageSensitivity.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numericUpDownHeaveVoltageSensitivity.Name = "numericUpDownHeaveVoltageSensitivity";
            this.numericUpDownHeaveVoltageSensitivity.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // labelHeaveVoltageOffset
            // 
            resources.ApplyResources(this.labelHeaveVoltageOffset, "labelHeaveVoltageOffset");
            this.labelHeaveVoltageOffset.Name = "labelHeaveVoltageOffset";
            // 
            // numericUpDownHeaveVoltageOffset
            // 
            this.numericUpDownHeaveVoltageOffset.DecimalPlaces = 2;
            this.numericUpDownHeaveVoltageOffset.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            resources.ApplyResources(this.numericUpDownHeaveVoltageOffset, "numericUpDownHeaveVoltageOffset");
            this.numericUpDownHeaveVoltageOffset.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numericUpDownHeaveVoltageOffset.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            -2147483648});
            this.numericUpDownHeaveVoltageOffset.Name = "numericUpDownHeaveVoltageOffset";
            // 
            // AnalogMotionSensorSetupForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.numericUpDownHeaveVoltageOffset);
            this.Controls.Add(this.labelHeaveVoltageOffset);
            this.Controls.Add(this.numericUpDownHeaveVoltageSensitivity);
            this.Controls.Add(this.labelHeaveVoltageSensitivity);
            this.Controls.Add(this.labelPitchVoltageOffset);
            this.Controls.Add(this.numericUpDownPitchVoltageOffset);
            this.Controls.Add(this.labelRollVoltageOffset);
            this.Controls.Add(this.numericUpDownRollVoltageOffset);
            this.Controls.Add(this.labelPitchVoltageSensitivity);
            this.Controls.Add(this.numericUpDownPitchVoltageSensitivity);
            this.Controls.Add(this.buttonHelp);
            this.Controls.Add(this.buttonApply);
            this.Controls.Add(this.Cancel);
            this.Controls.Add(this.OK);
            this.Controls.Add(this.labelRollVoltageSensitivity);
            this.Controls.Add(this.numericUpDownRollVoltageSensitivity);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnalogMotionSensorSetupForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AnalogMotionSensorSetupForm_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRollVoltageSensitivity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPitchVoltageSensitivity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownRollVoltageOffset)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPitchVoltageOffset)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownHeaveVoltageSensitivity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownHeaveVoltageOffset)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
    }
}
