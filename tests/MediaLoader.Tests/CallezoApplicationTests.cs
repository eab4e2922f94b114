/*
 * Checks CallezoApplication with one module that counts its calls, passed as GUI starter and
 * registered as startable and stopable, then started twice and closed twice.
 */
using DorlaBex.Callezo.Core;
using Xunit;

namespace MediaLoader.Tests
{
	public class CallezoApplicationTests
	{
		private class Module : IStartable, IStopable, IApplicationGuiStarter
		{
			public int Started, Stopped, GuiStarted;

			public void StartModule() { this.Started++; }

			public void StopModule() { this.Stopped++; }

			public void Start() { this.GuiStarted++; }
		}

		[Fact]
		public void StartablesRunOnceOnStartAndStopablesOnceOnClose()
		{
			var module = new Module();
			using (var application = new CallezoApplication(module))
			{
				application.RegisterStartables(new IStartable[] { module });
				application.RegisterStopables(new IStopable[] { module });

				application.Start();
				application.Start();
				Assert.True(application.Close());
				Assert.True(application.Close());
			}

			// Counts of 1 show the repeated Start and Close did nothing more, though Close still
			// returned true.
			Assert.Equal(1, module.Started);
			Assert.Equal(1, module.GuiStarted);
			Assert.Equal(1, module.Stopped);
		}
	}
}
