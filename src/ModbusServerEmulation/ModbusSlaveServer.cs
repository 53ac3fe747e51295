using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace ModbusServerEmulation
{
	/// <summary>
	/// modbus tcp通訊協定緒理
	/// </summary>
	internal static class ModbusSlaveServer
	{
		public static ManualResetEvent AcceptSignal = new ManualResetEvent(false);
		/// <summary>
		/// Static, so the most recent StartServer call's callback serves every connection.
		/// </summary>
		static Func<EmulationBase.CallbackData, int> callbackToMain_ = null;

		/// <summary>
		/// 受信スレッドのスタート
		/// </summary>
		public static async Task StartServer(Func<EmulationBase.CallbackData, int> callbackToMain, byte[] ipAddress_bytes, int port)
		{
			ModbusSlaveServer.callbackToMain_ = callbackToMain;
			// The listen loop only leaves by exception, so this task completes only by faulting.
			await Task.Run(() => StartListening(ipAddress_bytes, port));
		}

		static void StartListening(byte[] ipAddress_bytes, int port)
		{
			// Establish the local endpoint for the socket.
			IPAddress ipAddress = new IPAddress(ipAddress_bytes);
			IPEndPoint localEndPoint = new IPEndPoint(ipAddress, port);

			// Create a TCP/IP socket.
			Socket listener = new Socket(ipAddress.AddressFamily,
				SocketType.Stream, ProtocolType.Tcp);

			// Bind the socket to the local endpoint and
			// listen for incoming connections.
			try
			{
				listener.Bind(localEndPoint);
				listener.Listen(100);

				while (true)
				{
					// Set the event to nonsignaled state.
					AcceptSignal.Reset();

					// Start an asynchronous socket to listen for connections.
					listener.BeginAccept(
						new AsyncCallback(AcceptCallback),
						listener);

					// Wait until a connection is made before continuing.
					AcceptSignal.WaitOne();
				}

			}
			catch (Exception e)
			{
				Console.WriteLine(e.ToString());
				listener.Close();
				throw;
			}

			
		}

		static void AcceptCallback(IAsyncResult ar)
		{
			// Signal the main thread to continue.
			AcceptSignal.Set();

			// Get the socket that handles the client request.
			Socket listener = (Socket)ar.AsyncState;
			Socket handler = listener.EndAccept(ar);

			// Create the state object.
			EmulationBase.StateObject state = new EmulationBase.StateObject();
			state.workSocket = handler;
			handler.BeginReceive(state.buffer, 0, 1024, 0,
				new AsyncCallback(ReadCallback), state);
		}

		static void ReadCallback(IAsyncResult ar)
		{
			// Retrieve the state object and the handler socket
			// from the asynchronous state object.
			EmulationBase.StateObject state = (EmulationBase.StateObject)ar.AsyncState;
			Socket handler = state.workSocket;

			// Read data from the client socket. A connection the client has reset ends here.
			int bytesRead;
			try
			{
				bytesRead = handler.EndReceive(ar);
			}
			catch (SocketException)
			{
				handler.Close();
				return;
			}

			if (bytesRead > 0)
			{
				// Each receive is parsed as one whole request; split or merged frames fail the
				// length checks.
				Messages.Packet recvPacket = BytesToModBusTCPPacket(state.buffer, bytesRead);
				if (recvPacket == null)
				{
					// Unparseable frames are dropped and the connection keeps receiving.
					handler.BeginReceive(state.buffer, 0, 1024, 0, new AsyncCallback(ReadCallback), state);
					return;
				}
				
				switch (recvPacket.FunctionCode)
				{
					case 3:
					case 4:
						{
							int subBytesCount = 7;
							// Function code, byte count and 2 per register; +1 unit ID for the
							// length field; total adds the 7-byte header. 3 registers: 8, 9, 15.
							int addrCount = 2 + recvPacket.Quantity * 2;
							int followingLength = addrCount + 1;
							int totalCount = subBytesCount + addrCount;
							// Quantity can reach 65535, so the buffer grows past 1024 when needed.
							byte[] bytes = new byte[Math.Max(1024, totalCount)];
							bytes[0] = (byte)((recvPacket.TransactionId & 0xff00) >> 8); //交易碼HIGH
							bytes[1] = (byte)(recvPacket.TransactionId & 0x00ff); //交易碼LOW
							bytes[2] = 0x00; //通訊協定判定
							bytes[3] = 0x00; //通訊協定判定
							bytes[4] = (byte)((followingLength & 0xff00) >> 8); //長度HIGH
							bytes[5] = (byte)(followingLength & 0x00ff); //長度LOW
							bytes[6] = (byte)(recvPacket.UnitId); //設備ID
							bytes[7] = (byte)(recvPacket.FunctionCode); //功能碼
							// Single byte: quantities above 127 wrap this count.
							bytes[8] = (byte)(2 * recvPacket.Quantity); //資料長度(暫存器個數*2)
							for (int i = 0; i < recvPacket.Quantity; i++)
							{
								var command = new EmulationBase.CallbackData()
								{
									command = EmulationBase.CallbackCommand.read,
									address = recvPacket.StartAddress + i,
									value = 0
								};
								// One callback per register; only the low 16 bits of the result
								// are sent.
								int recvValue = callbackToMain_(command);
								bytes[9 + 2 * i] = (byte)((recvValue & 0xff00) >> 8); //資料內容HIGH
								bytes[10 + 2 * i] = (byte)(recvValue & 0x00ff); //資料內容LOW
							}
							handler.BeginSend(bytes, 0, totalCount, 0,
								new AsyncCallback(SendCallback), handler);

							// The next receive is posted without waiting for the send to finish.
							handler.BeginReceive(state.buffer, 0, 1024, 0,
								new AsyncCallback(ReadCallback), state);
						}
						break;

					case 6:
					case 16:
						{
							byte[] bytes = new byte[1024];
							int writeAddr = recvPacket.StartAddress;
							// Values go to consecutive addresses; function 6 carries a single
							// value.
							foreach (int val in recvPacket.Values)
							{
								var command = new EmulationBase.CallbackData()
								{
									command = EmulationBase.CallbackCommand.write,
									address = writeAddr,
									value = val
								};
								callbackToMain_(command);
								writeAddr++;
							}
							int subBytesCount = 7;
							int dataCount = 5;
							int followingLength = dataCount + 1;
							int totalCount = subBytesCount + dataCount;
							bytes[0] = (byte)((recvPacket.TransactionId & 0xff00) >> 8); //交易碼HIGH
							bytes[1] = (byte)(recvPacket.TransactionId & 0x00ff); //交易碼LOW
							bytes[2] = 0x00; //通訊協定判定
							bytes[3] = 0x00; //通訊協定判定
							bytes[4] = (byte)((followingLength & 0xff00) >> 8); //長度HIGH
							bytes[5] = (byte)(followingLength & 0x00ff); //長度LOW
							bytes[6] = (byte)(recvPacket.UnitId); //設備ID
							bytes[7] = (byte)(recvPacket.FunctionCode); //功能碼
							bytes[8] = (byte)((recvPacket.StartAddress & 0xff00) >> 8); //暫存器HIGH
							bytes[9] = (byte)(recvPacket.StartAddress & 0x00ff); //暫存器LOW
							// For function 6, Quantity holds the written value, so this echoes it.
							bytes[10] = (byte)((recvPacket.Quantity & 0xff00) >> 8); //賦值HIGH
							bytes[11] = (byte)(recvPacket.Quantity & 0x00ff); //賦值LOW
							handler.BeginSend(bytes, 0, totalCount, 0,
								new AsyncCallback(SendCallback), handler);

							handler.BeginReceive(state.buffer, 0, 1024, 0,
								new AsyncCallback(ReadCallback), state);
						}
						break;

					default:
						// Unsupported function codes get no reply, but the connection stays open.
						handler.BeginReceive(state.buffer, 0, 1024, 0,
							new AsyncCallback(ReadCallback), state);
						break;
				}


			}
			else
			{
				// Zero bytes means the client closed its side.
				handler.Close();
			}
		}

		static void SendCallback(IAsyncResult ar)
		{
			try
			{
				// Retrieve the socket from the state object.
				Socket handler = (Socket)ar.AsyncState;

				// Complete sending the data to the remote device.
				handler.EndSend(ar);

			}
			catch (Exception e)
			{
				Console.WriteLine(e.ToString());
			}
		}

		static Messages.Packet BytesToModBusTCPPacket(byte[] bytes, int bytes_count)
		{
			Messages.Packet packet = null;
			// Frames under 8 bytes yield null; function 5 and unknown codes return only header
			// fields.
			if (bytes_count >= 8)
			{
				packet = new Messages.Packet();

				packet.TransactionId = bytes[0] * 256 + bytes[1];
				if (bytes[2] != 0x00) return null;
				if (bytes[3] != 0x00) return null;
				packet.UnitId = bytes[6];
				packet.FunctionCode = bytes[7];
				switch (packet.FunctionCode)
				{
					case 3:
					case 4:
						// A read request is exactly 12 bytes.
						if (bytes_count != 12) return null;
						packet.StartAddress = bytes[8] * 256 + bytes[9];
						packet.Quantity = bytes[10] * 256 + bytes[11];
						break;

					case 6:
						if (bytes_count != 12) return null;
						packet.StartAddress = bytes[8] * 256 + bytes[9];
						// The reply echoes the written value from Quantity's place.
						packet.Quantity = bytes[10] * 256 + bytes[11];
						packet.Values.Add(bytes[10] * 256 + bytes[11]);
						break;

					case 16:
						// 13 fixed bytes plus at least one register.
						if (bytes_count < 15) return null;
						packet.StartAddress = bytes[8] * 256 + bytes[9];
						packet.Quantity = bytes[10] * 256 + bytes[11];
						// The byte count at offset 12 is not read; Quantity alone sets how many
						// values are taken.
						if (bytes_count < 13 + 2 * packet.Quantity) return null;
						for (int i = 0; i < packet.Quantity; i++)
						{
							packet.Values.Add(bytes[13 + 2 * i] * 256 + bytes[14 + 2 * i]);
						}
						break;

					case 5:
					default:
						break;
						
				}
			}
			return packet;

		}
	}
}
