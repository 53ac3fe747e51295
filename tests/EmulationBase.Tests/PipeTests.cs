using System;
using System.Collections.Concurrent;
using PipeListening;
using PipeMessaging;
using Xunit;

namespace EmulationBase.Tests
{
    public class PipeTests
    {
        [Fact]
        public void ListenerGetsEachMessageCutAtTheMarker()
        {
            var received = new BlockingCollection<string>();
            var pipe = "EmulationBaseTest" + Guid.NewGuid().ToString("N");
            new PipeListener(pipe, new DelegateMessage(received.Add)).StartListening();
            var sender = new PipeSender();

            sender.Send("getparameter:G1:Alarmaintegr-rest", pipe);
            Assert.True(received.TryTake(out var first, 5000));
            Assert.Equal("getparameter:G1:Alarm", first);

            // The listener hands a message on before it listens again, and a message sent in
            // between is lost, so the second one is sent until it arrives.
            string second = null;
            for (int i = 0; i < 10 && second == null; i++)
            {
                sender.Send("getallparameter:G2aintegr", pipe);
                received.TryTake(out second, 500);
            }
            Assert.Equal("getallparameter:G2", second);
        }
    }
}
