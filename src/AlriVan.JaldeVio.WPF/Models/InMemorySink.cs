using System.Collections.Concurrent;
using Serilog.Core;
using Serilog.Events;

namespace AlriVan.JaldeVio.WPF.Models
{
    /// <summary>
    /// Keeps the latest rendered log lines for the log dialog and hands each new one to
    /// PublishLogs, once the dialog has set it.
    /// </summary>
    public class InMemorySink : ILogEventSink
    {
        private const int Capacity = 100;
        private readonly ConcurrentQueue<string> _events = new ConcurrentQueue<string>();

        public IEnumerable<string> Events => _events.ToArray();

        public Action<string> PublishLogs { get; set; }

        public void Emit(LogEvent logEvent)
        {
            var message = $"{logEvent.Timestamp:HH:mm:ss} [{logEvent.Level}] {logEvent.RenderMessage()}";
            if (logEvent.Exception != null)
            {
                message += Environment.NewLine + logEvent.Exception.Message;
            }

            _events.Enqueue(message);
            while (_events.Count > Capacity && _events.TryDequeue(out _))
            {
            }

            PublishLogs?.Invoke(message);
        }
    }
}
