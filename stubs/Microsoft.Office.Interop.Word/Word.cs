// Stand-in for Microsoft.Office.Interop.Word, the COM interop assembly of Word, which no registry
// here serves. Word is a host program and is not rebuilt: this holds only the members that
// sql_otdelenie's WordHelper and report classes call, and hands the .docx work on to DocumentFormat.OpenXml.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Microsoft.Office.Interop.Word
{
    public enum WdReplace
    {
        wdReplaceAll
    }

    public enum WdFindWrap
    {
        wdFindContinue
    }

    public class Application
    {
        public Application()
        {
            Documents = new Documents(this);
            Selection = new Selection(this);
        }

        public Documents Documents { get; }

        public Document ActiveDocument { get; internal set; }

        public Selection Selection { get; }

        /// <summary>
        /// Visible is only stored in this stub; in Word it shows or hides the application window.
        /// </summary>
        public bool Visible { get; set; }

        /// <summary>
        /// Closes the open document without saving it.
        /// </summary>
        public void Quit()
        {
            ActiveDocument?.Close();
        }

        /// <summary>
        /// SaveChanges and the other arguments are ignored here, so the document is closed unsaved;
        /// Word honours SaveChanges and by default asks whether to save.
        /// </summary>
        public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            Quit();
        }
    }

    public class Documents
    {
        private readonly Application _application;

        internal Documents(Application application)
        {
            _application = application;
        }

        /// <summary>
        /// Opens the .docx for editing and makes it the active document.
        /// </summary>
        public Document Open(object FileName)
        {
            return Activate(new Document((string)FileName));
        }

        /// <summary>
        /// Every argument but FileName is ignored in this stub, ReadOnly included, while Word
        /// applies them.
        /// </summary>
        public Document Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles,
            ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument,
            ref object WritePasswordTemplate, ref object Format, ref object Encoding, ref object Visible,
            ref object OpenAndRepair, ref object DocumentDirection, ref object NoEncodingDialog, ref object XMLTransform)
        {
            return Open(FileName);
        }

        /// <summary>
        /// Makes a new document from the template file, or a blank one when no template is given.
        /// </summary>
        public Document Add(object Template)
        {
            return Activate(new Document(Template as string));
        }

        public Document Add(ref object Template, ref object NewTemplate, ref object DocumentType, ref object Visible)
        {
            return Add(Template);
        }

        private Document Activate(Document document)
        {
            document.Application = _application;
            _application.ActiveDocument = document;
            return document;
        }
    }

    public class Document
    {
        private MemoryStream _stream;
        private WordprocessingDocument _package;

        public Document() : this(null)
        {
        }

        internal Document(string template)
        {
            if (template == null)
            {
                _stream = new MemoryStream();
                _package = WordprocessingDocument.Create(_stream, WordprocessingDocumentType.Document);
                _package.AddMainDocumentPart().Document = new W.Document(new W.Body());
            }
            else
            {
                Load(File.ReadAllBytes(template));
            }
        }

        internal Application Application { get; set; }

        internal W.Body Body => _package.MainDocumentPart.Document.Body;

        public Items<Table> Tables => new Items<Table>(() => Body.Elements<W.Table>().Select(table => new Table(table)));

        public Range Content => new Range(Body);

        public void SaveAs(object FileName)
        {
            _package.Dispose();
            byte[] bytes = _stream.ToArray();
            File.WriteAllBytes((string)FileName, bytes);
            Load(bytes);
        }

        public void Close()
        {
            _package.Dispose();
            if (Application != null && Application.ActiveDocument == this)
            {
                Application.ActiveDocument = null;
            }
        }

        /// <summary>
        /// This stub never saves on Close and ignores SaveChanges, which in Word decides whether
        /// changes are written.
        /// </summary>
        public void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            Close();
        }

        private void Load(byte[] bytes)
        {
            _stream = new MemoryStream();
            _stream.Write(bytes, 0, bytes.Length);
            _package = WordprocessingDocument.Open(_stream, true);
        }
    }

    /// <summary>
    /// A collection of Word's, counted from 1.
    /// </summary>
    public class Items<T>
    {
        private readonly Func<IEnumerable<T>> _items;

        internal Items(Func<IEnumerable<T>> items)
        {
            _items = items;
        }

        public T this[int index] => _items().ElementAt(index - 1);
    }

    public class Table
    {
        internal Table(W.Table table)
        {
            Rows = new Rows(table);
        }

        public Rows Rows { get; }
    }

    public class Rows : Items<Row>
    {
        private readonly W.Table _table;

        internal Rows(W.Table table) : base(() => table.Elements<W.TableRow>().Select(row => new Row(row)))
        {
            _table = table;
        }

        /// <summary>
        /// Appends an empty row shaped like the last one.
        /// </summary>
        public Row Add(ref object BeforeRow)
        {
            // BeforeRow is ignored, so the row always goes after the last one, while Word inserts
            // it before BeforeRow when one is given.
            var row = (W.TableRow)_table.Elements<W.TableRow>().Last().CloneNode(true);
            foreach (var paragraph in row.Descendants<W.Paragraph>())
            {
                paragraph.RemoveAllChildren<W.Run>();
            }
            _table.AppendChild(row);
            return new Row(row);
        }
    }

    public class Row
    {
        internal Row(W.TableRow row)
        {
            Cells = new Items<Cell>(() => row.Elements<W.TableCell>().Select(cell => new Cell(cell)));
        }

        public Items<Cell> Cells { get; }
    }

    public class Cell
    {
        internal Cell(W.TableCell cell)
        {
            Range = new Range(cell);
        }

        public Range Range { get; }
    }

    /// <summary>
    /// A part of the document: a table cell, a paragraph or the whole body.
    /// </summary>
    public class Range
    {
        private readonly OpenXmlElement _element;

        internal Range(OpenXmlElement element)
        {
            _element = element;
        }

        public Paragraphs Paragraphs => new Paragraphs(_element);

        public Font Font => new Font(_element);

        public string Text
        {
            set
            {
                W.Paragraph paragraph = FirstParagraph();
                foreach (var other in _element.Elements<W.Paragraph>().Where(other => other != paragraph).ToList())
                {
                    other.Remove();
                }
                paragraph.RemoveAllChildren<W.Run>();
                paragraph.AppendChild(new W.Run(new W.Text(value) { Space = SpaceProcessingModeValues.Preserve }));
            }
        }

        public void InsertParagraphAfter()
        {
            FirstParagraph().InsertAfterSelf(new W.Paragraph());
        }

        private W.Paragraph FirstParagraph()
        {
            return _element as W.Paragraph ?? _element.Elements<W.Paragraph>().FirstOrDefault() ?? _element.AppendChild(new W.Paragraph());
        }
    }

    public class Paragraphs
    {
        private readonly OpenXmlElement _element;

        internal Paragraphs(OpenXmlElement element)
        {
            _element = element;
        }

        /// <summary>
        /// Appends a new paragraph at the end, before the body's section properties.
        /// </summary>
        public Paragraph Add(ref object Range)
        {
            // The Range argument is ignored and the paragraph always lands at the end; Word puts
            // it before the given range.
            var paragraph = new W.Paragraph();
            if (_element.LastChild is W.SectionProperties sectionProperties)
            {
                sectionProperties.InsertBeforeSelf(paragraph);
            }
            else
            {
                _element.AppendChild(paragraph);
            }
            return new Paragraph(paragraph);
        }
    }

    public class Paragraph
    {
        internal Paragraph(W.Paragraph paragraph)
        {
            Range = new Range(paragraph);
            Format = new ParagraphFormat(paragraph);
        }

        public Range Range { get; }

        public ParagraphFormat Format { get; }
    }

    public class ParagraphFormat
    {
        private readonly W.Paragraph _paragraph;

        internal ParagraphFormat(W.Paragraph paragraph)
        {
            _paragraph = paragraph;
        }

        /// <summary>
        /// Space after the paragraph, in points.
        /// </summary>
        public float SpaceAfter
        {
            set
            {
                W.ParagraphProperties properties = _paragraph.ParagraphProperties ?? (_paragraph.ParagraphProperties = new W.ParagraphProperties());
                properties.SpacingBetweenLines = new W.SpacingBetweenLines { After = ((int)(value * 20)).ToString() };
            }
        }
    }

    public class Font
    {
        private readonly OpenXmlElement _element;

        internal Font(OpenXmlElement element)
        {
            _element = element;
        }

        /// <summary>
        /// Not 0: every run of the range is bold; 0: none is.
        /// </summary>
        public int Bold
        {
            set
            {
                foreach (var run in _element.Descendants<W.Run>())
                {
                    W.RunProperties properties = run.RunProperties ?? (run.RunProperties = new W.RunProperties());
                    properties.Bold = value != 0 ? new W.Bold() : null;
                }
            }
        }
    }

    public class Selection
    {
        internal Selection(Application application)
        {
            Find = new Find(application);
        }

        public Find Find { get; }
    }

    public class Replacement
    {
        public string Text { get; set; }
    }

    public class Find
    {
        private readonly Application _application;

        internal Find(Application application)
        {
            _application = application;
        }

        public string Text { get; set; }

        public Replacement Replacement { get; } = new Replacement();

        /// <summary>
        /// Looks for the text in the active document, paragraph by paragraph; with Replace: wdReplaceAll
        /// it replaces every occurrence. Returns whether it found any.
        /// </summary>
        public bool Execute(object FindText = null, object MatchCase = null, object MatchWholeWord = null, object MatchWildcards = null,
            object MatchSoundsLike = null, object MatchAllWordForms = null, object Forward = null, object Wrap = null,
            object Format = null, object ReplaceWith = null, object Replace = null)
        {
            // MatchCase, MatchWholeWord, MatchWildcards, Forward, Wrap and Format are ignored, and
            // matching is always plain and case-sensitive through Contains, unlike Word, which
            // applies these options.
            string findText = FindText as string ?? Text;
            string replaceWith = ReplaceWith as string ?? Replacement.Text;
            bool found = false;
            foreach (var paragraph in _application.ActiveDocument.Body.Descendants<W.Paragraph>())
            {
                List<W.Text> texts = paragraph.Descendants<W.Text>().ToList();
                string whole = string.Concat(texts.Select(text => text.Text));
                if (texts.Count == 0 || !whole.Contains(findText))
                {
                    continue;
                }
                found = true;
                if (WdReplace.wdReplaceAll.Equals(Replace))
                {
                    // All runs of a matching paragraph are merged into its first text, so their
                    // differing formatting collapses onto that run, whereas Word keeps the
                    // formatting of the text around each match.
                    texts[0].Text = whole.Replace(findText, replaceWith);
                    texts[0].Space = SpaceProcessingModeValues.Preserve;
                    texts.Skip(1).ToList().ForEach(text => text.Text = string.Empty);
                }
            }
            return found;
        }
    }
}
