/*
 * Checks that AuthmanLiteReady reports an error carrying the given code and message for a non-zero
 * code, and no error for code 0.
 */
using AuthmanLite;
using Xunit;

namespace WebModules.Tests
{
    public class EventBusAMLTests
    {
        [Fact]
        public void AuthmanLiteReady_CarriesTheErrorOnlyWhenTheCodeIsNotZero()
        {
            var eventBus = new EventBusAML();
            AuthmanLiteReadyEventArgs received = null;
            eventBus.AuthmanLiteReadyEvent += (sender, args) => received = args;

            eventBus.AuthmanLiteReady(50, "Orphan processes");
            Assert.Equal(50, received.Error.ErrorCode);
            Assert.Equal("Orphan processes", received.Error.ErrorMessage);

            // The handler overwrites received, so this assertion sees only the second call.
            eventBus.AuthmanLiteReady(0, string.Empty);
            Assert.Null(received.Error);
        }
    }
}
