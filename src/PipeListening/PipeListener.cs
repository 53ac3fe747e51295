/*
 * Receives text messages from one client at a time on an inbound named pipe and hands each one to
 * the registered DelegateMessage handlers. StartListening opens the pipe and waits asynchronously.
 * OnClientConnected reads the message, dispatches it, closes the pipe and calls StartListening
 * again, so the listener runs as a chain of single connections.
 */
using System;
using System.IO.Pipes;
using System.Runtime.CompilerServices;
using System.Text;

namespace PipeListening
{
    internal class PipeListener
    {
        private DelegateMessage messageReceived;

        private string                   pipeName;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddMessageHandler(DelegateMessage message)
        {
            messageReceived += message;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveMessageHandler(DelegateMessage message)
        {
            messageReceived -= message;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PipeListener(string pipe, DelegateMessage message)
        {
            pipeName = pipe;
            AddMessageHandler(message);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StartListening()
        {
            try
            {
                // Only one server instance of this name is allowed; if creating it fails, the
                // exception is swallowed and no listening starts.
                var pipeServer
                    = new NamedPipeServerStream(pipeName, PipeDirection.In, 1, PipeTransmissionMode.Byte,
                                                PipeOptions.Asynchronous);
                pipeServer.BeginWaitForConnection(OnClientConnected, pipeServer);
            }

            catch (Exception e)
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnClientConnected(IAsyncResult iar)
        {
            try
            {
                var pipeServer = (NamedPipeServerStream) iar.AsyncState;
                pipeServer.EndWaitForConnection(iar);
                var bytes = new byte[10000];
                // A single Read takes at most 10000 bytes per connection.
                pipeServer.Read(bytes, 0, 10000);

                // The whole buffer is decoded, so text without the marker keeps the unused zero
                // bytes as trailing NUL characters. When "aintegr" occurs, everything from its
                // first occurrence on is removed.
                var message = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
                var found = message.IndexOf("aintegr");
                if (found >= 0)
                {
                    message = message.Substring(0, found);
                }
                // This throws if no handler is registered; the catch then drops the message.
                messageReceived(message);

                pipeServer.Close();
                pipeServer = null;

                // Re-arms the listener for the next client.
                StartListening();
            }
            catch (Exception e)
            {
                // A failed message is dropped; the pipe is closed and listening goes on.
                ((NamedPipeServerStream) iar.AsyncState).Close();
                StartListening();
            }
        }
    }
}
