// Stand-in for the SeldeLia.DevKit framework (Core), which can't be had here: only what the blogging module uses.
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reflection;

namespace SeldeLia.DevKit.Core.Helpers
{
    public enum SortOrder
    {
        Ascending,
        Descending
    }

    /// <summary>
    /// Options a host may pass with a query; the blogging module reads none.
    /// </summary>
    public class QueryOptions
    {
    }

    public class CommandResult
    {
        public string Message { get; private init; } = string.Empty;
        public string Id { get; private init; } = string.Empty;

        public static CommandResult Create(string message = "", string id = "") => new() { Message = message, Id = id };
    }

    /// <summary>
    /// The value of a call, or the message of the domain or application error that refused it.
    /// </summary>
    public class Result<T>
    {
        public bool IsSuccess { get; private init; }
        public T? Value { get; private init; }
        public string Message { get; private init; } = string.Empty;

        public static Result<T> Success(T value) => new() { IsSuccess = true, Value = value };
        public static Result<T> Failure(string message) => new() { Message = message };
    }
}

namespace SeldeLia.DevKit.Core.Extensions
{
    public static class StringExtensions
    {
        public static bool IsNullOrEmptyOrWhiteSpace([NotNullWhen(false)] this string? value) => string.IsNullOrWhiteSpace(value);
    }

    public static class DateTimeExtensions
    {
        /// <summary>
        /// A short date such as "Mar 5"; the year is added when the range spans more than one year.
        /// </summary>
        public static string ToShortDateString(this DateTime date, DateTime from, DateTime to)
            => date.ToString(from.Year == to.Year ? "MMM d" : "MMM d, yyyy", CultureInfo.InvariantCulture);
    }
}

namespace SeldeLia.DevKit.Core.Exceptions
{
    using SeldeLia.DevKit.Core.Resources;

    /// <summary>
    /// A value formatted into an error message in place of {0}, {1}, ...
    /// </summary>
    public class MessagePlaceholder
    {
        private MessagePlaceholder(string text) => Text = text;

        public string Text { get; }

        /// <summary>
        /// The placeholder's text is the resource stored under key in resourceType.
        /// </summary>
        public static MessagePlaceholder CreateResource(string key, Type resourceType) => new(ResourceText.Get(key, resourceType));
    }
}

namespace SeldeLia.DevKit.Core.Resources
{
    using SeldeLia.DevKit.Core.Exceptions;

    public static class CoreResource
    {
        public static string Required => "{0} is required.";
        public static string Concurrency_Conflict => "The record was changed by someone else. Reload it and try again.";
    }

    /// <summary>
    /// Reads a text from a resource class (a static string property per key, as resx Designer classes have).
    /// </summary>
    internal static class ResourceText
    {
        internal static string Get(string key, Type resourceType)
            => resourceType.GetProperty(key, BindingFlags.Public | BindingFlags.Static)?.GetValue(null) as string ?? key;

        internal static string Format(string key, Type resourceType, IEnumerable<MessagePlaceholder>? placeholders)
            => string.Format(Get(key, resourceType), (placeholders ?? []).Select(p => (object)p.Text).ToArray());
    }
}
