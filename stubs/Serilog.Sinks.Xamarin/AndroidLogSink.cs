// Stands in for Serilog.Sinks.Xamarin (WriteTo.AndroidLog()): a Serilog sink that writes each event to the Android
// stand-in's log (Android.Util.Log) at the matching priority.
using System;
using System.IO;
using Serilog;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;
using Serilog.Formatting;
using Serilog.Formatting.Display;

// In the global namespace, so `.WriteTo.AndroidLog()` is found by callers that import no Serilog namespace.
public static class LoggerConfigurationXamarinExtensions
{
    public const string DefaultAndroidLogOutputTemplate = "{Message:lj}{NewLine}{Exception}";

    public static LoggerConfiguration AndroidLog(this LoggerSinkConfiguration sinkConfiguration,
        LogEventLevel restrictedToMinimumLevel = LevelAlias.Minimum,
        string outputTemplate = DefaultAndroidLogOutputTemplate,
        IFormatProvider formatProvider = null)
    {
        if (sinkConfiguration == null) throw new ArgumentNullException(nameof(sinkConfiguration));
        var formatter = new MessageTemplateTextFormatter(outputTemplate, formatProvider);
        return sinkConfiguration.Sink(new Serilog.Sinks.Xamarin.AndroidLogSink(formatter), restrictedToMinimumLevel);
    }
}

namespace Serilog.Sinks.Xamarin
{
    public class AndroidLogSink : ILogEventSink
    {
        private const string Tag = "Serilog";
        private readonly ITextFormatter _formatter;

        public AndroidLogSink(ITextFormatter formatter)
        {
            _formatter = formatter ?? throw new ArgumentNullException(nameof(formatter));
        }

        public void Emit(LogEvent logEvent)
        {
            using var writer = new StringWriter();
            _formatter.Format(logEvent, writer);
            var message = writer.ToString().TrimEnd();
            switch (logEvent.Level)
            {
                case LogEventLevel.Verbose: Android.Util.Log.Verbose(Tag, message); break;
                case LogEventLevel.Debug: Android.Util.Log.Debug(Tag, message); break;
                case LogEventLevel.Information: Android.Util.Log.Info(Tag, message); break;
                case LogEventLevel.Warning: Android.Util.Log.Warn(Tag, message); break;
                default: Android.Util.Log.Error(Tag, message); break;
            }
        }
    }
}
