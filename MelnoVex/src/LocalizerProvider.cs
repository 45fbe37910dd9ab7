using System;
using System.Collections.Generic;
using System.Xml;

namespace MelnoVex;

/// <summary>
/// Provides centralized access to the localization function.
/// </summary>
public static class LocalizerProvider
{
    /// <summary>
    /// The file is read once on first lookup; Lazy&lt;T&gt; defaults to a thread-safe one-time
    /// initialization.
    /// </summary>
    private static readonly Lazy<Dictionary<string, string>> _defaultStrings = new(LoadDefaultStrings);

    /// <summary>
    /// Gets or sets the function for translating localization keys.
    /// </summary>
    /// <remarks>
    /// By default, this returns the default English translation.
    /// </remarks>
    public static Func<string, string> GetText { get; set; } = DefaultGetText;

    /// <summary>
    /// Gets the default English translation for a localization key.
    /// Loaded from dce_lang_en.xml embedded in the assembly.
    /// </summary>
    public static string DefaultGetText(string key)
    {
        // An unknown key yields a visible placeholder instead of throwing, so gaps show up in the
        // report text.
        if (_defaultStrings.Value.TryGetValue(key, out var value))
            return value;
        return $"Missing text: {key}";
    }

    private static Dictionary<string, string> LoadDefaultStrings()
    {
        var dict = new Dictionary<string, string>(StringComparer.Ordinal);
        var assembly = typeof(LocalizerProvider).Assembly;
        // FileName is "Resources/dce_lang_en.xml", namespace prefix matches main namespace
        using var stream = assembly.GetManifestResourceStream("MelnoVex.Resources.dce_lang_en.xml");
        // When the resource is absent, the dictionary stays empty and every key returns the
        // placeholder.
        if (stream == null) return dict;

        var doc = new XmlDocument();
        // With no resolver, loading never fetches external DTDs or entities.
        doc.XmlResolver = null;
        doc.Load(stream);
        var nodes = doc.SelectNodes("/strings/string");
        if (nodes == null) return dict;

        foreach (XmlNode node in nodes)
        {
            var lcid = node.Attributes?["lcid"]?.Value;
            var text = node.Attributes?["text"]?.Value;
            // Entries without an lcid are skipped, an empty text is kept, and a repeated lcid
            // keeps the last entry.
            if (!string.IsNullOrEmpty(lcid) && text != null)
                dict[lcid] = text;
        }
        return dict;
    }
}
