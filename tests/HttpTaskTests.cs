/*
 * Runs HttpTask against a LocalServer and drives frames by hand until its callback arrives or an
 * ErrorPopupController appears. Each test boots a GameSession, then answers requests in its own
 * way: success, a 500 then a 200, codes in the HTTP_CODE and STATUS_NO headers, a 403, an update
 * demand, or silence. The callback gets an array of response type, text and two codes, which the
 * tests compare whole. Popups are pressed through game.Run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// HTTP requests: HttpTask against a small server of the test's own on 127.0.0.1.
public class HttpTaskTests
{
	// Serves one test on a free port of 127.0.0.1: logs each request ("METHOD body MCSESS") and hands it to the test's
	// answer, which may leave it unanswered; Dispose stops it.
	sealed class LocalServer : IDisposable
	{
		readonly HttpListener m_listener = new HttpListener();
		public readonly List<string> Requests = new List<string>();
		public readonly string Url;

		public LocalServer(Action<HttpListenerContext, int> answer)
		{
			// Port 0 lets the system pick a free port. The probe is stopped at once so that
			// HttpListener can take that port for its prefix.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
			probe.Stop();
			m_listener.Prefixes.Add(Url);
			m_listener.Start();
			// The background thread never keeps the process alive. GetContext throws once Dispose
			// closes the listener, and the catch ends the loop.
			new Thread(() =>
			{
				try
				{
					while (true)
					{
						HttpListenerContext c = m_listener.GetContext();
						// Method, body and MCSESS header are joined by spaces, so a GET with no
						// body and no session logs as "GET  ".
						string line = c.Request.HttpMethod + " " + new StreamReader(c.Request.InputStream).ReadToEnd() + " " + c.Request.Headers["MCSESS"];
						lock (Requests) Requests.Add(line);
						// The number is the request's 1-based count, read after the add. The
						// answer runs on this thread, so each request waits for the one before it.
						answer(c, Requests.Count);
					}
				}
				catch (Exception) { }   // stopped
			}) { IsBackground = true }.Start();
		}

		public void Dispose() { m_listener.Close(); }
	}

	static void Answer(HttpListenerContext c, int status, string text, params string[] headers)
	{
		c.Response.StatusCode = status;
		// Headers come as name and value pairs; a trailing odd name is ignored.
		for (int i = 0; i + 1 < headers.Length; i += 2) c.Response.Headers[headers[i]] = headers[i + 1];
		byte[] bytes = Encoding.UTF8.GetBytes(text);
		c.Response.OutputStream.Write(bytes, 0, bytes.Length);
		// Closing the response sends it to the client.
		c.Response.Close();
	}

	// Frames paced near real time (the time-out counts frames of game time) until the test's condition holds.
	static void FramesUntil(Func<bool> done)
	{
		// At most 600 frames, each followed by 5 ms of sleep. If the condition never held, the
		// assertion fails.
		for (int i = 0; i < 600 && !done(); i++) { Host.Frame(); Thread.Sleep(5); }
		Assert.True(done());
	}

	static object[] s_got;   // the last callback's arguments

	// Starts the request and runs frames until its callback (its arguments returned) or an error popup (null returned).
	static object[] Call(string url, string post = null, bool forceRetry = false, bool popup = false)
	{
		s_got = null;
		// The callback stores its argument array, so null in s_got means no callback yet.
		MXAction callback = p => s_got = p;
		(post == null ? new HttpTask(url, callback, false, forceRetry, popup) : new HttpTask(url, post, callback, false, forceRetry, popup)).StartRequest();
		// Either outcome ends the wait. If the popup comes first, s_got is still null, and Call
		// returns it.
		FramesUntil(() => s_got != null || Object.FindObjectOfType<ErrorPopupController>() != null);
		return s_got;
	}

	[Fact]
	public void GetAndPostAnswerTheCallbackAndCarryTheSessionHeader()
	{
		using (GameSession game = new GameSession())
		using (LocalServer server = new LocalServer((c, n) => Answer(c, 200, "{\"n\":" + n + "}")))
		{
			// The first request is numbered 1 and the success callback carries two zero codes.
			Assert.Equal(new object[] { EResponseType.Success, "{\"n\":1}", 0, 0 }, Call(server.Url));
			// The header arrives as this id with "-5" after it, as the logged POST shows. The
			// finally block clears it for later tests.
			PlayerStatus.SessionId = "s7-42";
			try { Assert.Equal("{\"n\":2}", Call(server.Url + "score", "{\"kills\":3}")[1]); }
			finally { PlayerStatus.SessionId = null; }
			Assert.Equal(new[] { "GET  ", "POST {\"kills\":3} s7-42-5" }, server.Requests);
			Assert.Empty(Host.Errors);
		}
	}

	// Where the device reports no network, every error answer opens the "No internet" popup instead.
	static void NeedNetwork() { Assert.False(Utilities.IsNetworkNotAvailable(), "these branches need a device with a network"); }

	[Fact]
	public void AnErrorAnswerOpensThePopupWhoseRetryAsksAgain()
	{
		NeedNetwork();
		using (GameSession game = new GameSession())
		using (LocalServer server = new LocalServer((c, n) => Answer(c, n == 1 ? 500 : 200, n == 1 ? "down" : "up")))
		{
			// A 500 with forceRetry opens a Retry popup instead of calling back, so Call returns
			// null.
			Assert.Null(Call(server.Url, "{}", forceRetry: true));
			string screen = game.Run("show");
			Assert.Contains("m_descTypeTwo: Your data could not be loaded.", screen);
			Assert.Contains("m_actionOneTextTwo: Retry", screen);
			// Retry sends the request again, and the server's second answer is a 200 with "up".
			game.Run("press ErrorPopupController.OnActionOne", "wait 0.5");
			FramesUntil(() => s_got != null);
			Assert.Equal(new object[] { EResponseType.Success, "up", 0, 0 }, s_got);
			Assert.Equal(2, server.Requests.Count);
			Assert.Empty(Host.Errors);
		}
	}

	[Fact]
	public void ErrorCodesReachTheCallbackWithOrWithoutThePopup()
	{
		NeedNetwork();
		using (GameSession game = new GameSession())
		using (LocalServer server = new LocalServer((c, n) => Answer(c, 400, "bad", "HTTP_CODE", "409", "STATUS_NO", "12")))
		{
			// Without popup, the error goes straight to the callback: the status line as text,
			// then 409 from HTTP_CODE and 12 from STATUS_NO.
			Assert.Equal(new object[] { EResponseType.Error, "HTTP/1.1 400 Bad Request", 409, 12 }, Call(server.Url));
			// With popup, the same error waits behind an OK popup; pressing it delivers the same
			// arguments.
			Assert.Null(Call(server.Url, popup: true));
			Assert.Contains("m_actionOneTextTwo: OK", game.Run("show"));
			game.Run("press ErrorPopupController.OnActionOne", "wait 1");
			Assert.Equal(new object[] { EResponseType.Error, "HTTP/1.1 400 Bad Request", 409, 12 }, s_got);
			Assert.Empty(Host.Errors);
		}
	}

	[Fact]
	public void A403DisconnectsInGameAndRestartsButAnswersAtOnceOnTheSplash()
	{
		NeedNetwork();
		using (GameSession game = new GameSession())
		using (LocalServer server = new LocalServer((c, n) => Answer(c, 403, "", "HTTP_CODE", "403")))
		{
			// In game, a 403 opens a disconnect popup. Pressing it calls back with 403 and moves
			// to the Splash scene.
			Assert.Null(Call(server.Url));
			Assert.Contains("m_descTypeOne: You have been disconnected. Please try again.", game.Run("show"));
			game.Run("press ErrorPopupController.OnActionOne", "wait 1");
			Assert.Equal(403, s_got[2]);
			Assert.Equal("Splash", Service.Get<SceneService>().CurrentScene);
			// On the splash, the same 403 reaches the callback at once and no popup opens.
			Assert.Equal(403, Call(server.Url)[2]);
			Assert.Null(Object.FindObjectOfType<ErrorPopupController>());
			Assert.Empty(Host.Errors);
		}
	}

	[Fact]
	public void ClientVersionNotAllowedAsksForTheUpdateAndStops()
	{
		using (GameSession game = new GameSession())
		using (LocalServer server = new LocalServer((c, n) => Answer(c, 200, "Client Version Not Allowed")))
		{
			// This body opens an "Update needed" popup whose button opens the store link; the
			// callback never runs.
			Assert.Null(Call(server.Url));
			Assert.Contains("m_titleTypeTwo: Update needed", game.Run("show"));
			Assert.Contains("open url: market://details?id=sg.lanmenix.rpsrunner", game.Run("press ErrorPopupController.OnActionOne", "wait 1"));
			Assert.Null(s_got);
			Assert.Empty(Host.Errors);
		}
	}

	[Fact]
	public void AServerThatNeverAnswersTimesOutAfter60SecondsOfGameTime()
	{
		using (GameSession game = new GameSession())
		using (LocalServer server = new LocalServer((c, n) => { }))
		{
			// A local holder, since Call is not used here.
			object[] got = null;
			new HttpTask(server.Url, p => got = p, false, false, false).StartRequest();
			// Waits in real time, up to 5 s, for the request to arrive before game time starts to
			// pass.
			Assert.True(SpinWait.SpinUntil(() => server.Requests.Count == 1, 5000));
			// 59 s of game time stays under the 60-second limit; the next 2 s pass it.
			game.Run("wait 59");
			Assert.Null(Object.FindObjectOfType<ErrorPopupController>());
			string screen = game.Run("wait 2", "show");
			Assert.Contains("m_titleTypeTwo: Timed out", screen);
			Assert.Contains("m_actionOneTextTwo: OK", screen);
			Assert.Null(got);
			game.Run("press ErrorPopupController.OnActionOne", "wait 1");
			// After OK, the callback gets Timeout with a fixed status text and 2000 for both
			// codes.
			Assert.Equal(new object[] { EResponseType.Timeout, "{\"status\":\"Time out\"}", 2000, 2000 }, got);
			Assert.Empty(Host.Errors);
		}
	}
}
