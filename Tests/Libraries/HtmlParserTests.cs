/*
 * Runs the HTML parser over markup one character at a time, collecting the text and the tag read
 * at each '\0', then checks that a parsed tag writes back as it was.
 */
using System.Linq;
using System.Text;
using HTML;
using Xunit;

public class HtmlParserTests
{
	[Fact]
	public void ParsesTextTagsAndAttributes()
	{
		var parse = new ParseHTML { Source = "<div>Hi <font size=20 color='#ff0000'>there</font><img src=\"a.png\" width=50%></div>" };
		var text = new StringBuilder();
		var tags = new System.Collections.Generic.List<AttributeList>();
		while (!parse.Eof())
		{
			char ch = parse.Parse();
			// '\0' marks the end of a tag, which GetTag then returns.
			if (ch != '\0') text.Append(ch);
			else tags.Add(parse.GetTag());
		}

		Assert.Equal("Hi there", text.ToString());
		Assert.Equal(new[] { "div", "font", "/font", "img", "/div" }, tags.Select(t => t.Name));
		var font = tags[1].List.Cast<Attribute>().ToArray();
		// An unquoted value has Delim '\0', and a quoted one keeps its quote.
		Assert.Equal(("size", "20", '\0'), (font[0].Name, font[0].Value, font[0].Delim));
		Assert.Equal(("color", "#ff0000", '\''), (font[1].Name, font[1].Value, font[1].Delim));
		var img = tags[3].List.Cast<Attribute>().ToArray();
		Assert.Equal(new[] { "a.png", "50%" }, img.Select(a => a.Value));
	}

	[Fact]
	public void BuildTagWritesTheParsedTagBack()
	{
		var parse = new ParseHTML { Source = "<a href=\"x.html\" target=_blank>" };
		Assert.Equal('\0', parse.Parse());
		// Quoted and unquoted values keep their form.
		Assert.Equal("<a href=\"x.html\" target=_blank>", parse.BuildTag());
	}
}
