/*
 * Routes every property change through a per-class NLog logger before handing it to the
 * Prism-style base. Each SetProperty call is logged at debug level with the old and new values,
 * even when the value is unchanged, because the log line comes before the base comparison.
 * SetPropertyWithoutLogging skips the log.
 */
using System.Runtime.CompilerServices;
using Colt.Base.Prism;
using NLog;

namespace Colt.Base.Data
{
    public abstract class BindableBaseExt : BindableBase
    {
        protected readonly Logger Logger;

        protected BindableBaseExt()
        {
            // The logger is named after the runtime type, so each subclass logs under its own
            // class name.
            Logger = LogManager.GetLogger(GetType().Name);
        }

        protected override bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            Logger.Debug("{0}: {1} -> {2}", propertyName, storage, value);
            return base.SetProperty(ref storage, value, propertyName);
        }

        /// <summary>
        /// Use this method when setting properties from UI or something.
        /// </summary>
        protected bool SetPropertyWithoutLogging<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            return base.SetProperty(ref storage, value, propertyName);
        }
    }
}
