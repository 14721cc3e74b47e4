// The example host: does the host application's part with the stand-in services of stubs/.
// Usage: Example.exe <data file of path=value lines, for the server application "Local">
using System;
using Lornevia.ShipAndEnvironmentData.Motion;
using Stubs.Host;

static class Program
{
	[STAThread]
	static void Main(string[] args)
	{
		ParameterServer server = new ParameterServer();
		server.Load("Local", args[0]);
		StateStorage storage = new StateStorage();

		MotionForm form = new MotionForm();
		form.Integrator = new ComponentIntegrator(server, new HelpManager());
		form.NotifyActiveSourceChanged("Local");
		form.LoadState(storage, false, null);
		form.Activate(0);
	}
}
