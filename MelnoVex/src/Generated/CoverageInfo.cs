namespace MelnoVex.Generated;

/// <summary>
/// One equation listed in the coverage manifest.
/// </summary>
public class EquationInfo
{
    public string Category { get; init; }

    public string[] ViewModelTypes { get; init; } = [];
}

/// <summary>
/// One table listed in the coverage manifest.
/// </summary>
public class TableInfo
{
}

/// <summary>
/// One Image() call listed in the coverage manifest.
/// </summary>
public class ImageMethodInfo
{
}
