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

            sender.Send("getallparameter:G2aintegr", pipe);
            Assert.True(received.TryTake(out var second, 5000));
            Assert.Equal("getallparameter:G2", second);
        }
    }
}
