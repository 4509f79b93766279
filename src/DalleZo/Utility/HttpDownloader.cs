using System;
using System.Net;

namespace DalleZo.Utility
{
	/// <summary>
	/// Downloads a text resource in the background. StatusChangedEvent is raised when a download
	/// starts and when it ends; ContentChangedEvent when the downloaded text differs from the last.
	/// </summary>
	public class HttpDownloader : IDisposable
	{
		private WebClient myClient;

		public event HttpDownloaderEventHandler ContentChangedEvent;
		public event HttpDownloaderEventHandler StatusChangedEvent;

		public HttpDownloader(Uri url)
		{
			Url = url;
			myClient = new WebClient();
			myClient.DownloadStringCompleted += OnDownloadStringCompleted;
			IsDownloading = true;
			myClient.DownloadStringAsync(url);
		}

		public Uri Url { get; private set; }

		public bool IsDownloading { get; private set; }

		/// <summary>The error of the last download, or null.</summary>
		public Exception LastError { get; private set; }

		/// <summary>The text of the last successful download; null before it.</summary>
		public string DownloadedContentAsString { get; private set; }

		private void OnDownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
		{
			if (e.Cancelled || myClient == null)
				return;
			IsDownloading = false;
			LastError = e.Error;
			StatusChangedEvent?.Invoke(this);
			if (e.Error == null && e.Result != DownloadedContentAsString)
			{
				DownloadedContentAsString = e.Result;
				ContentChangedEvent?.Invoke(this);
			}
		}

		public void Dispose()
		{
			var client = myClient;
			myClient = null;
			if (client != null)
			{
				client.DownloadStringCompleted -= OnDownloadStringCompleted;
				client.CancelAsync();
				client.Dispose();
			}
		}
	}

	/// <summary>
	/// A downloader of plain text (STHttpDownloaderEventHandler names it).
	/// </summary>
	public class SimpleTextHttpDownloader : HttpDownloader
	{
		public SimpleTextHttpDownloader(Uri url) : base(url)
		{
		}
	}

	/// <summary>
	/// Reads when a web resource was last modified, from the Last-Modified header of a HEAD
	/// request (LMTCheckerEventHandler names it).
	/// </summary>
	public class LastModifiedTimeChecker
	{
		public LastModifiedTimeChecker(Uri url)
		{
			Url = url;
		}

		public Uri Url { get; private set; }

		public DateTime GetLastModifiedTime()
		{
			var request = (HttpWebRequest)WebRequest.Create(Url);
			request.Method = "HEAD";
			using (var response = (HttpWebResponse)request.GetResponse())
				return response.LastModified;
		}
	}
}
