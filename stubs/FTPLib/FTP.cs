// Stand-in for the FTPLib library the program was written against (not served by any registry):
// only the members the program calls, handing the protocol to the NuGet package FluentFTP.
using System;
using System.Collections;
using System.IO;
using FluentFTP;

namespace FTPLib
{
	public class FTP
	{
		public string server = "";
		public string user = "";
		public string pass = "";
		public int port = 21;

		private FtpClient client;
		private Stream remoteStream;
		private Stream localStream;
		private byte[] buffer = new byte[4096];
		private long bytesTotal;
		private long fileSize;

		public FTP()
		{}

		public FTP(string server, int port, string user, string pass)
		{
			this.server = server;
			this.port = port;
			this.user = user;
			this.pass = pass;
		}

		/// <summary>
		/// Bytes moved so far by the open transfer.
		/// </summary>
		public long BytesTotal
		{
			get { return bytesTotal; }
		}

		public long FileSize
		{
			get { return fileSize; }
		}

		/// <summary>
		/// Throws when the server is unreachable or refuses the login.
		/// </summary>
		public void Connect()
		{
			client = new FtpClient(server, user, pass, port);
			client.Connect();
		}

		/// <summary>
		/// Harmless when not connected.
		/// </summary>
		public void Disconnect()
		{
			CloseStreams();
			if (client != null)
			{
				if (client.IsConnected)
					client.Disconnect();
				client.Dispose();
				client = null;
			}
		}

		public void ChangeDir(string path)
		{
			client.SetWorkingDirectory(path);
		}

		public void MakeDir(string path)
		{
			Check(client.Execute("MKD " + path));
		}

		public void RemoveFile(string path)
		{
			Check(client.Execute("DELE " + path));
		}

		/// <summary>
		/// One line per plain file of the working directory, as LIST prints it.
		/// </summary>
		public ArrayList ListFiles()
		{
			ArrayList files = new ArrayList();
			foreach (FtpListItem item in client.GetListing(client.GetWorkingDirectory(), FtpListOption.ForceList))
				if (item.Type == FtpObjectType.File)
					files.Add(item.Input);
			return files;
		}

		public void OpenUpload(string localFile, string remoteFile)
		{
			OpenUpload(localFile, remoteFile, false);
		}

		/// <summary>
		/// With resume the local file is sent from where the remote copy ends.
		/// </summary>
		public void OpenUpload(string localFile, string remoteFile, bool resume)
		{
			localStream = new FileStream(localFile, FileMode.Open, FileAccess.Read);
			fileSize = localStream.Length;
			bytesTotal = 0;
			if (resume)
			{
				bytesTotal = Math.Max(0, Math.Min(client.GetFileSize(remoteFile, 0), fileSize));
				localStream.Seek(bytesTotal, SeekOrigin.Begin);
				remoteStream = client.OpenAppend(remoteFile, FtpDataType.Binary, false);
			}
			else
				remoteStream = client.OpenWrite(remoteFile, FtpDataType.Binary, false);
		}

		public int DoUpload()
		{
			return Move(localStream, remoteStream);
		}

		/// <summary>
		/// With resume a shorter local file is taken as a broken download and continued.
		/// </summary>
		public void OpenDownload(string remoteFile, string localFile, bool resume)
		{
			fileSize = client.GetFileSize(remoteFile, -1);
			if (fileSize < 0)
				throw new IOException("A file nem található: " + remoteFile);
			bytesTotal = 0;
			if (resume && File.Exists(localFile) && new FileInfo(localFile).Length < fileSize)
				bytesTotal = new FileInfo(localFile).Length;
			localStream = new FileStream(localFile, bytesTotal > 0 ? FileMode.Append : FileMode.Create, FileAccess.Write);
			remoteStream = client.OpenRead(remoteFile, FtpDataType.Binary, bytesTotal, fileSize);
		}

		public int DoDownload()
		{
			return Move(remoteStream, localStream);
		}

		/// <summary>
		/// Moves one chunk; at the end closes the transfer and returns 0.
		/// </summary>
		private int Move(Stream from, Stream to)
		{
			if (from == null)
				return 0;
			int count = from.Read(buffer, 0, buffer.Length);
			if (count > 0)
			{
				to.Write(buffer, 0, count);
				bytesTotal += count;
				return count;
			}
			CloseStreams();
			Check(client.GetReply());
			return 0;
		}

		private void CloseStreams()
		{
			if (localStream != null)
				localStream.Close();
			if (remoteStream != null)
				remoteStream.Close();
			localStream = null;
			remoteStream = null;
		}

		private static void Check(FtpReply reply)
		{
			if (!reply.Success)
				throw new IOException(reply.Code + " " + reply.Message);
		}
	}
}
