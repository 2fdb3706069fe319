using System;
using System.Data;
using System.IO;

namespace SelteMex.HTMLTool
{
    public class HTML
    {
        #region Constructor

        public HTML()
        { }

        /// <summary>
        /// If the string is not null, it will return the NotNullText string
        /// In the other case the function will return with a ""
        /// </summary>
        /// <param name="Text">The string to check</param>
        /// <param name="NotNullText">The string returned when Text is not null</param>
        /// <returns>NotNullText or an empty string</returns>
        public static string IFNOTNULL(string Text, string NotNullText)
        {
            // Only null is tested, so an empty string still produces the attribute: Meta("", null)
            // gives "<META name=''>". The caller builds NotNullText before the call, so it is
            // evaluated even when it is discarded.
            if (Text != null)
                return NotNullText;
            else
                return "";
        }
        #endregion
        #region HTML
        /// <summary>
        /// It generate the <HTML> start tag
        /// </summary>
        public static string HtmlStart()
        {
            return "<HTML>\n";
        }

        /// <summary>
        /// It generate the </HTML> end tag
        /// </summary>
        public static string HtmlEnd()
        {
            return "</HTML>\n";
        }
        #endregion

        #region HEAD
        /// <summary>
        /// It generate the <HEAD> start tag
        /// </summary>
        public static string HeadStart()
        {
            return "<HEAD>\n";
        }

        /// <summary>
        /// It generate the </HEAD> end tag
        /// </summary>
        public static string HeadEnd()
        {
            return "</HEAD>\n";
        }

        /// <summary>
        /// It generate the <META> tag
        /// </summary>
        /// <param name="Name">The name of the meta tag</param>
        /// <param name="Content">The context of the meta tag</param>
        public static string Meta(string Name, string Content)
        {
            return "<META"
                + IFNOTNULL(Name, " name='" + Name + "'")
                + IFNOTNULL(Content, " content='" + Content + "'")
                + ">\n";
        }

        /// <summary>
        /// It generate the <META> tag
        /// </summary>
        /// <param name="Data">The second part of the meta tag</param>
        public static string Meta(string Data)
        {
            // Data is appended raw after a space, so the caller supplies the whole attribute text:
            // Meta("charset='utf-8'") gives "<META charset='utf-8'>".
            return "<META"
                + IFNOTNULL(Data, " " + Data)
                + ">\n";
        }
        #endregion

        #region BODY
        /// <summary>
        /// It generate the <BODY> start tag
        /// </summary>
        public static string BodyStart()
        {
            return "<BODY>\n";
        }

        /// <summary>
        /// It generate the <BODY> start tag
        /// </summary>
        /// <param name="BackColor">The background color of the body, if is not null</param>
        public static string BodyStart(string BackColor)
        {
            // A null BackColor gives a plain "<BODY>", the same as the parameterless overload.
            return "<BODY"
                + IFNOTNULL(BackColor, " bgcolor='" + BackColor + "'")
                + ">\n";
        }

        /// <summary>
        /// It generate the </BODY> end tag
        /// </summary>
        public static string BodyEnd()
        {
            return "</BODY>\n";
        }
        #endregion

        #region Text
        /// <summary>
        /// It generates a italic Text
        /// </summary>
        /// <param name="Text">The text, what will be italic</param>
        public static string Italic(string Text)
        {
            // A null Text gives an empty element, "<I></I>". Every text helper ends with a newline
            // so fragments can be concatenated line by line.
            return "<I>" + IFNOTNULL(Text, Text) + "</I>\n";
        }

        /// <summary>
        /// It generates a bold text
        /// </summary>
        public static string Bold(string Text)
        {
            return "<B>" + IFNOTNULL(Text, Text) + "</B>\n";
        }

        /// <summary>
        /// It generates a underlined text
        /// </summary>
        public static string UnderLine(string Text)
        {
            return "<U>" + IFNOTNULL(Text, Text) + "</U>\n";
        }

        /// <summary>
        /// It generates a <FONT> element around the text
        /// </summary>
        public static string Font(string Text, int  Size, string Color, string Family)
        {
            // Size is an int and int.ToString never returns null, so the size attribute is always
            // written; Size 0 gives size='0'. The same holds for the numeric attributes in
            // TableStart, TD and Image.
            return "<FONT"
                + IFNOTNULL(Size.ToString(), " size='" + Size.ToString() + "'")
                + IFNOTNULL(Color, " color='" + Color + "'")
                + IFNOTNULL(Family, " face='" + Family + "'")
                + ">"
                + IFNOTNULL(Text, Text)
                + "</FONT>\n";
        }

