// Stand-in for the editor library's code snippets: reads *.snippet files and offers them in a popup that inserts the chosen code at the caret.
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace ActiproSoftware.SyntaxEditor
{
    /// <summary>
    /// A code snippet: its title and its code.
    /// </summary>
    public class CodeSnippet
    {
        public string Title { get; set; }
        public string Code { get; set; }

        /// <summary>
        /// Reads the snippets of every *.snippet file in a folder. A missing folder gives none, and
        /// a file that can't be read as XML is skipped.
        /// </summary>
        public static List<CodeSnippet> LoadFolder(string folder)
        {
            List<CodeSnippet> snippets = new List<CodeSnippet>();
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
                return snippets;
            foreach (string file in Directory.GetFiles(folder, "*.snippet"))
            {
                try
                {
                    snippets.AddRange(Load(file));
                }
                catch (XmlException)
                {
                }
                catch (IOException)
                {
                }
            }
            return snippets;
        }

        /// <summary>
        /// Reads a file of the common code-snippet format: CodeSnippets holding CodeSnippet elements,
        /// each with Header/Title and Snippet/Code. A CodeSnippet without Code is skipped; one
        /// without a Title is titled by the file name. In the code, $end$ and $selected$ are dropped
        /// and the $ID$ of each declared Literal becomes its Default.
        /// </summary>
        static List<CodeSnippet> Load(string file)
        {
            XmlDocument document = new XmlDocument();
            document.Load(file);
            List<CodeSnippet> snippets = new List<CodeSnippet>();
            foreach (XmlElement element in document.GetElementsByTagName("CodeSnippet"))
            {
                XmlNode title = element.GetElementsByTagName("Title")[0];
                XmlNode code = element.GetElementsByTagName("Code")[0];
                if (code != null)
                {
                    string text = code.InnerText.Replace("$end$", "").Replace("$selected$", "");
                    foreach (XmlElement literal in element.GetElementsByTagName("Literal"))
                        text = text.Replace("$" + literal["ID"]?.InnerText + "$", literal["Default"]?.InnerText);
                    snippets.Add(new CodeSnippet { Title = title != null ? title.InnerText : Path.GetFileNameWithoutExtension(file), Code = text });
                }
            }
            return snippets;
        }
    }

    /// <summary>
    /// A member list of snippets: each entry shows a snippet's title, and choosing it puts the
    /// snippet's code in place of the selection (at the caret when nothing is selected).
    /// </summary>
    public class CodeSnippetPopup : IntelliPromptMemberList
    {
        public CodeSnippetPopup(SyntaxEditor editor) : base(editor)
        {
        }

        /// <summary>
        /// Shows the snippets; false when there are none.
        /// </summary>
        public bool Show(IEnumerable<CodeSnippet> snippets)
        {
            Items.Clear();
            foreach (CodeSnippet snippet in snippets)
                Items.Add(new IntelliPromptMemberListItem(snippet.Title, snippet.Code));
            EditorView view = Editor.SelectedView;
            return Show(view.SelectionStartOffset, view.SelectionEndOffset - view.SelectionStartOffset, "");
        }
    }
}
