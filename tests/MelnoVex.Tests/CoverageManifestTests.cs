/*
 * Checks that the empty generated coverage manifest returns nothing for category, view-model and
 * category queries.
 */
using MelnoVex.Generated;

namespace MelnoVex.Tests;

public class CoverageManifestTests
{
    [Fact]
    public void The_empty_manifest_answers_every_query_with_nothing()
    {
        Assert.Empty(CoverageManifest.GetEquationsByCategory("Beams"));
        Assert.Empty(CoverageManifest.GetEquationsByViewModel("Beam"));
        Assert.Empty(CoverageManifest.GetCategories());
    }
}
