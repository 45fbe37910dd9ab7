/*
 * Supplies the attribute and tag names for HTML writing as enums in the System.Web.UI namespace.
 */
namespace System.Web.UI;

public enum HtmlTextWriterAttribute
{
	Alt,
	Class,
	Height,
	Href,
	Id,
	Name,
	Src,
	Style,
	Title,
	Type,
	Value,
	Width
}

public enum HtmlTextWriterTag
{
	Unknown,
	A,
	Body,
	Br,
	Div,
	Head,
	Hr,
	Html,
	Img,
	Input,
	Li,
	Link,
	Meta,
	Ol,
	P,
	Script,
	Span,
	Style,
	Table,
	Tbody,
	Td,
	Th,
	Thead,
	Title,
	Tr,
	Ul
}
