/*
 * Adapts typed handlers to IAsyncCallback: Success and Fail each run the optional Both action
 * first, then their own handler, and skip any handler that is null.
 */
using System;
using JetBrains.Annotations;
using SyleRex.TG.Core.Model;

namespace SyleRex.TG.Core.Net
{
	public class AsyncCallback<T> : IAsyncCallback
	{
		public AsyncCallback(Action<TGResponse<T>> onSuccess, Action<System.Exception> onFail, Action both = null)
		{
			ResponseHandler = onSuccess;
			ErrorHandler = onFail;
			Both = both;
		}

        public Action<System.Exception> ErrorHandler;
        public Action<TGResponse<T>> ResponseHandler;
        public Action Both;

		public void Success(TGResponse<T> result)
		{
			if (Both != null)
				Both();
			if(ResponseHandler != null)
				ResponseHandler(result);
		}

		public void Fail(Exception exception)
		{
			if (Both != null)
				Both();
			if(ErrorHandler != null)
				ErrorHandler(exception);
		}

		/// <summary>
		/// Each read builds a new instance whose handlers ignore their input.
		/// </summary>
		[UsedImplicitly]
		public static AsyncCallback<T> Empty
		{
			get { return new AsyncCallback<T>(res => { }, fail => { }); }
		}
	}
}
