/*
 * Checks that generated code works for a class outside any namespace, a partial class nested in a
 * generic class, and attribute texts with quotes and backslashes. These classes share simple names
 * with those in GeneratorTests, so the test names global::Beam. The report's RenderVariableList
 * only records the equations it is given, so the test can read their symbols.
 */
using DocumentKit;
using MelnoVex;
using MelnoVex.Document;
using MelnoVex.Tests;

// Outside any namespace and internal, sharing their simple names with the classes in GeneratorTests.

internal class Beam
{
    /// <summary>
    /// The verbatim strings hold quotes and a backslash; the test expects both texts back
    /// unchanged.
    /// </summary>
    [Var(Symbol = @"\text{""b""}", Unit = "m", Explanation = "width \"b\" in C:\\beams")]
    public double Width { get; set; }
}

internal partial class Frame<T>
{
    internal partial class BeamReport
    {
        /// <summary>
        /// ReportSettings is the record declared in GeneratorTests, reached through the
        /// MelnoVex.Tests import.
        /// </summary>
        private readonly ReportSettings _documentSettings = new(new TestUnits());

        /// <summary>
        /// A Var property on the report itself is what lets the test call report.Vars().
        /// </summary>
        [Var(Symbol = "h", Unit = "m")]
        public double Height { get; set; }

        public Beam Beam { get; set; }

        public List<DocumentEquation> Rendered { get; private set; }

        [GenerateVariableList(ViewModelProperty = "Beam")]
        [VarItem("Width")]
        private partial EquationBlockBuilder[] Widths();

        public EquationBlockBuilder[] Render() => Widths();

        private EquationBlockBuilder[] RenderVariableList(List<DocumentEquation> equations)
        {
            Rendered = equations;
            // Returns no builders, since only Rendered is inspected.
            return [];
        }
    }
}

namespace MelnoVex.Tests
{
    public class GeneratorPlacesTests
    {
        [Fact]
        public void Generated_code_fits_nested_generic_and_global_classes_and_quoted_texts()
        {
            // global:: picks the namespace-less Beam; inside MelnoVex.Tests the bare name would
            // mean MelnoVex.Tests.Beam.
            var beam = new global::Beam { Width = 0.3 };
            var report = new Frame<int>.BeamReport { Beam = beam, Height = 12 };
            report.Render();

            Assert.Equal("width \"b\" in C:\\beams", beam.Vars().Width.Explanation);
            Assert.Equal(12, report.Vars().Height.Value);
            Assert.Equal(["\\text{\"b\"}"], report.Rendered.Select(e => e.Symbol));
        }
    }
}
