// Stand-in for UnityEngine's WWW: a real GET (or POST with body and headers) over HttpClient, or a file://
// read, run on a background task; a coroutine can yield it until isDone.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient __http = new HttpClient();

		readonly CancellationTokenSource _cancel = new CancellationTokenSource();
		volatile bool _done;
		byte[] _bytes = new byte[0];
		string _error;

		public WWW(string url) : this(url, null, null) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			Task.Run(() => Fetch(url, postData, headers));
		}

		async Task Fetch(string url, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				{
					_bytes = await File.ReadAllBytesAsync(new Uri(url).LocalPath, _cancel.Token);
					return;
				}
				using var request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
				if (postData != null)
				{
					request.Content = new ByteArrayContent(postData);
					request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
				}
				if (headers != null)
				{
					foreach (var h in headers)
					{
						if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
						{
							request.Content.Headers.Remove(h.Key);
							request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
					}
				}
				using HttpResponseMessage response = await __http.SendAsync(request, _cancel.Token);
				_bytes = await response.Content.ReadAsByteArrayAsync(_cancel.Token);
				if (!response.IsSuccessStatusCode)
				{
					_error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				_error = e is OperationCanceledException ? "Aborted" : e.Message;
			}
			finally
			{
				_done = true;
			}
		}

		public override bool keepWaiting => !_done;
		public bool isDone => _done;
		/// <summary>
		/// Progress here is only 0 until the download ends and 1 after it, whereas Unity's WWW
		/// reports the fraction received so far.
		/// </summary>
		public float progress => _done ? 1f : 0f;
		public string error => _done ? _error : null;
		public byte[] bytes => _done ? _bytes : new byte[0];
		public int size => bytes.Length;
		public string text => Encoding.UTF8.GetString(bytes);

		public void Dispose()
		{
			if (!_done) _cancel.Cancel();
		}
	}

	public static class Caching
	{
		// Nothing is cached, so there is nothing to clean.
		public static bool CleanCache() => true;
	}
}
