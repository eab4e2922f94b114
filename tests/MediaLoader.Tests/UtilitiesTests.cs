/*
 * Checks two utilities: trace output written through the standard Trace class reaches log4net via
 * Log4NetTraceListener, and AssignThreadName names an unnamed thread after its caller but keeps a
 * name already set. Each started thread records its final name in a shared concurrent dictionary,
 * which the test reads only after joining both threads.
 */
using System.Diagnostics;
using System.Linq;
using System.Threading;
using DorlaBex.MediaLoader.Utilities;
using Evlalio.Utilities.Threading;
using log4net.Appender;
using log4net.Config;
using Xunit;

namespace MediaLoader.Tests
{
	public class UtilitiesTests
	{
		[Fact]
		public void TraceMessageReachesLog4Net()
		{
			var appender = new MemoryAppender();
			var repository = log4net.LogManager.GetRepository(typeof(Log4NetTraceListener).Assembly);
			// Configures the repository that owns the listener's logger, so its events land in the
			// memory appender.
			BasicConfigurator.Configure(repository, appender);
			var listener = new Log4NetTraceListener();
			Trace.Listeners.Add(listener);
			try
			{
				Trace.WriteLine("station loaded");
			}
			finally
			{
				// Done in finally so later tests' trace output never reaches log4net, even if
				// WriteLine throws.
				Trace.Listeners.Remove(listener);
				repository.ResetConfiguration();
			}

			Assert.Contains(appender.GetEvents(), e => e.RenderedMessage == "station loaded" && e.LoggerName == typeof(Log4NetTraceListener).FullName);
		}

		[Fact]
		public void AssignThreadNameNamesAnUnnamedThreadAfterItsCallerAndKeepsAnExistingName()
		{
			var first = new Thread(this.NameThread);
			var second = new Thread(this.NameThread) { Name = "worker" };
			first.Start();
			second.Start();
			// Joining both threads first ensures each has stored its name before the asserts.
			first.Join();
			second.Join();

			Assert.StartsWith(typeof(UtilitiesTests).FullName + "_", this.names[first]);
			Assert.Equal("worker", this.names[second]);
		}

		/// <summary>
		/// Concurrent because both threads write at once; keyed by thread so each name is read back
		/// separately.
		/// </summary>
		private readonly System.Collections.Concurrent.ConcurrentDictionary<Thread, string> names = new System.Collections.Concurrent.ConcurrentDictionary<Thread, string>();

		private void NameThread()
		{
			this.AssignThreadName();
			this.names[Thread.CurrentThread] = Thread.CurrentThread.Name;
		}
	}
}
