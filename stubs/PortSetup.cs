// Stand-in for the maker's port setup dialogs, which can't be had here: plain dialogs titled with
// the port they were opened for.
using System;
using System.Windows.Forms;
using Lornevia.CommonAndInterfaces.Interop.ComponentManagement;

namespace Lornevia.SensorIoManagement.PortSetup
{
	public class SerialPortSetupForm : Form
	{
		public SerialPortSetupForm(string port, string serverApplication, IComponentIntegrator integrator)
		{
			Text = "Serial port setup: " + port;
		}
	}

	public class LanPortSetupForm : Form
	{
		public LanPortSetupForm(string port, string serverApplication, IComponentIntegrator integrator, bool flag1, bool flag2, object extra)
		{
			Text = "LAN port setup: " + port;
		}
	}
}
