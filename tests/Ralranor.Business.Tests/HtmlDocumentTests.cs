/*
 * Builds an HtmlDocument from a TableView (title row, label and value row, coloured line row), a
 * hand-built TABLE of TR and TD, a paragraph and a rule, and compares the complete HTML string.
 * The Configuration stub supplies the font and body attributes the builders ask for, so its
 * formats appear word for word in the expected output.
 */
using System.Drawing;
using Ralranor.Text.Html;
using Xunit;

namespace Ralranor.Business.Tests
{
    public class HtmlDocumentTests
    {
        /// <summary>
        /// Prints the colour as the integer it is given, which is why the expected text uses
        /// Color.Black.ToArgb() in decimal.
        /// </summary>
        private class Configuration : IHtmlBuilderConfiguration
        {
            public string GetFontAttributes(string font, int size) { return string.Format("face=\"{0}\" size=\"{1}\"", font, size); }
            public string GetFontAttributes(string font, int size, int textColor) { return GetFontAttributes(font, size) + " color=\"" + textColor + "\""; }
            public string GetBodyAttributes() { return "bgcolor=\"#FFFFFF\""; }
        }

        [Fact]
        public void DocumentWithTableViewTableParagraphAndRule()
        {
            var cfg = new Configuration();
            var view = new TableView();
            view.Add(new TableViewTitleRow("Loks"));
            // The ampersand in "3 & 4" is expected escaped as &amp; in the value cell.
            view.Add(new TableViewRow("Adresse", "3 & 4", true));
            var line = new TableViewRowEx(TableViewRowColors.Green);
            line.SetLine("Fahrt", true);
            view.Add(line);

            var name = new TD("BR 218");
            name.colspan = new colspan(2);
            name.align.Alignment = TextAlignment.center;
            var speed = new TD("80");
            speed.width.Width = 150;
            speed.width.Type = sizeTypes.Pixel;
            // FromArgb(255, 153, 0) is expected as the hex colour #FF9900.
            var row = new TR { bgColor = Color.FromArgb(255, 153, 0) };
            // TR and TABLE render only what is placed in InLay, so the row is built from the two
            // TD strings and the table from the row.
            row.InLay = name.ToHtml(cfg) + speed.ToHtml(cfg);
            var table = new TABLE();
            table.border.Border = 0;
            table.InLay = row.ToHtml(cfg);

            var doc = new HtmlDocument { TitleOfDocument = "Lokliste" };
            doc.Add(view);
            doc.Add(table);
            doc.Add(new P("Ende"));
            doc.Add(new HR { NoShade = true });

            // Computed the same way the configuration prints text colours, so the expected string
            // matches on any platform.
            string black = Color.Black.ToArgb().ToString();
            Assert.Equal(
                "<style type=\"text/css\">a:link {text-decoration:underline;}a:visited {text-decoration:underline;}</style>" +
                "<html><head><title>Lokliste</title></head><body bgcolor=\"#FFFFFF\" link=\"000000\" vlink=\"000000\" alink=\"000000\">" +
                "<table width=\"100%\">" +
                "<tr bgcolor=\"#AAAAFF\"><td align=\"left\" colspan=\"2\"><font face=\"Arial\" size=\"2\" color=\"" + black + "\"><b>Loks</b></font></td></tr>" +
                "<tr bgcolor=\"#CCCCCC\"><td align=\"left\" width=\"150px\"><font face=\"Arial\" size=\"1\" color=\"" + black + "\"><b>Adresse</b></font></td>" +
                "<td bgcolor=\"#CCCCCC\"><font face=\"Arial\" size=\"2\" color=\"" + black + "\">3 &amp; 4</font></td></tr>" +
                "<tr bgcolor=\"#009000\"><td align=\"left\" colspan=\"2\"><b><font face=\"Arial\" size=\"2\" >Fahrt</font></b><br></td></tr>" +
                "</table>" +
                "<TABLE  border=\"0\"  ><TR  bgcolor=\"#FF9900\"  ><TD  align=\"center\"  colspan=\"2\"  >BR 218</TD><TD  width=\"150px\"  >80</TD></TR></TABLE>" +
                "<P  >Ende</P>" +
                "<HR  noshade  >" +
                "</body></html>",
                doc.ToHtml(cfg));
        }
    }
}
