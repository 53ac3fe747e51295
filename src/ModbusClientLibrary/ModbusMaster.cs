/*
 * Sends Modbus TCP requests and reads their replies over one static TcpClient connection that
 * every call shares, so Connect must run first. ReadHoldingRegisters and WriteMultipleRegisters
 * take a new transaction ID, encode the frame through Write and return the sent packet. The caller
 * then passes that packet to ReceiveRegisterValues or ValidateWriteResponse, which read one reply
 * and accept it only if its length and transaction ID match.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;

namespace ModbusClientLibrary
{
	/// <summary>
	/// モジュールバスTCPの通信ヘルパー
	/// </summary>
	internal static class ModbusMaster
	{
		static ushort transaction_number = 0;
		static TcpClient Client = null;
		static NetworkStream networkStream = null;

		/// <summary>
		/// ホスト名とポートを指定して、リモートのTCP/IPホストへの接続を開始する
		/// </summary>
		public static void Connect(string hostname, int servicePort)
		{
			Client?.Close();
			Client = new TcpClient(hostname, servicePort);
			networkStream = Client.GetStream();
		}


		public static void Disconnect()
		{
			networkStream.Close();
			Client.Close();
			Client = null;
		}

		public static Messages.Packet ReadHoldingRegisters(int address, int offset, int len)
		{
			transaction_number++;
			Messages.Packet packet = new Messages.Packet()
			{
				TransactionId = transaction_number,
				UnitId = address,
				FunctionCode = 0x03,
				StartAddress = offset,
				Quantity = len
			};

			Write(packet);
			return packet;
		}

		public static Messages.Packet ReceiveRegisterValues(Messages.Packet sendPacket)
		{
			byte[] recvBytes;
			int recvBytesCount = BusTCPRead(out recvBytes);
			// A reply is 9 header bytes (7 MBAP, function code, byte count) plus 2 per register,
			// so Quantity 3 needs 15 bytes; any other length, such as a short exception reply,
			// yields null.
			if (recvBytesCount == 9 + 2 * sendPacket.Quantity)
			{
				if ((recvBytes[0] * 256 + recvBytes[1]) == sendPacket.TransactionId)
				{
					List<int> ll = new List<int>();
					for (int i = 0; i < sendPacket.Quantity; i++)
					{
						// Registers arrive high byte first: 0x01, 0x2C gives 300.
						ll.Add((recvBytes[9 + 2 * i]) * 256 + recvBytes[10 + 2 * i]);
					}
					sendPacket.Values = ll;
					return sendPacket;
				}
			}
			return null;
		}

		public static Messages.Packet WriteMultipleRegisters(int address, int offset, List<int> data, int len)
		{
			transaction_number++;
			Messages.Packet packet = new Messages.Packet()
			{
				TransactionId = transaction_number,
				UnitId = address,
				FunctionCode = 0x10,
				StartAddress = offset,
				Quantity = len,
				Values = data
			};
			Write(packet);

			return packet;
		}

		public static Messages.Packet ValidateWriteResponse(Messages.Packet sendPacket)
		{
			byte[] recvBytes;
			int readBytesCount = BusTCPRead(out recvBytes);
			// A write reply holds the 7-byte header, function code, start address and quantity, 12
			// bytes in all.
			if (readBytesCount == 12)
			{
				if ((recvBytes[0] * 256 + recvBytes[1]) == sendPacket.TransactionId)
				{
					return sendPacket;
				}
			}
			return null;
		}

		static void Write(Messages.Packet e)
		{
			byte[] bytes = new byte[1024];
			int count = 0;
			switch (e.FunctionCode)
			{
				case 0x03:
					int dataCount = 5;
					// The length field counts the unit ID plus the 5 PDU bytes (function code,
					// address, quantity), so it is 6.
					int followingLength = dataCount + 1;

					bytes[0] = (byte)((e.TransactionId & 0xff00) >> 8); //交易碼H	
					bytes[1] = (byte)(e.TransactionId & 0x00ff); //交易碼L
					bytes[2] = 0x00;
					bytes[3] = 0x00; //送信プロトコルは固定値0
					bytes[4] = (byte)((followingLength & 0xff00) >> 8); //後続データ長H
					bytes[5] = (byte)(followingLength & 0x00ff); //後続データ長L
					bytes[6] = (byte)(e.UnitId); //設備ID
					bytes[7] = (byte)(e.FunctionCode); //機能コード 読取
					bytes[8] = (byte)((e.StartAddress & 0xff00) >> 8); //レジスタアドレスH
					bytes[9] = (byte)(e.StartAddress & 0x00ff); //レジスタアドレスL
					bytes[10] = (byte)((e.Quantity & 0xff00) >> 8); //読取レジスタ個数(H)
					bytes[11] = (byte)(e.Quantity & 0x00ff); //読取レジスタ個数(L)
					count = 12;

					break;


				case 0x10:
					// Function code, address, quantity and byte count take 6 bytes and the unit ID
					// 1 more; with 2 values the length field is 11 and the frame is 17 bytes.
					int pduLength = 6 + 2 * e.Values.Count();
					int TotalLength = pduLength + 1;
					bytes[0] = (byte)((e.TransactionId & 0xff00) >> 8); //交易碼H	
					bytes[1] = (byte)(e.TransactionId & 0x00ff); //交易碼L
					bytes[2] = 0x00;
					bytes[3] = 0x00; //送信プロトコルは固定値0
					bytes[4] = (byte)((TotalLength & 0xff00) >> 8); //後続データ長H
					bytes[5] = (byte)(TotalLength & 0x00ff); //後続データ長L
					bytes[6] = (byte)(e.UnitId); //設備ID
					bytes[7] = (byte)(e.FunctionCode); //機能コード 書込
					bytes[8] = (byte)((e.StartAddress & 0xff00) >> 8); //レジスタアドレス
					bytes[9] = (byte)(e.StartAddress & 0x00ff); //レジスタアドレス
					bytes[10] = (byte)((e.Quantity & 0xff00) >> 8); //レジスタ数
					bytes[11] = (byte)(e.Quantity & 0x00ff); //レジスタ数
					// Byte count and register count come from Quantity while the payload comes
					// from Values, so the two must agree.
					bytes[12] = (byte)(2 * e.Quantity); //レジスタのデータ長
					int pointer = 0;
					foreach (int val in e.Values)
					{
						bytes[13 + pointer] = (byte)((val & 0xff00) >> 8);
						bytes[13 + pointer + 1] = (byte)(val & 0x00ff);
						pointer += 2;
					}
					count = 13 + 2 * e.Values.Count();
					break;

				// Any other function code leaves count at 0, so nothing is written.
				default:
					break;

			}
			networkStream.Write(bytes, 0, count);
		}

		static int BusTCPRead(out byte[] rec_bytes)
		{
			rec_bytes = new byte[Client.ReceiveBufferSize];
			int bytes_count = 0;
			int read = 0;
			// Waits for the reply and reads on until the length in its header is complete.
			while ((bytes_count < 6 || bytes_count < 6 + rec_bytes[4] * 256 + rec_bytes[5])
				&& (read = networkStream.Read(rec_bytes, bytes_count, Client.ReceiveBufferSize - bytes_count)) > 0)
			{
				// Bytes 4 and 5 hold the length after the 6-byte prefix, so a value of 9 keeps
				// reading until 15 bytes; a Read of 0 ends early with a short count that both
				// callers reject.
				bytes_count += read;
			}
			return bytes_count;
		}
	}
}
