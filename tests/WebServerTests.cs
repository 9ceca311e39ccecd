/*
 * The test points http_proxy at a local ItemServer and restores the previous value in finally. It
 * then checks that ten distinct eight-character codes appear, that a delete only flags its slot,
 * and that Set replaces every code and clears all flags.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// the item-code screen against the item-server replacement on a free loopback port
public class WebServerTests
{
	[Fact]
	public void ShowsSetsAndDeletesCodesAndKeepsThemWhenTheServerIsDown()
	{
		// Port 0 leaves the choice of port open; the proxy URL uses whatever server.Port reports.
		ItemServer server = new ItemServer(0);
		string proxy = Environment.GetEnvironmentVariable("http_proxy");
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + server.Port);
		try
		{
			Play.Start();
			string output = Play.Do("load WebServer", "wait 0.1");
			WebServer screen = GameObject.Find("WebServer").GetComponent<WebServer>();
			// The clone keeps the first codes for the later comparisons even if the screen
			// rewrites its array.
			string[] codes = (string[])screen.strShowText.Clone();
			Assert.All(codes, c => Assert.Equal(8, c.Length));
			Assert.Equal(10, codes.Distinct().Count());
			Assert.All(screen.strCheck, c => Assert.Equal("0", c));
			Assert.Contains("[" + codes[0] + "@0]", output);

			Play.Do("click DelItem3");
			Assert.Equal("1", screen.strCheck[2]);
			Assert.Equal(codes, screen.strShowText);

			output = Play.Do("click Set");
			Assert.Empty(screen.strShowText.Intersect(codes));
			Assert.All(screen.strCheck, c => Assert.Equal("0", c));
			Play.Do("click DelItem10");
			Assert.Equal("1", screen.strCheck[9]);

			string[] shown = (string[])screen.strShowText.Clone();
			// After the stop, Set must report "refused" and leave both codes and flags unchanged.
			server.Stop();
			output = Play.Do("click Set");
			Assert.Contains("refused", output);
			Assert.Equal(shown, screen.strShowText);
			Assert.Equal("1", screen.strCheck[9]);
		}
		finally
		{
			// Stopping again here covers an assertion failing before the first Stop.
			server.Stop();
			Environment.SetEnvironmentVariable("http_proxy", proxy);
		}
	}
}
