/*
 * Runs ConfigLoader against a real local HTTP server. ConfigServer serves one text under the path
 * built from the bundle id and counts the requests it gets. Each test starts the engine, points
 * the loader at the server with ResetConfig and asks for keys through GetValueForKeyAsync. It then
 * runs game time so the download can finish, and checks the values handed to the callbacks and the
 * ERROR lines printed. The loader's state is static, so Dispose resets it after every test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>
/// A remote config server for one test on 127.0.0.1 at a free port: serves the text (the
/// project's config file when null) as gameconfig/&lt;bundle id&gt;.txt, 404 elsewhere.
/// </summary>
public sealed class ConfigServer : IDisposable
{
	readonly HttpListener listener = new HttpListener();
	readonly byte[] file;
	/// <summary>
	/// Only this exact path gets a 200; any other path, such as the one under the absent/ prefix,
	/// gets a 404.
	/// </summary>
	readonly string path = "/gameconfig/" + Application.bundleIdentifier + ".txt";
	public readonly string url;
	/// <summary>
	/// The serving task increments it with Interlocked; tests read it to prove how many downloads
	/// happened.
	/// </summary>
	public int requests;

	public ConfigServer(string text = null)
	{
		// A null text reads the project's file through SiteFile, which throws if no such file is
		// found.
		file = Encoding.UTF8.GetBytes(text ?? File.ReadAllText(SiteFile()));
		// The port is free when probed; the listener then takes it. HttpListener needs the prefix
		// to end in '/', which the URL does.
		url = ClosedUrl();
		listener.Prefixes.Add(url);
		listener.Start();
		// The constructor returns at once while the accept loop keeps running on the thread pool.
		Task.Run(Serve);
	}

	async Task Serve()
	{
		try {
			while (true) {
				// Once Dispose closes the listener, this await throws, and the catch below ends
				// the loop.
				var context = await listener.GetContextAsync();
				Interlocked.Increment(ref requests);
				bool found = context.Request.Url.AbsolutePath == path;
				context.Response.StatusCode = found ? 200 : 404;
				if (found) {
					await context.Response.OutputStream.WriteAsync(file);
				}
				// Closing the response lets the client's read of the body finish.
				context.Response.Close();
			}
		} catch (Exception) {
			// stopped
		}
	}

	public void Dispose()
	{
		listener.Close();
	}

	/// <summary>A config URL on a free port where nothing listens.</summary>
	public static string ClosedUrl()
	{
		// Port 0 makes the system pick a free port. The probe is stopped again, so nothing listens
		// there until someone binds it.
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return "http://127.0.0.1:" + port + "/gameconfig/";
	}

	static string SiteFile()
	{
		// Walks up from the test binary's folder until a stubs/config-server tree holds the file.
		for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent) {
			string file = Path.Combine(dir.FullName, "stubs", "config-server", "site", "gameconfig", Application.bundleIdentifier + ".txt");
			if (File.Exists(file)) {
				return file;
			}
		}
		throw new FileNotFoundException("config file of stubs/config-server");
	}

	/// <summary>
	/// Forgets the cached load and its waiting callbacks, points the loader at url and puts the
	/// built-in links back, as in a new process.
	/// </summary>
	public static void ResetConfig(string url)
	{
		ConfigLoader.CONFIG_WEBSITE = url;
		ConfigLoader.hasLoaded = ConfigLoader.isLoading = false;
		ConfigLoader.configText = null;
		// Clearing the events through reflection drops callbacks left by an earlier test, which
		// would otherwise fire again on the next load.
		TestSupport.SetField(typeof(ConfigLoader), "OnConfigLoadedEvent", null);
		TestSupport.SetField(typeof(ConfigLoader), "OnConfigLoadFailedEvent", null);
		WebLinks.FEEDBACK_EMAIL = "feedback@developer.example";
		WebLinks.WEBSITE = "https://developer.example/home";
		WebLinks.ANDROID_MORE_GAMES = "market://search?q=pub:Sample Developer";
		WebLinks.IOS_MORE_GAMES = "itms://itunes.apple.com/artist/sample-developer/id0000000000";
		WebLinks.MAC_MORE_GAMES = "https://itunes.apple.com/artist/sample-developer/id0000000000?mt=12";
	}
}

public class ConfigLoaderTests : IDisposable
{
	class Host : MonoBehaviour {}

	/// <summary>
	/// xUnit disposes the test class after each test, so every test leaves the loader unloaded. The
	/// URL is kept as whatever the test set.
	/// </summary>
	public void Dispose()
	{
		ConfigServer.ResetConfig(ConfigLoader.CONFIG_WEBSITE);
	}

	static Dictionary<string, string> Ask(Host host, params string[] keys)
	{
		var got = new Dictionary<string, string>();
		foreach (string key in keys) {
			// The foreach variable is new in each pass, so each callback stores under its own key.
			// From cached text the callback runs before Ask returns.
			ConfigLoader.GetValueForKeyAsync(key, "default", value => got[key] = value, host);
		}
		return got;
	}

	[Fact]
	public void OneDownloadGivesValuesByKeyAndDefaultsForBadEntries()
	{
		// SPEED has a value, EMPTY has an empty one and MISSING is absent, which gives the three
		// outcomes checked below.
		using (var server = new ConfigServer("SPEED = \"5\"\nEMPTY = \"\"\n")) {
			TestSupport.Start(null);
			ConfigServer.ResetConfig(server.url);
			var host = new GameObject("host").AddComponent<Host>();
			var got = Ask(host, "SPEED", "EMPTY", "MISSING");
			// Nothing is answered yet, because the download is still pending.
			Assert.Empty(got);
			// 0.2 s of game time is several frames, enough for the finished download to reach all
			// three waiting callbacks.
			Engine.RunFor(0.2f);
			Assert.Equal("5", got["SPEED"]);
			Assert.Equal("default", got["EMPTY"]);
			Assert.Equal("default", got["MISSING"]);
			Assert.True(TestSupport.Printed("ERROR: Value is empty for key EMPTY"));
			Assert.True(TestSupport.Printed("ERROR: Key MISSING not found"));

			// Later asks answer at once from the kept text, without a second download.
			Assert.Equal("5", Ask(host, "SPEED")["SPEED"]);
			// One request in all shows that the second ask used the kept text.
			Assert.Equal(1, server.requests);

			// A file that ends after the key, or inside the value, gives the default too.
			ConfigLoader.configText = "SPEED = \"5\"\nLAST =";
			Assert.Equal("default", Ask(host, "LAST")["LAST"]);
			Assert.True(TestSupport.Printed("ERROR: Value is missing for key LAST"));
			ConfigLoader.configText = "LAST = \"abc";
			Assert.Equal("default", Ask(host, "LAST")["LAST"]);
			Assert.True(TestSupport.Printed("ERROR: Value is corrupt for key LAST"));
		}
	}

	[Fact]
	public void FailedDownloadGivesDefaultsAndIsNotRetried()
	{
		using (var server = new ConfigServer()) {
			TestSupport.Start(null);
			// The server answers 404 for any path under this prefix, so the load fails.
			ConfigServer.ResetConfig(server.url + "absent/");
			var host = new GameObject("host").AddComponent<Host>();
			var got = Ask(host, "WEBSITE");
			Engine.RunFor(0.2f);
			Assert.Equal("default", got["WEBSITE"]);
			// The printed error carries the HTTP status code.
			Assert.True(TestSupport.Printed("ERROR: Error .. 404"));
			Assert.Equal("default", Ask(host, "WEBSITE")["WEBSITE"]);
			// One "Loading config from" line in all means the failed load is remembered and the
			// second ask does not download again.
			Assert.Equal(1, TestSupport.CountPrinted("Loading config from"));
		}
	}
}
