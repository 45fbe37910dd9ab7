namespace MelnoVex.Interfaces;

/// <summary>
/// An operator written between two document values, such as a comparison sign.
/// </summary>
public interface IDocumentOperator
{
	string Value { get; }

	string Symbol { get; }
}
