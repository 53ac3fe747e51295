using System;
using System.IO.Pipes;
using System.Text;
using System.Runtime.CompilerServices;

namespace PipeMessaging
{
    /// <summary>
    /// Sends one message per connection over a named pipe on the local machine.
    /// </summary>
    class PipeSender
    {
        /// <summary>Sends a message to a named pipe</summary>
        /// <param name="m">message</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Send(string m, string pipe, int waitSec=1000)
        {
            NamedPipeClientStream stPipeClient = null;
            try
            {
                // waitSec is passed to Connect as milliseconds, so the default waits one second.
                stPipeClient = new NamedPipeClientStream(".", pipe, PipeDirection.Out, PipeOptions.Asynchronous);
                // If no server connects within the timeout, the exception is swallowed and the
                // message is dropped.
                stPipeClient.Connect(waitSec);
                var bytes = Encoding.UTF8.GetBytes(m);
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
                // The write callback owns the stream and closes it once the write completes.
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
