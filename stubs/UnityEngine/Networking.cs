// Stand-in for UnityEngine.Networking's UnityWebRequest: file:// is read directly; http(s)://host/path is read
// from $STANDIN_WEB/host/path (a folder answers with its index.html, a missing file with HTTP 404), and with
// STANDIN_WEB unset every http(s) request fails at once as a network error. No real network is touched.
using System;
using System.IO;
using System.Text;

namespace UnityEngine.Networking {
	public class DownloadHandler {
		public byte[] data { get; internal set; }
		public string text => data == null ? null : Encoding.UTF8.GetString(data);
	}

	public class UnityWebRequest : IDisposable {
		readonly string url;
		public int timeout;
		public DownloadHandler downloadHandler = new DownloadHandler();
		public bool isNetworkError { get; private set; }
		public bool isHttpError { get; private set; }
		public string error { get; private set; }

		UnityWebRequest(string url) { this.url = url; }
		public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri);

		/// <summary>Reads the answer at once; the returned operation is already done.</summary>
		public AsyncOperation SendWebRequest() {
			string file = null;
			if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri)) { isNetworkError = true; error = "Malformed URL"; }
			else if (uri.IsFile) file = uri.LocalPath;
			else if (uri.Scheme != "http" && uri.Scheme != "https") { isNetworkError = true; error = "Unsupported protocol"; }
			else {
				string web = Environment.GetEnvironmentVariable("STANDIN_WEB");
				if (string.IsNullOrEmpty(web)) { isNetworkError = true; error = "Cannot resolve destination host"; }
				else {
					file = Path.Combine(web, uri.Host, Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/'));
					if (Directory.Exists(file)) file = Path.Combine(file, "index.html");
					if (!File.Exists(file)) { isHttpError = true; error = "HTTP/1.1 404 Not Found"; file = null; }
				}
			}
			if (file != null) {
				if (File.Exists(file)) downloadHandler.data = File.ReadAllBytes(file);
				else { isNetworkError = true; error = "Cannot connect to destination host"; }
			}
			AsyncOperation op = new AsyncOperation();
			op.Complete();
			return op;
		}

		public void Dispose() { }
	}
}
