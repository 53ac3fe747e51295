using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using EmulationBase;
using ModbusClientLibrary;
using ModbusServerEmulation;
using Xunit;

namespace EmulationBase.Tests
{
    public class ModbusTests
    {
        static readonly ConcurrentQueue<CallbackData> calls = new ConcurrentQueue<CallbackData>();
        static readonly int port = StartServer();

        // The server keeps one callback for the process, so one server serves every test here.
        static int StartServer()
        {
            // The accept loop blocks a pool thread for good; enough threads stay for the socket
            // and pipe callbacks of every test.
            ThreadPool.GetMinThreads(out int workers, out int ports);
            ThreadPool.SetMinThreads(Math.Max(workers, 8), Math.Max(ports, 8));
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int freePort = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            ModbusSlaveServer.StartServer(data => { calls.Enqueue(data); return data.address * 3 + 1; }, new byte[] { 127, 0, 0, 1 }, freePort);
            return freePort;
        }

        static TcpClient Connect()
        {
            for (int i = 0; ; i++)
            {
                try { return new TcpClient("127.0.0.1", port); }
                catch (SocketException) when (i < 50) { Thread.Sleep(100); }
            }
        }

        [Fact]
        public void ReadsAndWritesHoldingRegistersThroughTheCallback()
        {
            Connect().Close();
            ModbusMaster.Connect("127.0.0.1", port);
            try
            {
                while (calls.TryDequeue(out _)) { }
                var read = ModbusMaster.ReadHoldingRegisters(1, 10, 3);
                // The reply is read right after the request, before the server has answered.
                var answer = ModbusMaster.ReceiveRegisterValues(read);
                Assert.NotNull(answer);
                Assert.Equal(new List<int> { 31, 34, 37 }, answer.Values);
                Assert.Equal(new[] { 10, 11, 12 }, calls.Select(c => c.address));
                Assert.All(calls, c => Assert.Equal(CallbackCommand.read, c.command));

                while (calls.TryDequeue(out _)) { }
                var write = ModbusMaster.WriteMultipleRegisters(1, 200, new List<int> { 7, 65535 }, 2);
                Assert.NotNull(ModbusMaster.ValidateWriteResponse(write));
                Assert.Equal(new[] { (200, 7), (201, 65535) }, calls.Select(c => (c.address, c.value)));
                Assert.All(calls, c => Assert.Equal(CallbackCommand.write, c.command));
            }
            finally
            {
                ModbusMaster.Disconnect();
            }
        }

        [Fact]
        public void IgnoresAFrameWithAnotherProtocolAndAnswersTheNext()
        {
            using var client = Connect();
            var stream = client.GetStream();
            stream.ReadTimeout = 5000;
            var reply = new byte[64];
            // A first answered request makes sure the server is reading this connection, so the
            // frames below arrive one at a time.
            stream.Write(new byte[] { 0, 1, 0, 0, 0, 6, 1, 3, 0, 5, 0, 1 });
            Assert.Equal(11, stream.Read(reply, 0, reply.Length));
            // read 1 register at address 5: transaction 0x0102 with protocol id 1, then 0x0304 with 0
            stream.Write(new byte[] { 1, 2, 0, 1, 0, 6, 1, 3, 0, 5, 0, 1 });
            Thread.Sleep(300);
            stream.Write(new byte[] { 3, 4, 0, 0, 0, 6, 1, 3, 0, 5, 0, 1 });
            int count = stream.Read(reply, 0, reply.Length);
            Assert.Equal(new byte[] { 3, 4, 0, 0, 0, 5, 1, 3, 2, 0, 16 }, reply.Take(count));
        }

        [Fact]
        public void EchoesASingleRegisterWrite()
        {
            using var client = Connect();
            var stream = client.GetStream();
            stream.ReadTimeout = 5000;
            // write 0x1234 into register 7
            var request = new byte[] { 0, 9, 0, 0, 0, 6, 1, 6, 0, 7, 0x12, 0x34 };
            stream.Write(request);
            var reply = new byte[64];
            Assert.Equal(request, reply.Take(stream.Read(reply, 0, reply.Length)));
        }

        [Fact]
        public void ServesOnAfterAClientResetsItsConnection()
        {
            var dropped = Connect();
            // A zero linger time makes Close reset the connection while the server waits for data.
            dropped.Client.LingerState = new LingerOption(true, 0);
            Thread.Sleep(200);
            dropped.Client.Close();
            Thread.Sleep(200);

            using var client = Connect();
            var stream = client.GetStream();
            stream.ReadTimeout = 5000;
            stream.Write(new byte[] { 0, 1, 0, 0, 0, 6, 1, 3, 0, 5, 0, 1 });
            var reply = new byte[64];
            Assert.Equal(11, stream.Read(reply, 0, reply.Length));
        }
    }
}
