/*
 * Starts a PipeListener on its own pipe, sends messages with PipeSender and checks what the
 * handler gets. The handler adds each message to a BlockingCollection, which the test thread reads
 * with a timeout, so a lost message fails the test instead of hanging it.
 */
using System;
using System.Collections.Concurrent;
using PipeListening;
using PipeMessaging;
using Xunit;

namespace EmulationBase.Tests
{
    public class PipeTests
    {
        // The listener hands a message on before it listens again, and a message sent in between
        // is lost, so a message that follows another is sent until it arrives.
        static string SendUntilReceived(string message, string pipe, BlockingCollection<string> received)
        {
            string next = null;
            // Makes up to ten sends with half a second's wait each; if none arrives, the result
            // stays null and the caller's assertion fails.
            for (int i = 0; i < 10 && next == null; i++)
            {
                new PipeSender().Send(message, pipe);
                received.TryTake(out next, 500);
            }
            return next;
        }

        [Fact]
        public void ListenerGetsEachMessageCutAtTheMarker()
        {
            var received = new BlockingCollection<string>();
            // The "N" format gives the GUID's 32 hex digits without hyphens, so each run uses a
            // pipe of its own.
            var pipe = "EmulationBaseTest" + Guid.NewGuid().ToString("N");
            new PipeListener(pipe, new DelegateMessage(received.Add)).StartListening();

            new PipeSender().Send("getparameter:G1:Alarmaintegr-rest", pipe);
            Assert.True(received.TryTake(out var first, 5000));
            Assert.Equal("getparameter:G1:Alarm", first);

            Assert.Equal("getallparameter:G2", SendUntilReceived("getallparameter:G2aintegr", pipe, received));
        }

        [Fact]
        public void ListensOnAfterAHandlerFails()
        {
            var received = new BlockingCollection<string>();
            var pipe = "EmulationBaseTest" + Guid.NewGuid().ToString("N");
            new PipeListener(pipe, new DelegateMessage(m =>
            {
                // "unknownaintegr" reaches the handler as "unknown" and throws here; the later
                // message still arriving shows that the listener survives the exception.
                if (m == "unknown") throw new InvalidOperationException(m);
                received.Add(m);
            })).StartListening();

            new PipeSender().Send("unknownaintegr", pipe);
            Assert.Equal("getparameter:G1:Alarm", SendUntilReceived("getparameter:G1:Alarmaintegr", pipe, received));
        }
    }
}
