/*
 * Parses and formats the AccessKey|SecretKey text that PostAsync sends in the credentials header.
 */
using System;
using System.Linq;

namespace PelriVan.Client.Objects
{
    public sealed class PelriVanCredentials
    {
        public string AccessKey { get; set; }
        public string SecretKey { get; set; }

        /// <summary>
        /// Throws ArgumentException instead of returning null, so callers get either a full pair or
        /// an exception.
        /// </summary>
        public static PelriVanCredentials Create(string credentialsString)
        {
            PelriVanCredentials pelriVanCredentials = null;
            if (!TryParse(credentialsString, out pelriVanCredentials))
                throw new ArgumentException("Invalid credentials string: AccessKey|SecretKey");
            return pelriVanCredentials;
        }

        public override string ToString()
        {
            return $"{this.AccessKey}|{this.SecretKey}";
        }

        /// <summary>
        /// Examples: "ab|cd" gives keys ab and cd; "ab|" fails on the empty part; "ab" has one
        /// part, so reading index 1 throws and the catch returns false; null also ends in the
        /// catch.
        /// </summary>
        private static bool TryParse(string s, out PelriVanCredentials pelriVanCredentials)
        {
            pelriVanCredentials = null;
            try
            {
                var credentialsAsArray = s.Split('|');
                if (!credentialsAsArray.Any(string.IsNullOrEmpty))
                {
                    pelriVanCredentials = new PelriVanCredentials { AccessKey = credentialsAsArray[0], SecretKey = credentialsAsArray[1] };
                    return true;
                }
            }
            catch { }
            return false;
        }
    }
}
