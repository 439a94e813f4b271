/*
 * Source of events announcing which symbol was selected, by name.
 */
using System;

namespace Colt.Base.Hooking
{
	public interface ISymbolSpy
	{
		event Action<string> SymbolSelected;
	}
}
