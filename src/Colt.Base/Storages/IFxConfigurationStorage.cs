/*
 * Provides FX symbol amount ranges and signals when they change.
 */
using System;
using System.Collections.Generic;
using TradePlugin.Proxy.Data;

namespace Colt.Base.Storages
{
	public interface IFxConfigurationStorage
	{
		event Action ConfigurationUpdated;
		List<AmountInfo> GetFxSymbols();
	}
}
