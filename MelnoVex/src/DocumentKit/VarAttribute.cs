/*
 * Attribute for a field or property that carries its display metadata. An Auto value of
 * int.MinValue means Auto was not set, which HasAuto reports.
 */
using System;

namespace DocumentKit
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class VarAttribute : Attribute
    {
        public string Symbol { get; set; }
        public string Unit { get; set; }
        public string Format { get; set; }
        public string Explanation { get; set; }
        public string TranslationKey { get; set; }

        public int Auto { get; set; } = int.MinValue;
        
        public bool HasAuto => !(Auto == int.MinValue);
    }
}
