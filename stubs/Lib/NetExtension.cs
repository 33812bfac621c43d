// Stand-in for the maker's Lib.NetExtension library, which can't be had here: only the members
// that the connector calls.
using System.Collections;

namespace Lib.NetExtension.Extensions
{
    public static class ObjectExtensions
    {
        public static T GetValueOrThrow<T>(this T? value) where T : class
            => value ?? throw new ArgumentNullException(nameof(value));

        public static bool InSet<T>(this T value, params T[] set) => set.Contains(value);
    }

    public static class EnumerableExtensions
    {
        public static IEnumerable<T[]> SplitBy<T>(this IEnumerable<T> source, int size) => source.Chunk(size);

        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
            {
                action(item);
            }
        }

        public static void AddRange<T>(this ICollection<T> target, IEnumerable<T> items) => items.ForEach(target.Add);

        public static IEnumerable<T> Enumerate<T>(this IEnumerable source) => source.Cast<T>();
    }

    public static class DateTimeExtensions
    {
        /// <summary>
        /// The wall-clock time in the zone; an unspecified kind counts as local time.
        /// </summary>
        public static DateTime ToDateTimeOfTimeZone(this DateTime value, TimeZoneInfo zone) => TimeZoneInfo.ConvertTime(value, zone);
    }
}

namespace Lib.NetExtension.Helpers
{
    public static class TimeZoneInfoHelper
    {
        public static TimeZoneInfo RussianStandardTime { get; } = TimeZoneInfo.FindSystemTimeZoneById("Europe/Moscow");
    }

    public static class TaskObserver
    {
        public static Task<T> Run<T>(Func<T> function) => Task.Run(function);
    }
}

namespace Lib.NetExtension.Misc
{
    /// <summary>
    /// A value that is only reached under its lock.
    /// </summary>
    public class LockableBag<T>(T value)
    {
        private readonly object _lock = new();

        public void Execute(Action<T> action)
        {
            lock (_lock)
            {
                action(value);
            }
        }

        public TResult Execute<TResult>(Func<T, TResult> function)
        {
            lock (_lock)
            {
                return function(value);
            }
        }
    }

    public record Range<T>(T Min, T Max);
}

namespace Lib.NetExtension.Serialization
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class UsedBySerializerAttribute : Attribute;
}

namespace Lib.NetExtension.Attributes.Code
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExportedTypeAttribute : Attribute;
}