        /// <summary>
        /// It generates a header1 text (it's an enhanced text)
        /// </summary>
        public static string Header1(string Text)
        {
            return "<H1>" + IFNOTNULL(Text, Text) + "</H1>\n";
        }

        /// <summary>
        /// It generates a header2 text (it's an enhanced text)
        /// </summary>
        public static string Header2(string Text)
        {
            return "<H2>" + IFNOTNULL(Text, Text) + "</H2>\n";
        }

        /// <summary>
        /// It generates a header3 text (it's an enhanced text)
        /// </summary>
        public static string Header3(string Text)
        {
            return "<H3>" + IFNOTNULL(Text, Text) + "</H3>\n";
        }

        /// <summary>
        /// It generates a header4 text (it's an enhanced text)
        /// </summary>
        public static string Header4(string Text)
        {
            return "<H4>" + IFNOTNULL(Text, Text) + "</H4>\n";
        }

        /// <summary>
        /// It generates a header5 text (it's an enhanced text)
        /// </summary>
        public static string Header5(string Text)
        {
            return "<H5>" + IFNOTNULL(Text, Text) + "</H5>\n";
        }

        /// <summary>
        /// It generates a header6 text (it's an enhanced text)
        /// </summary>
        public static string Header6(string Text)
        {
            return "<H6>" + IFNOTNULL(Text, Text) + "</H6>\n";
        }
        #endregion

        #region Tables
        /// <summary>
        /// It generates a <TABLE> start tag
        /// </summary>
        public static string TableStart()
        {
            return "<TABLE>\n";
        }

        /// <summary>
        /// It generates a <TABLE> start tag
        /// </summary>
        /// <param name="Border">The border size of the table</param>
        /// <param name="CellSpacing">The cellspacing of the table</param>
        public static string TableStart(int Border, int CellSpacing)
        {
            return "<TABLE"
                + IFNOTNULL(Border.ToString(), " border='" + Border.ToString() + "'")
                + IFNOTNULL(CellSpacing.ToString(), " cellspacing='" + CellSpacing.ToString() + "'")
                + ">\n";
        }

        /// <summary>
        /// It generates a </TABLE> end tag
        /// </summary>
        public static string TableEnd()
        {
            return "</TABLE>\n";
        }

        /// <summary>
        /// It generates a <TR> start tag
        /// </summary>
        public static string TRStart()
        {
            return "<TR>\n";
        }

        /// <summary>
        /// It generates a </TR> end tag
        /// </summary>
        public static string TREnd()
        {
            return "</TR>\n";
        }

        /// <summary>
        /// It generates a single <TD> call
        /// </summary>
        /// <param name="Text">The text we will show in the cell</param>
        /// <param name="Class">The class name of the cell</param>
        /// <param name="Width">The cell width</param>
        public static string TD(string Text,string Class,int Width)
        {
            // Width is always written, even when it is 0; use the two-argument overload to leave
            // it out.
            return "<TD"
                + IFNOTNULL(Class, " class='" + Class + "'")
                + IFNOTNULL(Width.ToString(), " width='" + Width.ToString() + "'")
                + ">" + IFNOTNULL(Text, Text) + "</TD>\n";
        }

        /// <summary>
        /// It generates a single <TD> call
        /// </summary>
        /// <param name="Text">The text we will show in the cell</param>
        /// <param name="Class">The class name of the cell</param>
        public static string TD(string Text, string Class)
        {
            return "<TD"
                + IFNOTNULL(Class, " class='" + Class + "'")
                + ">" + IFNOTNULL(Text, Text) + "</TD>\n";
        }

        /// <summary>
        /// It generate a table from DataTable class
        /// </summary>
        /// <param name="TableBorder">The outside table border</param>
        /// <param name="TableCellSpacing">The distance between the cell and the content</param>
        /// <param name="CaptionClass">The name of the class what the caption cells use</param>
        /// <param name="TableClass">The name of the class what the data cells use</param>
        /// <param name="Data">The DataTable</param>
        /// <returns>It will return with a table containt</returns>
        public static string GenerateTable(int TableBorder,int TableCellSpacing,string CaptionClass,string TableClass, DataTable Data)
        {
            // Any failure, including a null Data, is returned as red error markup carrying the
            // exception message instead of propagating, so callers always get a string back.
            try
            {
                string str = TableStart(TableBorder, TableCellSpacing);
                str += TRStart();
                // The header row uses each column's Caption, which DataColumn fills with the
                // ColumnName when none was set. With zero columns an empty header row is still
                // emitted.
                for (int col = 0; col < Data.Columns.Count; col++)
                    str += TD(Data.Columns[col].Caption, CaptionClass);
                str += TREnd();
                for (int st = 0; st < Data.Rows.Count; st++)
                {
                    str += TRStart();
                    // ItemArray follows column order, so each value lands under its own caption.
                    for (int h = 0; h < Data.Rows[st].ItemArray.Length; h++)
                    {
                        // DBNull values become empty cells, because DBNull.ToString returns an
                        // empty string. Values are HTML-encoded, so markup in the data shows as text.
                        str += TD(System.Net.WebUtility.HtmlEncode(Data.Rows[st].ItemArray[h].ToString()),TableClass);
                    }
                    str += TREnd();
                }
                str += TableEnd();
                return str;
            }
            catch (Exception err)
            {
                return GenerateError() + "<h1>Hiba történt a tábla kigenerálása közben!" +
                    "A hibaüzenet:"
                    + err.Message + "</h1>";
            }

        }
        #endregion

