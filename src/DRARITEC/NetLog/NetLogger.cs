/*
 * Sends every Unity console message to a log server over TCP. Awake connects with a one-second
 * timeout and then runs a handshake. Only if both succeed does the object survive scene loads and
 * hook logMessageReceived. The callback only queues messages, and Update writes them, each as a
 * length-prefixed BinaryWriter string. A write failure or OnDestroy disconnects and unhooks the
 * callback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using UnityEngine;

namespace DRARITEC.NetLog
{
	public class NetLogger : MonoBehaviour
	{
		[SerializeField]
		private string _host = "192.168.10.11";
		[SerializeField]
		private int _port = 9000;
		[SerializeField]
		private bool _sendCallStack = true;

		private TcpClient _tcpClient;
		private Stream _stream;
		private BinaryReader _reader;
		private BinaryWriter _writer;

		/// <summary>
		/// Log callbacks only append here. Update drains the list once per frame and clears it even
		/// after a failed write, so lines not yet sent are dropped.
		/// </summary>
		private readonly List<string> _logStrings = new List<string>();

		public void Awake()
		{
			if (!TryToConnect())
			{
				return;
			}

			DontDestroyOnLoad(gameObject);
			Application.logMessageReceived += ConsoleLog;
		}

		public void OnDestroy()
		{
			Disconnect();
		}

		public void Update()
		{
			if (!Connected)
			{
				return;
			}

			foreach (string str in _logStrings)
			{
				try
				{
					// BinaryWriter.Write(string) sends a 7-bit-encoded length prefix followed by
					// UTF-8 bytes, so the receiver reads exactly one message per call.
					_writer.Write(str);
					_writer.Flush();
				}
				catch (IOException ex)
				{
					Disconnect();
					Debug.LogError("Exception: " + ex);
					break;
				}
			}
			_logStrings.Clear();
		}

		/// <summary>
		/// Disconnect nulls only _tcpClient, so this null check alone decides whether Update
		/// writes.
		/// </summary>
		private bool Connected
		{
			get { return _tcpClient != null; }
		}

		private bool TryToConnect()
		{
			if (string.IsNullOrEmpty(_host))
			{
				Debug.LogError("Host not set", this);
				return false;
			}

			try
			{
				Debug.LogFormat("Connecting to: {0}:{1}", _host, _port);

				_tcpClient = new TcpClient();
				var result = _tcpClient.BeginConnect(_host, _port, null, null);

				// BeginConnect with WaitOne caps the blocking wait in Awake at one second. A
				// timeout is thrown so that it goes through the same cleanup path as other connect
				// errors.
				var success = result.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(1));

				if (!success)
				{
					throw new TimeoutException("Failed to connect");
				}

				_tcpClient.EndConnect(result);

				_stream = _tcpClient.GetStream();
				_reader = new BinaryReader(_stream);
				_writer = new BinaryWriter(_stream);

				Debug.Log("Connection succeeded");
			}
			catch (Exception ex)
			{
				Debug.LogError("Error connecting to " + _host + ":" + _port + ": " + ex);
				Disconnect();
				return false;
			}

			if (!SayHello())
			{
				Disconnect();
				return false;
			}

			return true;
		}

		/// <summary>
		/// Sends "hello" followed by six identity strings and requires the exact reply "ready". Any
		/// other reply, or any exception, fails the connection.
		/// </summary>
		private bool SayHello()
		{
			try
			{
				_writer.Write("hello");
				_writer.Write(Application.bundleIdentifier);
				_writer.Write(Application.version);
				_writer.Write(SystemInfo.deviceName);
				_writer.Write(SystemInfo.deviceModel);
				_writer.Write(SystemInfo.deviceType.ToString());
				_writer.Write(SystemInfo.operatingSystem);
				_writer.Flush();

				var answer = _reader.ReadString();
				if (!answer.Equals("ready"))
				{
					Debug.LogError("Wrong handshake!");
					return false;
				}

				return true;
			}
			catch (Exception ex)
			{
				Debug.LogError("Handshake error: " + ex);
				return false;
			}
		}

		private void Disconnect()
		{
			// Unhooking first keeps messages from being queued after the connection is gone,
			// including the one logged just below.
			Application.logMessageReceived -= ConsoleLog;

			Debug.LogFormat("Disconnecting from {0}:{1}", _host, _port);

			try
			{
				if (_stream != null)
				{
					_stream.Dispose();
				}

				if (_tcpClient != null)
				{
					_tcpClient.Close();
				}
			}
			catch
			{
				// ignored
			}

			_tcpClient = null;
		}

		private void ConsoleLog(string logString, string stackTrace, LogType type)
		{
			if (_sendCallStack)
			{
				// type.ToString()[0] takes the first letter of the LogType name, so Warning
				// becomes "[W] ".
				_logStrings.Add("[" + type.ToString()[0] + "] " + logString + "\n" + stackTrace);
				return;
			}

			_logStrings.Add("[" + type.ToString()[0] + "] " + logString);
		}
	}
}
