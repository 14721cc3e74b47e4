// Stand-in for the parameter proxies of the maker's common library, which can't be had here:
// local copies of server values that are read, edited and written back through their set.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using Lornevia.CommonAndInterfaces.Interop.Parameter2;

namespace Lornevia.CommonAndInterfaces.Utility.Parameter.User
{
	public class ParameterProxy
	{
		/// <summary>
		/// setting: a local SetValue; polling: a read; reverting: RejectChanges went back to the
		/// server value; notifying: the server delivered a value on subscription or a change.
		/// </summary>
		public enum ChangeType { setting, polling, reverting, notifying }

		public class ValueChangeEventArgs : EventArgs
		{
			public object parameterValue;
			public ChangeType changeType;

			public ValueChangeEventArgs(object parameterValue, ChangeType changeType)
			{
				this.parameterValue = parameterValue;
				this.changeType = changeType;
			}
		}

		public delegate void ValueChangeEventHandler(object sender, ValueChangeEventArgs args);
		public event ValueChangeEventHandler ValueChangeEvent;

		internal ParameterProxySet set;
		private string path;
		private string serverValue;
		internal string value;
		internal bool changed;

		public string Path
		{
			get { return path; }
			set { path = value; }
		}

		public ParameterProxy Initialize(string path)
		{
			this.path = path;
			return this;
		}

		/// <summary>
		/// Marks the value changed, even when it equals the server's.
		/// </summary>
		public void SetChanged()
		{
			changed = true;
		}

		protected void SetText(string text)
		{
			if (text != value) changed = true;
			value = text;
			Raise(ChangeType.setting);
			set.OnStateChanged();
		}

		/// <summary>
		/// Writes a changed value to the server at Path.
		/// </summary>
		public void AcceptChanges()
		{
			if (!changed || path == null) return;
			changed = false;
			serverValue = value;
			set.SetStr(path, value);
		}

		/// <summary>
		/// Goes back to the last server value; the event is raised only when the value changes.
		/// </summary>
		public void RejectChanges()
		{
			bool reverted = (value != serverValue);
			value = serverValue;
			changed = false;
			if (reverted) Raise(ChangeType.reverting);
		}

		public void PollValue()
		{
			Receive(set.Read(path), ChangeType.polling);
		}

		public void PollValue(string path)
		{
			this.path = path;
			PollValue();
		}

		internal void Receive(string text, ChangeType changeType)
		{
			value = serverValue = text;
			changed = false;
			Raise(changeType);
			set.OnStateChanged();
		}

		private void Raise(ChangeType changeType)
		{
			if (ValueChangeEvent != null) ValueChangeEvent(this, new ValueChangeEventArgs(value, changeType));
		}
	}

	public class StringParameterProxy : ParameterProxy
	{
		public string GetValue()
		{
			return value;
		}

		public void SetValue(string text)
		{
			SetText(text);
		}
	}

	public class IntParameterProxy : ParameterProxy
	{
		/// <summary>
		/// 0 until a value is known.
		/// </summary>
		public int GetValue()
		{
			return (value == null) ? 0 : int.Parse(value, CultureInfo.InvariantCulture);
		}
	}

	/// <summary>
	/// A number shown in a NumericUpDown; the user's edits become changed values.
	/// </summary>
	public class GUIDoubleParameter : ParameterProxy
	{
		private NumericUpDown control;
		private bool showing;

		public void Attach(NumericUpDown control)
		{
			this.control = control;
			control.ValueChanged += new EventHandler(ControlValueChanged);
			ValueChangeEvent += new ValueChangeEventHandler(ProxyValueChanged);
		}

		private void ProxyValueChanged(object sender, ValueChangeEventArgs args)
		{
			if (args.changeType == ChangeType.setting || value == null) return;
			showing = true;
			control.Value = decimal.Parse(value, CultureInfo.InvariantCulture);
			showing = false;
		}

		private void ControlValueChanged(object sender, EventArgs e)
		{
			if (!showing) SetText(control.Value.ToString(CultureInfo.InvariantCulture));
		}
	}

	public class ParameterProxySet : IParameterSubscriber
	{
		public class ParameterChangeEventArgs : EventArgs
		{
			public ParameterProxy parameter;

			public ParameterChangeEventArgs(ParameterProxy parameter)
			{
				this.parameter = parameter;
			}
		}

		public delegate void StateChangeEventHandler(object sender, EventArgs e);
		public delegate void ParameterChangeEventHandler(object sender, ParameterChangeEventArgs args);
		/// <summary>
		/// Raised on an edit (SetValue, a control) and on each value read or delivered; marking,
		/// accepting and rejecting leave the caller to update what shows HasChanges.
		/// </summary>
		public event StateChangeEventHandler StateChanged;
		public event ParameterChangeEventHandler ParameterChanged;

		private IParameterServer server;
		private string serverApplication;
		private List<ParameterProxy> parameters = new List<ParameterProxy>();

		public ParameterProxySet(object parameterServer)
		{
			server = (IParameterServer)parameterServer;
		}

		public IEnumerable<ParameterProxy> Parameters
		{
			get { return parameters; }
		}

		public void Add(ParameterProxy parameter)
		{
			parameter.set = this;
			parameters.Add(parameter);
		}

		/// <summary>
		/// Delivers each proxy that has a path its value, in the order added, then the changes
		/// that other writers make to those paths until Terminate.
		/// </summary>
		public void Subscribe(string serverApplication)
		{
			this.serverApplication = serverApplication;
			foreach (ParameterProxy parameter in parameters.ToArray())
			{
				if (parameter.Path == null) continue;
				server.Subscribe(serverApplication, parameter.Path, this);
				parameter.Receive(Read(parameter.Path), ParameterProxy.ChangeType.notifying);
			}
		}

		public void PollValues(string serverApplication)
		{
			this.serverApplication = serverApplication;
			foreach (ParameterProxy parameter in parameters.ToArray())
			{
				if (parameter.Path == null) continue;
				parameter.PollValue();
				if (ParameterChanged != null) ParameterChanged(this, new ParameterChangeEventArgs(parameter));
			}
		}

		public void AcceptChanges()
		{
			foreach (ParameterProxy parameter in parameters.ToArray())
				parameter.AcceptChanges();
		}

		public bool HasChanges()
		{
			return parameters.Exists(p => p.changed);
		}

		/// <summary>
		/// Whether every proxy that has a path holds a value.
		/// </summary>
		public bool IsValid()
		{
			return parameters.TrueForAll(p => p.Path == null || p.value != null);
		}

		public void SetStr(string path, string value)
		{
			server.SetValue(serverApplication, path, value, this);
		}

		public void Terminate()
		{
			server.Unsubscribe(this);
		}

		internal string Read(string path)
		{
			return server.GetValue(serverApplication, path);
		}

		internal void OnStateChanged()
		{
			if (StateChanged != null) StateChanged(this, EventArgs.Empty);
		}

		void IParameterSubscriber.ValueChanged(string serverApplication, string path, string value)
		{
			foreach (ParameterProxy parameter in parameters.ToArray())
			{
				if (parameter.Path == path) parameter.Receive(value, ParameterProxy.ChangeType.notifying);
			}
		}
	}
}