        #region Others
        /// <summary>
        /// It generates a break
        /// </summary>
        public static string BR()
        {
            return "<BR>\n";
        }

        /// <summary>
        /// It generates a underline line
        /// </summary>
        public static string Line()
        {
            return "<HR>\n";
        }

        /// <summary>
        /// It generates a style information from a web file
        /// </summary>
        /// <param name="src">The id of the html document or the the path of the css file</param>
        /// <param name="ReadFromFile">Yes or No, if the ReadFromFile is false we don't need the HTML or CSS file
        /// else yes and we must read all lines from the css file.</param>
        public static string Style(string src,bool ReadFromFile)
        {
            if (ReadFromFile == false)
            {
                // A null src gives a LINK tag without an href.
                return "<LINK rel=STYLESHEET type='text/css'"
                    + IFNOTNULL(src, " href='" + src + "'")
                    + ">\n";
            }
            else
            {
                  try
                {
                // A missing file does not throw. It returns the error page followed by a LINK tag
                // for the same src, so the browser can still try to load it as an external
                // stylesheet.
                if (System.IO.File.Exists(src))
                {
                        // The using block closes the reader even though the return leaves it
                        // early.
                        using (System.IO.StreamReader sr = new System.IO.StreamReader(src))
                        {
                    string inpstr = sr.ReadToEnd();
                    // The whole file is inlined as is. No newline follows the closing tag, unlike
                    // the tag helpers above.
                    return "<style>" + inpstr + "</style>";
                        }
                }
                    else
                    {
                        string error = string.Format("A <b style=\"color:yellow\">{0}</b> file nem létezik vagy át lett helyezve!",src);
                        return GenerateError() + "<h1>Hiba történt a style kigenerálása közben! "+
                        "A hibaüzenet:"
                        + error + "</h1>"
                        + Style(src, false);
                    }
                }
                catch (Exception e)
                {
                    // Read failures such as a bad path or denied access end the same way as a
                    // missing file: error markup, then the link fallback. Style(src, false) never
                    // reads a file, so this call cannot recurse again.
                    return GenerateError() + "<h1>Hiba történt a style kigenerálása közben!"+
                                           "A hibaüzenet:"
                        + e.Message + "</h1>"
                        + Style(src,false);
                }
            }
        }

        /// <summary>
        /// Generate the <STYLE> start tag
        /// </summary>
        public static string StyleStart()
        {
            return "<STYLE>\n";
        }

        /// <summary>
        /// Generate the </STYLE> end tag
        /// </summary>
        public static string StyleEnd()
        {
            return "</STYLE>\n";
        }
        
        /// <summary>
        /// Generete a image tag
        /// </summary>
        /// <param name="src">path</param>
        /// <param name="Width">Width of the image</param>
        /// <param name="Height">Height of the image</param>
        /// <param name="Border">Border of the image</param>
        /// <param name="Alt">Alt text</param>
        public static string Image(string src,int Width,int Height,int Border,string Alt)
        {
            // No newline follows this tag, so the next fragment continues on the same line.
            return "<IMG"
                + IFNOTNULL(src, " src='" + src +"'")
                + IFNOTNULL(Width.ToString(), " width='" + Width + "'")
                + IFNOTNULL(Height.ToString(), " height='" + Height + "'")
                + IFNOTNULL(Border.ToString(), " border='" + Border + "'")
                + IFNOTNULL(Alt, " alt='" + Alt + "'")
                + ">";
        }
        #endregion


        /// <summary>
        /// It generates a default html error template
        /// </summary>
        /// <returns>It returns with the full error string</returns>
        public static string GenerateError()
        {
            // Only sets a red background. Callers append their own heading after it, and because
            // the rule targets body, the whole page turns red.
            return "<style>body{background-color:red;}</style>";
        }
    }


}
