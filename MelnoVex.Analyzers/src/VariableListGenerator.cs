using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace MelnoVex.Analyzers
{
	/// <summary>
	/// Source generator for [GenerateVariableList] methods.
	/// </summary>
	[Generator]
	public class VariableListGenerator : ISourceGenerator
	{
		public void Initialize( GeneratorInitializationContext context )
		{
			context.RegisterForSyntaxNotifications( () => new VariableListSyntaxReceiver() );
		}

		public void Execute( GeneratorExecutionContext context )
		{
			if( context.SyntaxReceiver is not VariableListSyntaxReceiver receiver )
				return;

			Compilation compilation = context.Compilation;
			var classMethods = new Dictionary<INamedTypeSymbol, List<VariableListMethodInfo>>( SymbolEqualityComparer.Default );

			foreach( var methodDecl in receiver.CandidateMethods )
			{
				IMethodSymbol? methodSymbol = compilation.GetSemanticModel( methodDecl.SyntaxTree )
					.GetDeclaredSymbol( methodDecl );
				if( methodSymbol is null )
					continue;

				var genAttr = methodSymbol.GetAttributes()
					.FirstOrDefault( a => a.AttributeClass?.Name == "GenerateVariableListAttribute" );
				if( genAttr is null )
					continue;

				var methodInfo = ExtractMethodInfo( methodSymbol, genAttr, compilation );
				if( methodInfo is null )
					continue;

				// Resolve [Var] attributes from the ViewModelProperty's type
				ResolveVarAttributes( methodInfo, methodSymbol.ContainingType, compilation );

				var containingClass = methodSymbol.ContainingType;
				if( !classMethods.ContainsKey( containingClass ) )
					classMethods[containingClass] = new List<VariableListMethodInfo>();
				classMethods[containingClass].Add( methodInfo );
			}

			// Generate partial class with method bodies
			foreach( var pair in classMethods )
			{
				var classSymbol = pair.Key;
				var methods = pair.Value;
				if( methods.Count == 0 )
					continue;

				string generatedSource = GeneratePartialClass( classSymbol, methods, compilation );
				string fileName = classSymbol.ToDisplayString().Replace( '<', '{' ).Replace( '>', '}' ) + "_VariableLists.g.cs";
				context.AddSource( fileName, Microsoft.CodeAnalysis.Text.SourceText.From( generatedSource, Encoding.UTF8 ) );
			}
		}

		private VariableListMethodInfo? ExtractMethodInfo( IMethodSymbol methodSymbol, AttributeData genAttr, Compilation compilation )
		{
			var info = new VariableListMethodInfo
			{
				MethodName = methodSymbol.Name,
				ReturnType = methodSymbol.ReturnType.ToDisplayString(),
			};

			// Extract attribute properties
			foreach( var namedArg in genAttr.NamedArguments )
			{
				if( namedArg.Key == "ViewModelProperty" )
					info.ViewModelProperty = namedArg.Value.Value?.ToString();
				else if( namedArg.Key == "Separator" )
					info.Separator = namedArg.Value.Value?.ToString();
			}

			if( string.IsNullOrEmpty( info.ViewModelProperty ) )
				return null;

			// Extract [VarItem] attributes
			var varAttributes = methodSymbol.GetAttributes()
				.Where( a => a.AttributeClass?.Name == "VarItemAttribute" )
				.ToList();

			int order = 0;
			foreach( var varAttr in varAttributes )
			{
				var varItem = new VariableItemInfo();
				varItem.Order = order++;

				// First constructor arg is the property name
				if( varAttr.ConstructorArguments.Length > 0 )
					varItem.Property = varAttr.ConstructorArguments[0].Value?.ToString();

				foreach( var namedArg in varAttr.NamedArguments )
				{
					switch( namedArg.Key )
					{
						case "Property":
							varItem.Property = namedArg.Value.Value?.ToString();
							break;
						case "When":
							varItem.When = namedArg.Value.Value?.ToString();
							break;
						case "WhenNotZero":
							varItem.WhenNotZero = (bool)(namedArg.Value.Value ?? false);
							break;
						case "Order":
							varItem.Order = (int)(namedArg.Value.Value ?? order);
							break;
						case "Suffix":
							varItem.Suffix = namedArg.Value.Value?.ToString();
							break;
					}
				}

				if( !string.IsNullOrEmpty( varItem.Property ) )
					info.Variables.Add( varItem );
			}

			return info;
		}

		/// <summary>
		/// Resolve [Var] attributes on the properties of the ViewModelProperty's type.
		/// Looks up the property (e.g., "Engine") on the containing class,
		/// then gets its type's properties and their [Var] attributes.
		/// </summary>
		private void ResolveVarAttributes( VariableListMethodInfo methodInfo, INamedTypeSymbol containingClass, Compilation compilation )
		{
			// Find the ViewModelProperty on the containing class
			var vmProp = FindProperty( containingClass, methodInfo.ViewModelProperty );
			if( vmProp is null )
				return;

			// Get the type of the ViewModelProperty
			var vmType = vmProp.Type as INamedTypeSymbol;
			if( vmType is null )
				return;

			// For each variable item, resolve [Var] from the corresponding property on the VM type
			foreach( var varItem in methodInfo.Variables )
			{
				var varProp = FindProperty( vmType, varItem.Property );
				if( varProp is null )
					continue;

				var varAttr = varProp.GetAttributes()
					.FirstOrDefault( a => a.AttributeClass?.Name == "VarAttribute" );
				if( varAttr is null )
					continue;

				// Extract Symbol and Unit from [Var]
				foreach( var namedArg in varAttr.NamedArguments )
				{
					if( namedArg.Key == "Symbol" )
						varItem.Symbol = namedArg.Value.Value?.ToString();
					else if( namedArg.Key == "Unit" )
						varItem.Unit = namedArg.Value.Value?.ToString();
				}
			}
		}

		/// <summary>
		/// Finds a property by name on a type, searching base types.
		/// Supports dotted paths like "Parent.Engine".
		/// </summary>
		private IPropertySymbol? FindProperty( INamedTypeSymbol type, string propertyName )
		{
			if( type is null || string.IsNullOrEmpty( propertyName ) )
				return null;

			// Handle dotted paths: "Parent.Engine" → find Parent on type, then Engine on Parent's type
			string[] parts = propertyName.Split( '.' );
			var currentType = type;
			IPropertySymbol? result = null;

			foreach( string part in parts )
			{
				result = currentType?.GetMembers( part ).OfType<IPropertySymbol>().FirstOrDefault();
				if( result is null )
				{
					// Search base types
					var baseType = currentType?.BaseType;
					while( baseType is not null && result is null )
					{
						result = baseType.GetMembers( part ).OfType<IPropertySymbol>().FirstOrDefault();
						baseType = baseType.BaseType;
					}
				}

				if( result is null )
					return null;

				currentType = result.Type as INamedTypeSymbol;
			}

			return result;
		}

		private string GeneratePartialClass( INamedTypeSymbol classSymbol, List<VariableListMethodInfo> methods, Compilation compilation )
		{
			string ns = classSymbol.ContainingNamespace.ToDisplayString();
			// The class and the classes it is nested in, outermost first, each with its type parameters.
			var classNames = new List<string>();
			for( var type = classSymbol; type is not null; type = type.ContainingType )
				classNames.Insert( 0, type.ToDisplayString( SymbolDisplayFormat.MinimallyQualifiedFormat ) );

			var sb = new StringBuilder();

			sb.AppendLine( $"// <auto-generated/>" );
			sb.AppendLine( "// Generated by VariableListGenerator" );
			sb.AppendLine( "#nullable enable" );
			sb.AppendLine();
			sb.AppendLine( "using System.Collections.Generic;" );
			sb.AppendLine( "using MelnoVex;" );
			sb.AppendLine( "using MelnoVex.Document;" );
			sb.AppendLine( "using DCECommon.Numerics;" );
			sb.AppendLine();
			if( !classSymbol.ContainingNamespace.IsGlobalNamespace )
			{
				sb.AppendLine( $"namespace {ns}" );
				sb.AppendLine( "{" );
			}
			foreach( string className in classNames )
			{
				sb.AppendLine( $"\tpartial class {className}" );
				sb.AppendLine( "\t{" );
			}

			foreach( var method in methods )
			{
				GenerateMethod( sb, method );
			}

			foreach( string className in classNames )
				sb.AppendLine( "\t}" );
			if( !classSymbol.ContainingNamespace.IsGlobalNamespace )
				sb.AppendLine( "}" );

			return sb.ToString();
		}

		private void GenerateMethod( StringBuilder sb, VariableListMethodInfo method )
		{
			var variables = method.Variables.OrderBy( v => v.Order ).ToList();

			// Generate method header comment
			sb.AppendLine( $"\t\t/// <summary>Auto-generated variable list with {variables.Count} variables</summary>" );
			sb.AppendLine( $"\t\tprivate partial EquationBlockBuilder[] {method.MethodName}()" );
			sb.AppendLine( "\t\t{" );
			sb.AppendLine( $"\t\t\tvar vm = {method.ViewModelProperty};" );
			sb.AppendLine( $"\t\t\tvar equations = new List<DocumentEquation>( {variables.Count} );" );
			sb.AppendLine();

			// Generate code for each variable
			foreach( var varItem in variables )
			{
				GenerateVariableCode( sb, varItem, method.ViewModelProperty );
			}

			sb.AppendLine();
			sb.AppendLine( $"\t\t\treturn RenderVariableList( equations );" );
			sb.AppendLine( "\t\t}" );
			sb.AppendLine();
		}

		private void GenerateVariableCode( StringBuilder sb, VariableItemInfo varItem, string vmProperty )
		{
			string valueExpr = "vm." + varItem.Property;
			var addEquation = new StringBuilder();

			// Use Symbol for := format (written as C# literals, escaped, for output format code)
			string formatSymbol = varItem.Symbol ?? "";
			if( !string.IsNullOrEmpty( varItem.Suffix ) )
				formatSymbol = formatSymbol + "_{" + varItem.Suffix + "}";

			string unit = varItem.Unit ?? "";
			addEquation.Append( "\t\t\tequations.Add( new DocumentExpressValue( " );
			addEquation.Append( "new DocumentDoubleValue( _documentSettings.Units.GetUnit( " + SymbolDisplay.FormatLiteral( unit, true ) + " ), " + SymbolDisplay.FormatLiteral( formatSymbol, true ) + ", " + valueExpr );
			addEquation.Append( " ) ) );" );

			if( varItem.WhenNotZero )
			{
				sb.AppendLine( $"\t\t\t// {varItem.Property} - display when not zero" );
				sb.AppendLine( $"\t\t\tif( !Precision.IsZero( {valueExpr} ) )" );
				sb.AppendLine( "\t\t\t{" );
				sb.AppendLine( $"\t{addEquation}" );
				sb.AppendLine( "\t\t\t}" );
			}
			else if( !string.IsNullOrEmpty( varItem.When ) )
			{
				sb.AppendLine( $"\t\t\t// {varItem.Property} - conditional display" );
				sb.AppendLine( $"\t\t\tif( {varItem.When} )" );
				sb.AppendLine( "\t\t\t{" );
				sb.AppendLine( $"\t{addEquation}" );
				sb.AppendLine( "\t\t\t}" );
			}
			else
			{
				sb.AppendLine( $"\t\t\t// {varItem.Property}" );
				sb.AppendLine( addEquation.ToString() );
			}
		}
	}

	internal class VariableListMethodInfo
	{
		public string MethodName { get; set; } = "";
		public string ReturnType { get; set; } = "";
		public string ViewModelProperty { get; set; } = "";
		public string Separator { get; set; } = "; ";
		public List<VariableItemInfo> Variables { get; } = new List<VariableItemInfo>();
	}

	internal class VariableItemInfo
	{
		public string Property { get; set; } = "";
		public string Symbol { get; set; } = "";
		public string Unit { get; set; } = "";
		public string When { get; set; } = "";
		public bool WhenNotZero { get; set; } = false;
		public string Suffix { get; set; } = "";
		public int Order { get; set; } = 0;
	}

	/// <summary>
	/// Syntax receiver to find methods with [GenerateVariableList] attribute.
	/// </summary>
	internal class VariableListSyntaxReceiver : ISyntaxReceiver
	{
		public List<MethodDeclarationSyntax> CandidateMethods { get; } = new List<MethodDeclarationSyntax>();

		public void OnVisitSyntaxNode( SyntaxNode syntaxNode )
		{
			// Find methods with [GenerateVariableList] or [GenerateVariableListAttribute]
			if( syntaxNode is MethodDeclarationSyntax methodDecl
				&& methodDecl.Modifiers.Any( SyntaxKind.PartialKeyword )
				&& methodDecl.AttributeLists.Count > 0 )
			{
				var allAttrs = methodDecl.AttributeLists
					.SelectMany( list => list.Attributes );
				foreach( var attr in allAttrs )
				{
					string attrName = attr.Name.ToString();
					if( attrName == "GenerateVariableList" || attrName == "GenerateVariableListAttribute" )
					{
						CandidateMethods.Add( methodDecl );
						break;
					}
				}
			}
		}
	}

}
