// Stand-in for ParamStg of the maker's common library, which can't be had here: reads and writes
// whole-number values by name in a state storage.
using System;
using Lornevia.CommonAndInterfaces.Interop.StructuredParameterStorage;

namespace Lornevia.CommonAndInterfaces.Utility
{
	public class ParamStg
	{
		private IStructuredParameterStorage2 storage;

		public ParamStg(object storage)
		{
			this.storage = (IStructuredParameterStorage2)storage;
		}

		/// <summary>
		/// The value stored under name, or defaultValue where there is none.
		/// </summary>
		public int GetLongValue(string name, int defaultValue)
		{
			object value = storage.GetValue(name);
			return (value == null) ? defaultValue : Convert.ToInt32(value);
		}

		public void SetLongValue(string name, int value)
		{
			storage.SetValue(name, value);
		}
	}
}
