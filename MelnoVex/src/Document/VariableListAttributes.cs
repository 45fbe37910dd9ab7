using System;

namespace MelnoVex.Document
{
    /// <summary>
    /// Marks a partial method whose body the VariableListGenerator writes: it lists the [VarItem]
    /// properties of the view model named by ViewModelProperty.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public class GenerateVariableListAttribute : Attribute
    {
        /// <summary>
        /// The member of the containing class that holds the view model, e.g. "Engine".
        /// </summary>
        public string ViewModelProperty { get; set; }

        public string Separator { get; set; }
    }

    /// <summary>
    /// One entry of a generated variable list; its symbol and unit come from the property's [Var].
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class VarItemAttribute : Attribute
    {
        public VarItemAttribute(string property)
        {
            Property = property;
        }

        public string Property { get; set; }

        /// <summary>
        /// A C# condition written into the generated code; the entry is listed only when it holds.
        /// </summary>
        public string When { get; set; }

        public bool WhenNotZero { get; set; }

        /// <summary>
        /// Position in the list; entries without it keep their declaration order.
        /// </summary>
        public int Order { get; set; }

        /// <summary>
        /// Written as a subscript after the symbol.
        /// </summary>
        public string Suffix { get; set; }
    }
}
