/*
 * Sends one text message to a named pipe on the local machine without waiting for delivery. Send
 * connects, starts an asynchronous write and returns, and OnWriteCompleted ends the write, flushes
 * and closes the stream.
 */
using System;
using System.IO.Pipes;
using System.Text;
using System.Runtime.CompilerServices;

namespace PipeMessaging
{
    class PipeSender
    {
        /// <summary>Sends a message to a named pipe</summary>
        /// <param name="message">message</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Send(string message, string pipe, int waitMilliseconds=1000)
        {
            NamedPipeClientStream stPipeClient = null;
            try
            {
                // The default waits one second.
                stPipeClient = new NamedPipeClientStream(".", pipe, PipeDirection.Out, PipeOptions.Asynchronous);
                // Connect throws if no server answers within waitMilliseconds; that and any other
                // failure are swallowed after the stream is disposed, so the caller gets no sign
                // of it.
                stPipeClient.Connect(waitMilliseconds);
                var bytes = Encoding.UTF8.GetBytes(message);
                // The stream is passed as the async state so the callback can finish and close it.
                stPipeClient.BeginWrite(bytes, 0, bytes.Length, new AsyncCallback(OnWriteCompleted), stPipeClient);
            }
            catch(Exception e)
            {
                stPipeClient?.Dispose();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnWriteCompleted(IAsyncResult res)
        {
            try
            {
                var stPipeClient = (NamedPipeClientStream) res.AsyncState;
                stPipeClient.EndWrite(res);
                stPipeClient.Flush();
                stPipeClient.Close();
                stPipeClient.Dispose();
            }
            catch (Exception e)
            {
                ((NamedPipeClientStream) res.AsyncState).Dispose();
            }
        }
    }
}
