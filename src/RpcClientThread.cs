/*
 * Queues requests from the main thread and posts them one at a time on a single background thread,
 * then hands each answer or error text to MessageController. SendAsync starts the thread when it
 * is not running and wakes it. CancleAsync drops queued work and cancels the request in flight by
 * replacing the shared token source. StopAsynThread clears the running flag so the thread exits.
 * The queue object serves as the lock and monitor for the queue, the flag, the thread and the
 * token source.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;

/// <summary>
/// 网络发送线程：SendAsync 把请求排进队列，后台线程按顺序逐个 POST（notify.Content 为请求字节，
/// notify["url"] 为地址）；返回、超时和连接错误都交给 MessageController，由它在主线程发给监听者。
/// </summary>
public class RpcClientThread
{
	private readonly int timeout;

	private readonly HttpClient httpClient;

	private readonly Queue<Notification> sendQueue = new Queue<Notification>();

	private Thread sendThread;

	private bool isRunning = false;

	//当前请求的取消（CancleAsync）
	private CancellationTokenSource cancelSource = new CancellationTokenSource();

	/// <param name="timeout">超时时间（毫秒）</param>
	public RpcClientThread(int timeout)
	{
		this.timeout = timeout;
		httpClient = new HttpClient();
		// The client's own timeout is turned off so the linked token in Post sets each request's
		// limit.
		httpClient.Timeout = Timeout.InfiniteTimeSpan;
	}

	/// <summary>
	/// 主线程调用：请求排队，由发送线程按顺序发出
	/// </summary>
	public void SendAsync(Notification notify)
	{
		MessageController.Instance.OpenConnectUI(notify);
		lock (sendQueue)
		{
			sendQueue.Enqueue(notify);
			if (!isRunning)
			{
				isRunning = true;
				// A thread is started only when none is marked running, so after StopAsynThread
				// the next SendAsync starts a fresh one.
				sendThread = new Thread(SendLoop);
				sendThread.IsBackground = true;
				sendThread.Name = "RpcClientThread";
				sendThread.Start();
			}
			Monitor.Pulse(sendQueue);
		}
	}

	/// <summary>
	/// 取消正在发送和排队的请求，它们不再有返回
	/// </summary>
	public void CancleAsync()
	{
		lock (sendQueue)
		{
			sendQueue.Clear();
			cancelSource.Cancel();
			// A cancelled token stays cancelled, so later requests need a new source.
			cancelSource = new CancellationTokenSource();
		}
		MessageController.Instance.ClearResponses();
	}

	/// <summary>
	/// 结束发送线程（队列里剩下的请求不再发送）；之后再 SendAsync 会重新开线程
	/// </summary>
	public void StopAsynThread()
	{
		lock (sendQueue)
		{
			isRunning = false;
			sendQueue.Clear();
			Monitor.PulseAll(sendQueue);
		}
	}

	private void SendLoop()
	{
		Thread current = Thread.CurrentThread;
		while (true)
		{
			Notification notify;
			CancellationToken token;
			lock (sendQueue)
			{
				// The sendThread == current check lets an old thread exit if StopAsynThread and
				// then SendAsync replaced it while it was still posting.
				while (isRunning && sendThread == current && sendQueue.Count == 0)
					Monitor.Wait(sendQueue);
				if (!isRunning || sendThread != current)
					return;
				notify = sendQueue.Dequeue();
				// The token is taken under the lock, so a CancleAsync after this point cancels
				// exactly this request.
				token = cancelSource.Token;
			}
			Post(notify, token);
		}
	}

	private void Post(Notification notify, CancellationToken cancelToken)
	{
		string url = notify["url"] as string;
		byte[] body = notify.Content as byte[];
		if (body == null)
			body = new byte[0];

		string answer = null;
		string error = null;
		using (CancellationTokenSource timeoutSource = CancellationTokenSource.CreateLinkedTokenSource(cancelToken))
		{
			// The linked source fires on either the timeout, given in milliseconds, or
			// CancleAsync; a timeout of 5000 gives up after 5 seconds.
			timeoutSource.CancelAfter(timeout);
			try
			{
				ByteArrayContent content = new ByteArrayContent(body);
				// 签名模式发送压缩后的字节，否则为 type=sid&data=json 文本
				content.Headers.ContentType = new MediaTypeHeaderValue(MessageController.encrypt == 1 ? "application/octet-stream" : "application/x-www-form-urlencoded");
				using (HttpResponseMessage response = httpClient.PostAsync(url, content, timeoutSource.Token).GetAwaiter().GetResult())
				{
					byte[] bytes = response.Content.ReadAsByteArrayAsync(timeoutSource.Token).GetAwaiter().GetResult();
					if (response.IsSuccessStatusCode)
						answer = Encoding.UTF8.GetString(bytes);
					else
						error = "HTTP " + (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (OperationCanceledException)
			{
				// If the outer token is cancelled, the cause was CancleAsync and nothing is
				// reported; otherwise the cause was the timeout.
				if (cancelToken.IsCancellationRequested)
					return;   //CancleAsync：不再返回
				error = "time out (" + timeout + " ms): " + url;
			}
			catch (Exception ex)
			{
				error = ex.GetBaseException().Message + ": " + url;
			}
		}
		// A cancel that arrives after the response has been read also suppresses the report.
		if (cancelToken.IsCancellationRequested)
			return;
		MessageController.Instance.ReceiveResponse(notify, answer, error);
	}
}
