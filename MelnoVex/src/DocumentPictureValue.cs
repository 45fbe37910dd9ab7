/*
 * Wraps a picture name as a document value: Value returns the name given at construction, while
 * Symbol is empty and Attributes holds no entries.
 */
using System.Collections.Generic;

namespace MelnoVex
{
    public class DocumentPictureValue : IDocumentValue
    {
        private readonly string pictureName;

        public DocumentPictureValue(string pictureName)
        {
            this.pictureName = pictureName;
        }

        public string Value
        {
            get { return pictureName; }
        }

        public string Symbol
        {
            get { return string.Empty; }
        }

        public Dictionary<string, string> Attributes
        {
            // A new empty dictionary is built on each call, so entries a caller adds are not kept.
            get { return new Dictionary<string, string>(); }
        }
    }
}
