/*
 * Holds current settings and announces each replacement through an event.
 */
using System;
using Colt.Base.Data;

namespace Colt.Base.Models
{
	public interface ISettingsModel
	{
		event Action<Settings> Updated;
		Settings Settings { get; set; }
	}
}
