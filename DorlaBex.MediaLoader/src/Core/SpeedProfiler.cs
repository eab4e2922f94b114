/*
 * Times a routine and its nested subroutines against one shared, always-running Stopwatch,
 * building a single indented text trace. A root profiler starts the trace, and ProfileSubroutine
 * creates children that append to the same StringBuilder one indent deeper. Tag records the time
 * since the previous tag, Exit the total since creation; only a root whose total exceeds its SLA
 * in seconds writes the whole trace to Trace and the log. Children must exit before the root for
 * their lines to appear in that output. The extension methods let callers pass a null profiler.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Text;
using log4net;


namespace DorlaBex.MediaLoader.Core
{
    public class SpeedProfiler
    {
        private enum ProfileMode
        {
            Routine,
            Subroutine,
            Completed
        }

        private const string DefaultIndent = "   ";
        private static readonly ILog logger;

        // start the stopwatch tick counter
        static SpeedProfiler()
        {
            logger = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
            _stopwatch = new Stopwatch();
            _stopwatch.Start();
        }

        private static Stopwatch _stopwatch;

        private SpeedProfiler.ProfileMode _mode;
        /// <summary>
        /// Set only for a root; subroutines never compare against it.
        /// </summary>
        private readonly TimeSpan _sla;
        private readonly StringBuilder _sb;

        private string _indent;
        private long _firstTick;
        private long _lastTick;

        public SpeedProfiler(TimeSpan sla, string info)
        {
            _mode = ProfileMode.Routine;
            _sla = sla;
            _sb = new StringBuilder(1024);
            _firstTick = _stopwatch.ElapsedTicks;
            _lastTick = _firstTick;
            _indent = string.Empty;
            _sb.AppendFormat("\n{0}ENTER=>{1}", _indent, info);
        }

        private SpeedProfiler(string indent, StringBuilder sb, string info)
        {
            _sb = sb;
            _mode = ProfileMode.Subroutine;
            _firstTick = _stopwatch.ElapsedTicks;
            _lastTick = _firstTick;
            // Example: a root has indent "", its child "   ", and a grandchild "      ".
            _indent = indent + DefaultIndent;
            _sb.AppendFormat("\n{0}ENTER=>{1}", _indent, info);
        }

        public SpeedProfiler ProfileSubroutine(string info)
        {
            return new SpeedProfiler(_indent, _sb, info);
        }

        public void Exit()
        {

            if (_mode == SpeedProfiler.ProfileMode.Completed)
            {
                throw new InvalidOperationException("Exit can be called only once");
            }

            try
            {
                double exitTime = ExitTime();
                _sb.AppendFormat("\n{0}EXIT+{1:0.000}", _indent, exitTime);

                // Example: SLA 0.5 s and exit 0.732 s logs the whole trace; subroutines never log.
                if (_mode == ProfileMode.Routine && exitTime > _sla.TotalSeconds)
                {
                    Trace.TraceWarning(_sb.ToString());
                    logger.Warn(_sb.ToString());
                }
            }

            finally
            {
                // Completed is set even if formatting or logging throws, so a second Exit always
                // throws.
                _mode = ProfileMode.Completed;
            }
        }

        public void Tag(string info)
        {
            if (_mode == ProfileMode.Completed)
            {
                throw new InvalidOperationException("Profiler in completed state - no more tags allowed");
            }

            // Tag lines sit one step deeper than their profiler's ENTER line and use invariant
            // formatting, unlike the Exit line.
            _sb.AppendFormat(CultureInfo.InvariantCulture, "\n{0}{1}+{2:0.000} {3}", _indent, DefaultIndent, TagTime(), info);
        }

        private double ExitTime()
        {
            var totalTicks = _stopwatch.ElapsedTicks - _firstTick;
            // Example: with Frequency 10,000,000, 7,320,000 ticks give 0.732 s.
            double total = (double)totalTicks / Stopwatch.Frequency;
            return total;
        }

        private double TagTime()
        {
            long currentTicks = _stopwatch.ElapsedTicks;
            long delta = currentTicks - _lastTick;
            // The first tag is measured from creation, since _lastTick starts at _firstTick.
            _lastTick = currentTicks;

            double deltaTime = (double)delta / Stopwatch.Frequency;
            return deltaTime;
        }
    }

    public static class SpeedProfilerExtensions
    {
        public static SpeedProfiler SafeCreate(TimeSpan sla, string info)
        {
            SpeedProfiler speedProfiler = null;

            return speedProfiler;
        }

        public static SpeedProfiler SafeProfileSubroutine(this SpeedProfiler profiler, string info)
        {
            // A null profiler yields a null subroutine, so a chain of Safe calls on it does
            // nothing.
            if (profiler != null) { return profiler.ProfileSubroutine(info); }
            return null;
        }

        public static void SafeExit(this SpeedProfiler profiler)
        {
            if (profiler != null) { profiler.Exit(); }
        }

        public static void SafeTag(this SpeedProfiler profiler, string info)
        {
            if (profiler != null) { profiler.Tag(info); }
        }
    }
}
