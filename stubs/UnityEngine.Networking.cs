// Stand-in for the Unity engine's web requests: real requests through System.Net, made in the background.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public class UnityWebRequest : IDisposable
	{
		public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

		readonly string url;
		readonly Dictionary<string, string> headers = new Dictionary<string, string>();
		WebHeaderCollection responseHeaders;
		long contentLength = -1;
		volatile bool done;

		public DownloadHandler downloadHandler;
		public Result result { get; private set; }
		public string error { get; private set; }
		public ulong downloadedBytes { get; private set; }
		public bool isNetworkError => result == Result.ConnectionError;
		public bool isHttpError => result == Result.ProtocolError;
		public float downloadProgress => done ? 1f : contentLength > 0 ? (float)downloadedBytes / contentLength : 0f;

		public UnityWebRequest(string url)
		{
			this.url = url;
		}

		public static UnityWebRequest Get(string url) => new UnityWebRequest(url) { downloadHandler = new DownloadHandlerBuffer() };

		public void SetRequestHeader(string name, string value) => headers[name] = value;

		public string GetResponseHeader(string name) => responseHeaders?[name];

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			// The request runs on a thread-pool task rather than inside the engine, so fields such
			// as downloadedBytes and result change from that thread while a coroutine polls
			// isDone.
			Task.Run(() => Fetch());
			return new UnityWebRequestAsyncOperation(this);
		}

		void Fetch()
		{
			try
			{
				WebRequest request = WebRequest.Create(url);
				foreach (var header in headers)
				{
					request.Headers[header.Key] = header.Value;
				}
				using (WebResponse response = request.GetResponse())
				using (Stream body = response.GetResponseStream())
				{
					contentLength = response.ContentLength;
					responseHeaders = response.Headers;
					Stream sink = downloadHandler?.Open() ?? Stream.Null;
					try
					{
						byte[] buffer = new byte[81920];
						for (int n; (n = body.Read(buffer, 0, buffer.Length)) > 0; downloadedBytes += (ulong)n)
						{
							sink.Write(buffer, 0, n);
						}
					}
					finally
					{
						downloadHandler?.Close(sink);
					}
				}
				result = Result.Success;
			}
			catch (WebException e) when (e.Response is HttpWebResponse http)
			{
				error = "HTTP/1.1 " + (int)http.StatusCode + " " + http.StatusDescription;
				result = Result.ProtocolError;
			}
			catch (WebException e)
			{
				error = e.Message;
				result = Result.ConnectionError;
			}
			catch (Exception e)
			{
				error = e.Message;
				result = Result.DataProcessingError;
			}
			done = true;
		}

		internal bool isDone => done;

		/// <summary>
		/// Does nothing here, while Unity's Dispose frees the request's native resources.
		/// </summary>
		public void Dispose() { }
	}

	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		public UnityWebRequest webRequest { get; }

		internal UnityWebRequestAsyncOperation(UnityWebRequest request)
		{
			webRequest = request;
		}

		public override bool isDone => webRequest.isDone;
	}

	public class DownloadHandler
	{
		public byte[] data { get; private set; }
		public string text => data == null ? null : Encoding.UTF8.GetString(data);

		internal virtual Stream Open() => new MemoryStream();

		internal virtual void Close(Stream sink) => data = ((MemoryStream)sink).ToArray();
	}

	public class DownloadHandlerBuffer : DownloadHandler { }

	public class DownloadHandlerFile : DownloadHandler
	{
		readonly string path;

		public DownloadHandlerFile(string path)
		{
			this.path = path;
		}

		internal override Stream Open() => File.Create(path);

		internal override void Close(Stream sink) => sink.Dispose();
	}

	public class DownloadHandlerTexture : DownloadHandler
	{
		public Texture2D texture { get; private set; }

		internal override void Close(Stream sink)
		{
			base.Close(sink);
			texture = new Texture2D(2, 2);
			texture.LoadImage(data);
		}
	}

	public static class UnityWebRequestTexture
	{
		public static UnityWebRequest GetTexture(string url) => new UnityWebRequest(url) { downloadHandler = new DownloadHandlerTexture() };
	}
}
