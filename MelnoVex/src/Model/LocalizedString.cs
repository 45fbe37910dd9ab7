using System;
using System.Collections.Generic;
using System.Linq;

namespace MelnoVex.Model
{
    /// <summary>
    /// A translatable string with two ends: a runtime <see cref="Value"/> (localized/assembled now)
    /// and an optional <see cref="TranslationKey"/> (a stable identifier for emission).
    /// A string is either translatable or literal. Composition uses <c>+</c>: strings join, keys survive.
    /// </summary>
    public readonly struct LocalizedString
    {
        /// <summary>
        /// Exactly one role is set for each instance: a literal, a key, or a parts array.
        /// default(LocalizedString) has none set and counts as empty.
        /// </summary>
        private readonly string _literal;
        private readonly string _translationKey;
        private readonly LocalizedString[] _parts;

        private LocalizedString(string literal, string translationKey, LocalizedString[] parts)
        {
            _literal = literal;
            _translationKey = translationKey;
            _parts = parts;
        }

        /// <summary>A literal (untouched) string.</summary>
        public static LocalizedString Literal(string text)
            => new LocalizedString(text ?? string.Empty, null, null);

        /// <summary>Translatable by key, resolved at runtime through the host's localizer delegate.</summary>
        public static LocalizedString Translated(string key)
            => new LocalizedString(null, key, null);

        /// <summary>The empty literal.</summary>
        public static LocalizedString Empty => new LocalizedString(string.Empty, null, null);

        /// <summary>The runtime text — resolved with the host's localizer delegate when translatable.</summary>
        public string Value
        {
            get
            {
                // A composite is resolved part by part, so each translated part is looked up again
                // on every read of Value.
                if (_parts != null)
                {
                    return string.Concat(_parts.Select(p => p.Value));
                }
                if (_translationKey != null)
                {
                    // Every read of a translated Value calls the localizer; it is not cached.
                    return LocalizerProvider.GetText(_translationKey);
                }
                return _literal ?? string.Empty;
            }
        }

        /// <summary>True when the string is resolved by translation key.</summary>
        public bool IsTranslatable => _translationKey != null;

        /// <summary>The stable translation key, or null for literals.</summary>
        public string TranslationKey => _translationKey;

        /// <summary>True when this string is a composite of other strings.</summary>
        public bool IsComposite => _parts != null;

        /// <summary>Composite parts in order; empty for non-composite strings.</summary>
        public IReadOnlyList<LocalizedString> Parts => _parts ?? Array.Empty<LocalizedString>();

        /// <summary>
        /// True when this string carries no content: an empty literal, no translation key,
        /// no composite parts. Use this instead of <c>String.IsNullOrEmpty(x.Value)</c>,
        /// which would force resolution of translatable strings.
        /// </summary>
        public bool IsEmpty => _parts == null && _translationKey == null && string.IsNullOrEmpty(_literal);

        /// <summary>Concatenation preserves keys: composites keep both ends, runtime text joins.</summary>
        public static LocalizedString operator +(LocalizedString a, LocalizedString b)
        {
            // Composites are flattened into one level, so a + b + c yields three parts and never
            // nested composites. Empty operands are kept as parts.
            var parts = new List<LocalizedString>();
            if (a._parts != null)
            {
                parts.AddRange(a._parts);
            }
            else
            {
                parts.Add(a);
            }

            if (b._parts != null)
            {
                parts.AddRange(b._parts);
            }
            else
            {
                parts.Add(b);
            }
            return new LocalizedString(null, null, parts.ToArray());
        }

        public static LocalizedString operator +(string a, LocalizedString b)
            => Literal(a) + b;

        public static LocalizedString operator +(LocalizedString a, string b)
            => a + Literal(b);
    }
}
