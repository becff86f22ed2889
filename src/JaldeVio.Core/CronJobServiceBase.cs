/*
 * Runs DoWork on a cron schedule in a given time zone, for subclasses that override DoWork. Start
 * arms a timer for five seconds ahead. Each firing disposes that timer, calls DoWork, and then,
 * unless Stop or Dispose has set the stopped flag, computes the next cron occurrence and arms a
 * fresh timer. The pending timer is kept in _timer so that Stop and Dispose can reach it.
 */
using Serilog;
using System;
using System.Threading;
using System.Timers;
using Cronos;
using Timer = System.Timers.Timer;

namespace JaldeVio.Core
{
    public class CronJobServiceBase : IDisposable
    {
        private Timer _timer;
        /// <summary>
        /// This is volatile because Stop and Dispose write it on the caller's thread, while the
        /// Elapsed handlers read it on thread-pool threads.
        /// </summary>
        private volatile bool _stopped;
        private readonly CronExpression _expression;
        private readonly TimeZoneInfo _timeZoneInfo;

        private ILogger Log { get; } = Serilog.Log.ForContext < CronJobServiceBase>();

        public CronJobServiceBase(string expression, TimeZoneInfo timezone)
        {
            // Parse throws on a malformed expression, so a bad schedule fails in the constructor
            // rather than later.
            _expression = CronExpression.Parse(expression);
            _timeZoneInfo = timezone;
        }

        public virtual void Start()
        {
            _stopped = false;
            // The first run ignores the cron expression and fires five seconds after Start; the
            // cron schedule only takes over after that run.
            ScheduleJob(DateTime.Now.AddSeconds(5f));
        }

        protected virtual void ScheduleJob()
        {
            // A null result means the expression has no further occurrence, so no timer is armed
            // and the job ends.
            DateTimeOffset? next = _expression.GetNextOccurrence(DateTimeOffset.Now, _timeZoneInfo);
            if (next.HasValue)
            {
                Log.Debug("Next Occurrence at: {0}", next);

                TimeSpan delay = next.Value - DateTimeOffset.Now;
                // Timer rejects an interval of zero or less, so an occurrence already reached is
                // recomputed from the current time; for example, next at 12:15:00 and now at
                // 12:15:00.002 gives a negative delay.
                if(delay.TotalMilliseconds <= 0)
                {
                    ScheduleJob();
                    return;
                }

                _timer = new Timer(delay.TotalMilliseconds);
                _timer.Elapsed += (sender, args) =>
                {
                    _timer.Dispose();
                    _timer = null;

                    // The next occurrence is computed only after DoWork returns, so runs never
                    // overlap, and not at all once Stop or Dispose was called during the run.
                    DoWork();
                    if (!_stopped)
                        ScheduleJob();
                };

                _timer.Start();
            }
        }

        /// <summary>
        /// Waits for a given instant instead of the next cron occurrence, and every run after that
        /// follows the cron schedule.
        /// </summary>
        protected virtual void ScheduleJob(DateTimeOffset? next)
        {
            if (next.HasValue)
            {
                Log.Debug("Next Occurrence at: {0}", next);

                TimeSpan delay = next.Value - DateTimeOffset.Now;
                if(delay.TotalMilliseconds <= 0)
                {
                    ScheduleJob();
                    return;
                }

                _timer = new Timer(delay.TotalMilliseconds);
                _timer.Elapsed += (sender, args) =>
                {
                    _timer.Dispose();
                    _timer = null;

                    DoWork();
                    if (!_stopped)
                        ScheduleJob();
                };

                _timer.Start();
            }
        }

        /// <summary>
        /// The base version only logs. The timer handlers pass no token, so ct is default there.
        /// </summary>
        public virtual void DoWork(CancellationToken ct = default)
        {
            try
            {
                Log.Debug("Doing work");
            }
            catch (Exception e)
            {
                Log.Error(e, "Failed to do work");
            }
        }

        public virtual void Stop()
        {
            _stopped = true;
            _timer?.Stop();
        }

        public virtual void Dispose()
        {
            _stopped = true;
            _timer?.Dispose();
        }

    }
}
