/*
 * Checks that PelriVanCredentials.Create splits a pipe-joined string into AccessKey and SecretKey,
 * that ToString joins them back, and that input with no pipe, an empty secret part or null throws
 * ArgumentException.
 */
using System;
using PelriVan.Client.Objects;
using Xunit;

namespace JALBELIO.Tests
{
    public class PelriVanTests
    {
        [Fact]
        public void Credentials_need_both_parts()
        {
            var credentials = PelriVanCredentials.Create("access|secret");
            Assert.Equal("access", credentials.AccessKey);
            Assert.Equal("secret", credentials.SecretKey);
            Assert.Equal("access|secret", credentials.ToString());

            Assert.Throws<ArgumentException>(() => PelriVanCredentials.Create("YOUR_PELRIVAN_CREDENTIALS"));
            Assert.Throws<ArgumentException>(() => PelriVanCredentials.Create("access|"));
            Assert.Throws<ArgumentException>(() => PelriVanCredentials.Create(null));
        }
    }
}
