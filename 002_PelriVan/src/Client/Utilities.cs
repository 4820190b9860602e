/*
 * Formats an exception chain as plain text for the response's status description.
 */
using System;
using System.Text;

namespace PelriVan.Client
{
    public static class Utilities
    {
        /// <summary>
        /// Null gives an empty string. By default each level, from the outer exception inward, gets
        /// a header, message, source and stack trace; one inner exception gives "Exception:" then
        /// "Inner Exception 1:". With baseExceptionOnly, GetBaseException picks the innermost
        /// exception and only its message and source are written.
        /// </summary>
        public static string GetExceptionDetails(Exception exception, bool baseExceptionOnly = false)
        {
            if (exception == null)
                return string.Empty;

            var currentException = baseExceptionOnly ? exception.GetBaseException() : exception;
            var details = new StringBuilder(128);
            int level = 0;
            while (currentException != null)
            {
                if (!baseExceptionOnly)
                {
                    if (level == 0)
                        details.Append("\nException:\n----------");
                    else
                        details.AppendFormat("\n\nInner Exception {0}:\n-----------------", level);
                }
                details.Append("\nError Message: " + currentException.Message);
                details.Append("\nError Source: " + currentException.Source);
                if (baseExceptionOnly)
                    break;
                details.Append("\nError Stack Trace: " + currentException.StackTrace);
                currentException = currentException.InnerException;
                level++;
            }
            // Every non-null result starts with two newlines and ":.".
            return "\n\n:." + details.ToString();
        }
    }
}
