/*
 * Returns the enum value after the given one in declared order, wrapping from the last value to
 * the first; a value not found also gives the first.
 */
using System.Linq;

namespace Colt.Base.Extensions
{
    static class EnumExtensions
    {
        public static T NextEnum<T>(T en)
        {
            var values = System.Enum.GetValues(typeof(T)).Cast<T>().ToList();
            var index = values.IndexOf(en) + 1;
            return index < values.Count ? values[index] : values[0];
        }
    }
}
