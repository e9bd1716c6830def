// Stands in for MvvmCross (MvvmCross.Binding.Parse, the "Swiss" binding text of MvxBind attributes): turns
// "Text Name; Click GoCommand, CommandParameter=1" into binding descriptions and creates them on a binding context.
// Supported: "Target Source" pairs split by ';', Source a path ("A.B[0]", "." or empty for the data context itself) or
// "Converter(Path)"/"Converter(Path, parameter)", then ", Key=Value" options: Converter, ConverterParameter, FallbackValue,
// Mode (TwoWay, OneWay, OneTime, OneWayToSource, Default), CommandParameter. Values: 'quoted' or "quoted" text,
// true/false, null, whole numbers (long), decimals (double), else the bare text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using MvvmCross.Binding.Bindings;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Logging;

namespace MvvmCross.Binding.Parse
{
    public static class MvxBindingDescriptionParser
    {
        /// <summary>The binding descriptions of a binding text (converters looked up by name; unknown ones are warned about and left out).</summary>
        public static IList<MvxBindingDescription> Parse(string text)
        {
            var result = new List<MvxBindingDescription>();
            foreach (var part in Split(text ?? string.Empty, ';'))
            {
                var line = part.Trim();
                if (line.Length == 0)
                    continue;
                try
                {
                    result.Add(ParseOne(line));
                }
                catch (FormatException ex)
                {
                    MvxLog.Warn($"binding: cannot read '{line}': {ex.Message}");
                }
            }
            return result;
        }

        private static MvxBindingDescription ParseOne(string line)
        {
            var pieces = Split(line, ',');
            var head = pieces[0].Trim();
            var space = 0;
            while (space < head.Length && !char.IsWhiteSpace(head[space]))
                space++;
            var description = new MvxBindingDescription { TargetName = head.Substring(0, space) };
            var source = head.Substring(space).Trim();
            string converterName = null;
            object commandParameter = null;
            var hasCommandParameter = false;
            var open = source.IndexOf('(');
            if (open > 0 && source.EndsWith(")", StringComparison.Ordinal) && IsName(source.Substring(0, open)))
            {
                converterName = source.Substring(0, open);
                var args = Split(source.Substring(open + 1, source.Length - open - 2), ',');
                source = args[0].Trim();
                if (args.Count > 1)
                    description.ConverterParameter = Value(args[1]);
            }
            description.SourcePath = source.Length == 0 || source == "." ? null : source;
            for (var i = 1; i < pieces.Count; i++)
            {
                var option = pieces[i];
                var equals = option.IndexOf('=');
                if (equals < 0)
                    throw new FormatException($"'{option.Trim()}' is not Key=Value");
                var key = option.Substring(0, equals).Trim();
                var raw = option.Substring(equals + 1);
                switch (key.ToLowerInvariant())
                {
                    case "converter":
                        converterName = raw.Trim().Trim('\'', '"');
                        break;
                    case "converterparameter":
                        description.ConverterParameter = Value(raw);
                        break;
                    case "fallbackvalue":
                        description.FallbackValue = Value(raw);
                        description.HasFallbackValue = true;
                        break;
                    case "mode":
                        if (!Enum.TryParse(raw.Trim(), true, out MvxBindingMode mode))
                            throw new FormatException($"unknown Mode '{raw.Trim()}'");
                        description.Mode = mode;
                        break;
                    case "commandparameter":
                        commandParameter = Value(raw);
                        hasCommandParameter = true;
                        break;
                    default:
                        throw new FormatException($"unknown option '{key}'");
                }
            }
            if (string.IsNullOrEmpty(description.TargetName))
                throw new FormatException("no target");
            if (converterName != null)
            {
                description.Converter = MvxBindingSingletonCache.ValueConverterLookup.Find(converterName);
                if (description.Converter == null)
                    MvxLog.Warn($"binding: value converter '{converterName}' not found");
            }
            if (hasCommandParameter)
                description.Converter = new MvxCommandParameterValueConverter(commandParameter);
            return description;
        }

        private static bool IsName(string s)
        {
            if (s.Length == 0 || !(char.IsLetter(s[0]) || s[0] == '_'))
                return false;
            foreach (var c in s)
                if (!char.IsLetterOrDigit(c) && c != '_')
                    return false;
            return true;
        }

        private static object Value(string raw)
        {
            var s = raw.Trim();
            if (s.Length >= 2 && (s[0] == '\'' || s[0] == '"') && s[s.Length - 1] == s[0])
                return s.Substring(1, s.Length - 2).Replace("\\" + s[0], s[0].ToString());
            if (string.Equals(s, "true", StringComparison.OrdinalIgnoreCase))
                return true;
            if (string.Equals(s, "false", StringComparison.OrdinalIgnoreCase))
                return false;
            if (string.Equals(s, "null", StringComparison.OrdinalIgnoreCase))
                return null;
            if (long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out var l))
                return l;
            if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var d))
                return d;
            return s;
        }

        /// <summary>Splits at the separator outside quotes, brackets and parentheses.</summary>
        private static List<string> Split(string text, char separator)
        {
            var parts = new List<string>();
            var current = new StringBuilder();
            var depth = 0;
            char quote = '\0';
            for (var i = 0; i < text.Length; i++)
            {
                var c = text[i];
                if (quote != '\0')
                {
                    if (c == '\\' && i + 1 < text.Length)
                    {
                        current.Append(c).Append(text[++i]);
                        continue;
                    }
                    if (c == quote)
                        quote = '\0';
                }
                else if (c == '\'' || c == '"')
                    quote = c;
                else if (c == '(' || c == '[')
                    depth++;
                else if ((c == ')' || c == ']') && depth > 0)
                    depth--;
                else if (c == separator && depth == 0)
                {
                    parts.Add(current.ToString());
                    current.Clear();
                    continue;
                }
                current.Append(c);
            }
            parts.Add(current.ToString());
            return parts;
        }
    }
}

namespace MvvmCross.Binding.BindingContext
{
    using MvvmCross.Binding.Parse;

    public static class MvxBindingContextTextExtensions
    {
        /// <summary>Creates the bindings of a binding text ("Text Name; Click GoCommand") for the target on the context.</summary>
        public static void AddBindings(this IMvxBindingContext context, object target, string bindingText, object clearKey = null)
        {
            if (context == null || target == null || string.IsNullOrWhiteSpace(bindingText))
                return;
            foreach (var description in MvxBindingDescriptionParser.Parse(bindingText))
            {
                if (context is MvxBindingContext mvxContext)
                {
                    mvxContext.Bind(target, description, clearKey);
                    continue;
                }
                if (MvxBindingSingletonCache.TargetBindingFactory.TryCreateBinding(target, description.TargetName, out var targetBinding) && targetBinding != null)
                    context.RegisterBinding(clearKey ?? target, new MvxFullBinding(description, targetBinding));
            }
        }
    }
}
