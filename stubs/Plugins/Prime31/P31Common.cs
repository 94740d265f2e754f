// Stand-in for the Prime31 plugin common code (P31RestKit, P31Error, Utils): just the shared types the Facebook and Twitter stand-ins use.
using System;

namespace P31RestKit
{
    // The game imports this namespace in ten files without using anything from it; a namespace
    // without a type is not in the built assembly, so it holds this one.
    internal static class P31RestKitPlaceholder { }
}

namespace Prime31
{
    /// <summary>An error reported by a Prime31 plugin.</summary>
    public class P31Error
    {
        public string message;

        public P31Error(string message) { this.message = message; }
        public override string ToString() { return "P31Error: " + message; }
    }

    public enum HTTPVerb { GET }

    public static class Utils
    {
        /// <summary>Prints an object (dictionaries and lists through their JSON form) on the console.</summary>
        public static void logObject(object obj)
        {
            string text = obj as string;
            if (text == null && obj != null)
            {
                try { text = MiniJSON.Json.Serialize(obj); } catch (Exception) { text = obj.ToString(); }
            }
            Console.WriteLine(text ?? "null");
        }
    }
}
