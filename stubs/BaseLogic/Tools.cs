// Stand-in for a tool of the maker's shared garvoVo.BaseLogic library, which this product uses but does not ship.
using System;
using System.Collections.Generic;

namespace garvoVo.BaseLogic.Tools
{
	/// <summary>
	/// Dispatch on the runtime type of an object: Switch calls the action registered for exactly that type.
	/// An object of a type with no Case is ignored.
	/// </summary>
	public class TypeSwitch
	{
		private readonly Dictionary<Type, Action<object>> cases = new Dictionary<Type, Action<object>>();

		public TypeSwitch Case<T>(Action<T> action)
		{
			cases[typeof(T)] = x => action((T)x);
			return this;
		}

		public void Switch(object x)
		{
			Action<object> action;
			if (x != null && cases.TryGetValue(x.GetType(), out action))
			{
				action(x);
			}
		}
	}
}
