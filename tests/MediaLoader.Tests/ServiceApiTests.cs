/*
 * Checks how a user name picks the service environment, and how the proxy factory addresses and
 * authenticates calls for it. The resolver is driven by inline cases. The factory's real request
 * is caught by an HttpListener on the configured local host, so its path and headers are read off
 * the wire.
 */
using System;
using System.Configuration;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using DorlaBex.MediaLoader.Contracts;
using DravoDex.DravoDexApi;
using DravoDex.Shared.Utilities;
using Xunit;

namespace MediaLoader.Tests
{
	public class EnvironmentResolverTests
	{
		/// <summary>
		/// The text after the first colon chooses: no colon gives Production, an unknown suffix
		/// falls to Local, and an empty name before the colon still gives Production.
		/// </summary>
		[Theory]
		[InlineData("bob", EnvironmentType.Production)]
		[InlineData("bob:Sandbox", EnvironmentType.Sandbox)]
		[InlineData("bob:local", EnvironmentType.Local)]
		[InlineData("bob:elsewhere", EnvironmentType.Local)]
		[InlineData(":sandbox", EnvironmentType.Production)]
		public void EnvironmentIsReadAfterTheFirstColonOfTheUserName(string userName, EnvironmentType expected)
		{
			Assert.Equal(expected, EnvironmentResolver.GetEnvironment(userName));
		}
	}

	/// <summary>
	/// The Local environment's host is the LocalApiUrl appSettings value of the tests' copy of the
	/// program's app.config.
	/// </summary>
	[Collection("Server")]
	public class ProxyClientFactoryTests
	{
		private static readonly string localHost = ConfigurationManager.AppSettings["LocalApiUrl"];

		[Fact]
		public void LocalUserReachesTheConfiguredHostAndSendsOnlyTheName()
		{
			using (var listener = new HttpListener())
			{
				listener.Prefixes.Add(localHost + "/samvibeapi/");
				listener.Start();
				var received = listener.GetContextAsync();

				var call = Task.Run(() =>
				{
					using (var client = ProxyClientFactory.GenerateSamVibeRestClient("bob:local", "secret", new TestVersion()))
					using (var response = client.Proxy.Get("authenticate"))
					{
						return response.StatusCode;
					}
				});
				Assert.True(received.Wait(TimeSpan.FromSeconds(10)));
				var request = received.Result.Request;
				// Closing the response without writing to it sends status 200, which frees the
				// client's blocked call and is the status the last assertion expects.
				received.Result.Response.Close();

				Assert.Equal("/samvibeapi/authenticate", request.Url.AbsolutePath);
				// The environment suffix is not sent: the client was given "bob:local" yet the
				// header encodes "bob:secret".
				Assert.Equal("Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes("bob:secret")), request.Headers["Authorization"]);
				Assert.Equal("3.1.0.0", request.Headers["x-app-version"]);
				Assert.Equal(HttpStatusCode.OK, call.Result);
			}
		}

		[Fact]
		public void ListenAddressIsOnTheUsersHost()
		{
			Assert.Equal(localHost + "/webapi/station/7/listen", ProxyClientFactory.ResolvePlayerListenUri(7, "bob:local"));
		}

		private sealed class TestVersion : IApplicationCurrentVersion
		{
			public Version ApplicationVersion
			{
				get { return new Version(3, 1, 0, 0); }
			}
		}
	}
}
