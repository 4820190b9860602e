/*
 * Converts a .NET exception into a serializable tree: type, message, source, parsed stack trace
 * and a nested InnerError for each inner exception. The parameterless constructor serves
 * deserialization, and the exception constructor builds the tree recursively.
 * GetFirstExceptionMessage walks the tree to its innermost entry to get a subject line.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace PelriVan.Client.Objects
{
    public class PelriVanException
    {
        public string ExceptionType { get; set; }

        public string Message { get; set; }

        public int HResult { get; set; }

        public string Source { get; set; }

        public string HelpLink { get; set; }

        public PelriVanException InnerError { get; set; }

        public PelriVanStackTraceLine[] StackTrace { get; set; }


        public PelriVanException()
        { }

        /// <summary>
        /// A null exception leaves every property at its default. Message puts the short type name
        /// first, e.g. "ArgumentException: bad value".
        /// </summary>
        public PelriVanException(Exception exception)
        {
            if (exception != null)
            {
                var exceptionType = exception.GetType();

                this.Message = $"{exceptionType.Name}: {exception.Message}";
                this.ExceptionType = exceptionType.FullName;
                this.Source = exception.Source;

                this.StackTrace = ParseStackTrace(exception.StackTrace);

                if (exception.InnerException != null)
                    this.InnerError = new PelriVanException(exception.InnerException);
            }
        }

        /// <summary>
        /// Returns the innermost message, not the outermost. If that innermost entry has no
        /// message, or the argument is null, "Unexpected Error" is returned.
        /// </summary>
        public static string GetFirstExceptionMessage(PelriVanException exception)
        {
            var defaultErrorMessage = "Unexpected Error";
            if (exception != null)
            { 
                if (exception.InnerError == null)
                {
                    if (!string.IsNullOrEmpty(exception.Message))
                        return exception.Message;
                    return defaultErrorMessage;
                }
                return GetFirstExceptionMessage(exception.InnerError);
            }
            return defaultErrorMessage;
        }

        /// <summary>
        /// A missing or whitespace trace, as on an exception that was never thrown, gives null
        /// rather than an empty array.
        /// </summary>
        private PelriVanStackTraceLine[] ParseStackTrace(string stackTrace)
        {
            // for stack trace syntax see: https://msdn.microsoft.com/en-us/library/system.diagnostics.stacktrace
            if (string.IsNullOrWhiteSpace(stackTrace))
            {
                return null;
            }

            // Every group is optional, so the pattern also matches empty text between lines, and
            // the matched flag below discards those matches. A file is captured only when its path
            // starts with a drive letter and colon.
            string expression = @"(at\s(?<method>[^(]*\(\S*\s?\S*\))?)?(( ?\S*) in (?<file>\S:[^:|^\s]*))?(:(line)?(?<line>\d*))?"; 
            MatchCollection matches = new Regex(expression, RegexOptions.Multiline).Matches(stackTrace);

            List<PelriVanStackTraceLine> stackTraceLines = new List<PelriVanStackTraceLine>();
            foreach (Match match in matches)
            {
                bool matched = false;
                PelriVanStackTraceLine pelriVanStackTraceLine = new PelriVanStackTraceLine();

                if (match.Groups["method"].Success)
                {
                    matched = true;
                    var method = match.Groups["method"].Value;
                    pelriVanStackTraceLine.MethodName = Regex.Match(method, @"\.([^.]*\(.*$)").Groups[1].Value;
                    // Removing the method text leaves the class name with its trailing dot.
                    pelriVanStackTraceLine.ClassName = method.Replace(pelriVanStackTraceLine.MethodName, "");
                }

                if (match.Groups["file"].Success)
                {
                    matched = true;
                    pelriVanStackTraceLine.FileName = match.Groups["file"].Value;
                }

                int lineNumber;
                // When only a colon matched, the line group is empty, so TryParse fails and it
                // does not count as a match.
                if (match.Groups["line"].Success && int.TryParse(match.Groups["line"].Value, out lineNumber))
                {
                    matched = true;
                    pelriVanStackTraceLine.LineNumber = lineNumber;
                }

                if (matched)
                {
                    stackTraceLines.Add(pelriVanStackTraceLine);
                }
            }

            return stackTraceLines.ToArray();
        }
    }
}
