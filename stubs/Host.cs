// Stand-ins for the host application's services, which are not rebuilt here: its parameter
// server (values in memory, each write printed), help manager (prints the topic), state storage
// (names and values in memory) and component integrator (hands out the first two).
using System;
using System.Collections.Generic;
using System.IO;
using Lornevia.CommonAndInterfaces.Interop.ComponentManagement;
using Lornevia.CommonAndInterfaces.Interop.HelpManagement;
using Lornevia.CommonAndInterfaces.Interop.Parameter2;
using Lornevia.CommonAndInterfaces.Interop.StructuredParameterStorage;

namespace Stubs.Host
{
	public class ParameterServer : IParameterServer
	{
		private Dictionary<string, string> values = new Dictionary<string, string>();
		private List<KeyValuePair<string, IParameterSubscriber>> subscriptions = new List<KeyValuePair<string, IParameterSubscriber>>();

		private static string Key(string serverApplication, string path)
		{
			return serverApplication + ":" + path;
		}

		/// <summary>
		/// Loads the "path=value" lines of a file as the values of one server application.
		/// </summary>
		public void Load(string serverApplication, string fileName)
		{
			foreach (string line in File.ReadAllLines(fileName))
			{
				int i = line.IndexOf('=');
				if (i > 0)
					values[Key(serverApplication, line.Substring(0, i).Trim())] = line.Substring(i + 1).Trim();
			}
		}

		public string GetValue(string serverApplication, string path)
		{
			string value;
			values.TryGetValue(Key(serverApplication, path), out value);
			return value;
		}

		public void SetValue(string serverApplication, string path, string value, IParameterSubscriber writer)
		{
			string key = Key(serverApplication, path);
			values[key] = value;
			Console.WriteLine("write " + key + "=" + value);
			foreach (KeyValuePair<string, IParameterSubscriber> s in subscriptions.ToArray())
			{
				if (s.Key == key && s.Value != writer)
					s.Value.ValueChanged(serverApplication, path, value);
			}
		}

		public void Subscribe(string serverApplication, string path, IParameterSubscriber subscriber)
		{
			subscriptions.Add(new KeyValuePair<string, IParameterSubscriber>(Key(serverApplication, path), subscriber));
		}

		public void Unsubscribe(IParameterSubscriber subscriber)
		{
			subscriptions.RemoveAll(s => s.Value == subscriber);
		}
	}

	public class HelpManager : IHelpMgr
	{
		public void ShowHelp(object owner, string topic)
		{
			Console.WriteLine("help " + topic);
		}
	}

	public class StateStorage : IStructuredParameterStorage2
	{
		private Dictionary<string, object> values = new Dictionary<string, object>();

		public object GetValue(string name)
		{
			object value;
			values.TryGetValue(name, out value);
			return value;
		}

		public void SetValue(string name, object value)
		{
			values[name] = value;
		}
	}

	public class ComponentIntegrator : IComponentIntegrator
	{
		private IParameterServer parameterServer;
		private IHelpMgr helpManager;

		public ComponentIntegrator(IParameterServer parameterServer, IHelpMgr helpManager)
		{
			this.parameterServer = parameterServer;
			this.helpManager = helpManager;
		}

		public IParameterServer ParameterServer { get { return parameterServer; } }
		public IHelpMgr HelpManager { get { return helpManager; } }
	}
}
