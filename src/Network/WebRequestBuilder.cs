/*
 * Builds one UnityWebRequest through chained setters and sends it from a coroutine run on
 * CoroutineExecutor.Instance, so the builder needs no MonoBehaviour of its own. The body is stored
 * as UTF-8 bytes and attached only in RunRoutine, together with whatever Content-Type header is
 * set at that point. This means SetContent and SetContentType can be called in any order before
 * Run. Response text goes to the handler, and every other outcome calls failCallback.
 */
using UnityEngine;
using UnityEngine.Networking;
using System;
using System.Collections;
using System.Text;
using SharedCore;

namespace Network
{
	internal class WebRequestBuilder
	{
		object _parameter;
		public UnityWebRequest request;
		byte[] _content;

		public WebRequestBuilder(string url)
		{
			request = new UnityWebRequest (url);
		}

		public WebRequestBuilder SetMethod(string method)
		{
			request.method = method;
			return this;
		}
			
		public WebRequestBuilder AddHeader(string header, string value)
		{
			request.SetRequestHeader (header, value);
			return this;
		}

		public WebRequestBuilder SetContentType(string contentType)
		{
			request.SetRequestHeader ("Content-Type", contentType);
			return this;
		}

		public WebRequestBuilder SetAccept(string accept)
		{
			request.SetRequestHeader ("Accept", accept);
			return this;
		}

		public WebRequestBuilder SetContent(string content)
		{
			_content = Encoding.UTF8.GetBytes (content);
			return this;
		}

		public void Run(Action<string> handler, Action failCallback = null)
		{
			CoroutineExecutor.Instance.StartCoroutine (RunRoutine (handler, failCallback));
		}

		protected IEnumerator RunRoutine(Action<string> handler, Action failCallback = null)
		{
			if (_content != null)
			{
				string contentType = request.GetRequestHeader("Content-Type");
				if (string.IsNullOrEmpty(contentType))
				{
					Log.Message("WebRequestBuilder(" + request.url + ") has no Content-Type!");
				}
				// The upload handler takes its content type from the header. A missing header is
				// logged, but the body is still sent.
				request.uploadHandler = new UploadHandlerRaw(_content)
				{
					contentType = contentType
				};
			}

			request.downloadHandler = new DownloadHandlerBuffer ();

			yield return request.Send ();
			while (!request.isDone)
			{
				yield return null;
			}

			bool handledSuccessfully = false;
			// Success needs a finished request with no error, status 200 and a non-empty body. A
			// 200 response with empty text is logged and treated as failure.
			if (request != null && request.isDone && !request.isError && request.responseCode == 200)
			{
				if (request.downloadHandler == null)
				{
					Log.Message("Request downloadHandler == null for " + request.url);
				}
				else
				{
					string result = request.downloadHandler.text;
					if (!string.IsNullOrEmpty(result))
					{
						handledSuccessfully = true;
						Log.Message("WebRequestBuilder(" + request.url + ") downloaded.");
						// A null handler still counts as success, so failCallback is not called.
						if (handler != null)
						{
							handler(result);
						}
					}
					else
					{
						Log.Error ("WebRequestBuilder(" + request.url + ") result is null.");
					}
				}
			}
			else if (request != null)
			{
				Log.Error ("WebRequestBuilder(" + request.url + ") could not complete:\n" + 
					"Response[" + request.responseCode + "]\n" + 
					"IsDone[" + request.isDone + "]\nIsError[" + request.isError + "]");
			}

			if (!handledSuccessfully)
			{
				if (failCallback != null)
				{
                    failCallback();
				}
			}

		}
    }
}
