/*
 * Checks that the licence check refuses each embedded licence resource with its own message,
 * calling Init with a fresh activity each time.
 */
using System.Reflection;
using Android.App;
using UXDivers.Norvivo.Shared;
using Xunit;

namespace JALBELIO.Tests
{
    public class LicenseTests
    {
        /// <summary>
        /// Runs Init on a resource embedded in this test assembly and returns the exception's
        /// message; the test fails if Init does not throw LicenseException.
        /// </summary>
        static string Refusal(string resourceName)
        {
            var activity = new Activity { Title = "JALBELIO" };
            return Assert.Throws<LicenseException>(() => License.Init(activity, typeof(LicenseTests).Assembly, resourceName)).Message;
        }

        [Fact]
        public void Init_refuses_every_licence_with_its_reason()
        {
            Assert.Equal("Error reading license.", Refusal("missing.lic"));
            Assert.Equal("License is empty", Refusal("empty.lic"));
            Assert.Equal("Internal license validation error.", Refusal("malformed.lic"));
            // Last: a signature failure blocks every later validation in the process.
            Assert.Equal("Invalid licence file.", Refusal("unsigned.lic"));
            Assert.Equal("Multiple validations not allowed.", Refusal("unsigned.lic"));
        }
    }
}
