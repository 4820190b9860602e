namespace PelriVan.Client.Objects
{
    public class PelriVanStackTraceLine
    {
        public int LineNumber { get; set; }

        public string ClassName { get; set; }

        public string FileName { get; set; }

        public string MethodName { get; set; }

        /// <summary>
        /// Rebuilds a trace line; ClassName keeps its trailing dot, e.g. " at Ns.Cls..in M() C:\a.cs:line 12".
        /// </summary>
        public string StackTrace => $@" at {this.ClassName}.{InMethod} {this.FileName}{Line}";

        /// <summary>
        /// Line 0 is treated as unknown and produces no suffix.
        /// </summary>
        public string Line => LineNumber == default(int) ? null : $@":line {LineNumber}";

        public string InMethod => string.IsNullOrEmpty(MethodName) ? null : $@"in {MethodName}";
    }
}
