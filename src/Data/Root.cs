using UnityEngine;
using PriveLio;
using PriveLio.Context;
using PriveLio.Diagnostics;

namespace Data {
	/// <summary>
	/// Typed root container, declared only through its DataContainer base.
	/// </summary>
	public class Root : DataContainer<Data.Root>  {}
}
