// Stand-in for the interop interfaces of the maker's common library, which can't be had here:
// only the members that this project's code calls or implements.
using System;

namespace Lornevia.CommonAndInterfaces.Interop.HelpManagement
{
	public interface IHelpMgr
	{
		void ShowHelp(object owner, string topic);
	}
}

namespace Lornevia.CommonAndInterfaces.Interop.Parameter2
{
	/// <summary>
	/// Told of a change of a subscribed value.
	/// </summary>
	public interface IParameterSubscriber
	{
		void ValueChanged(string serverApplication, string path, string value);
	}

	/// <summary>
	/// Values by server application and path; GetValue is null where the server has none.
	/// A write notifies the other subscribers of that path, not its writer.
	/// </summary>
	public interface IParameterServer
	{
		string GetValue(string serverApplication, string path);
		void SetValue(string serverApplication, string path, string value, IParameterSubscriber writer);
		void Subscribe(string serverApplication, string path, IParameterSubscriber subscriber);
		void Unsubscribe(IParameterSubscriber subscriber);
	}
}

namespace Lornevia.CommonAndInterfaces.Interop.ComponentManagement
{
	public interface IComponentIntegrator
	{
		Parameter2.IParameterServer ParameterServer { get; }
		HelpManagement.IHelpMgr HelpManager { get; }
	}
}

namespace Lornevia.CommonAndInterfaces.Interop.StructuredParameterStorage
{
	/// <summary>
	/// Named values of a client's state; GetValue is null for a missing name.
	/// </summary>
	public interface IStructuredParameterStorage2
	{
		object GetValue(string name);
		void SetValue(string name, object value);
	}
}

namespace Lornevia.CommonAndInterfaces.Interop.RemoteCommandManagement
{
	public interface IDataSourceObserver
	{
		void NotifyActiveSourceChanged(string bstrServerApplication);
	}
}

namespace Lornevia.CommonAndInterfaces.Interop.MmiManagement
{
	public interface IFormControl
	{
		uint Activate(int lModeless);
	}
}

namespace Lornevia.CommonAndInterfaces.Interop.PersistState
{
	public interface IPersistState
	{
		void LoadState(object pUnkStateContext, bool bPartialLoad, object pIUnkClientsEnum);
		void SaveState(object pUnkStateContext, bool bPartialSave, object pIUnkClientsEnum);
	}
}
