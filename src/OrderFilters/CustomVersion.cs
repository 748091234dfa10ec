/*
 * Reads the plug-in assembly's name, version and file last-write time once, when the class is
 * first used, and keeps them as static fields.
 */
namespace OrderFilters
{
    using System;
    using System.IO;
    using System.Reflection;

    internal static class CustomVersion
    {
        private static readonly Assembly Assembly = typeof(CustomVersion).Assembly;
        public static readonly string Title = Assembly.GetName().Name;
        public static readonly string Number = Assembly.GetName().Version.ToString();
        public static readonly DateTime Date = File.GetLastWriteTime(Assembly.Location);
    }
}
