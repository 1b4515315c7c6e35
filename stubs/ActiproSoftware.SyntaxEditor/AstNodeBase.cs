// Stand-in for the commercial editor library's parsing framework: AST node base types and lists.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ActiproSoftware.SyntaxEditor
{
    /// <summary>
    /// A range of text offsets; EndOffset is one past the last character.
    /// </summary>
    public struct TextRange
    {
        public TextRange(int startOffset, int endOffset)
        {
            StartOffset = startOffset;
            EndOffset = endOffset;
        }

        public int StartOffset { get; private set; }
        public int EndOffset { get; private set; }
    }

    /// <summary>
    /// A node of a syntax tree. ContextID is the slot of the node within its parent.
    /// </summary>
    public interface IAstNode
    {
        byte ContextID { get; set; }
        TextRange TextRange { get; }
    }

    public interface IAstNodeList : IEnumerable<IAstNode>
    {
        void Add(IAstNode node);
        void AddRange(IEnumerable<IAstNode> nodes);
        void Clear();
    }

    /// <summary>
    /// A node that the editor's outlining can collapse.
    /// </summary>
    public interface ICollapsibleNode
    {
        bool IsCollapsible { get; }
        bool IndicatorVisible { get; }
    }

    public interface IOutliningNodeParseData
    {
        bool IsLanguageTransition { get; }
    }

    /// <summary>
    /// A list of nodes.
    /// </summary>
    public class AstNodeList : IAstNodeList
    {
        private readonly List<IAstNode> nodes = new List<IAstNode>();

        public AstNodeList(IAstNode parent)
        {
        }

        public int Count
        {
            get { return nodes.Count; }
        }

        public void Add(IAstNode node)
        {
            nodes.Add(node);
        }

        public void AddRange(IEnumerable<IAstNode> nodes)
        {
            foreach (IAstNode node in nodes)
                Add(node);
        }

        public void Clear()
        {
            nodes.Clear();
        }

        /// <summary>
        /// Puts the node in the place of the first node in the context slot (or at the end when
        /// the slot is empty). A null node empties that place.
        /// </summary>
        public void Replace(IAstNode node, byte contextID)
        {
            int index = nodes.FindIndex(n => n.ContextID == contextID);
            if (index >= 0)
                nodes.RemoveAt(index);
            if (node == null)
                return;
            node.ContextID = contextID;
            if (index >= 0)
                nodes.Insert(index, node);
            else
                nodes.Add(node);
        }

        /// <summary>
        /// Removes every node of one context slot.
        /// </summary>
        public void RemoveAll(byte contextID)
        {
            nodes.RemoveAll(n => n.ContextID == contextID);
        }

        public IAstNode[] ToArray()
        {
            return nodes.ToArray();
        }

        public IEnumerator<IAstNode> GetEnumerator()
        {
            return nodes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// A view of the children of a node that are in one context slot. Added nodes go into that slot.
    /// </summary>
    public class AstNodeListWrapper : IAstNodeList
    {
        private readonly AstNodeBase node;
        private readonly byte contextID;

        public AstNodeListWrapper(AstNodeBase node, byte contextID)
        {
            this.node = node;
            this.contextID = contextID;
        }

        public void Add(IAstNode child)
        {
            child.ContextID = contextID;
            node.ChildNodes.Add(child);
        }

        public void AddRange(IEnumerable<IAstNode> children)
        {
            foreach (IAstNode child in children)
                Add(child);
        }

        public void Clear()
        {
            node.ChildNodes.RemoveAll(contextID);
        }

        public IEnumerator<IAstNode> GetEnumerator()
        {
            return node.ChildNodes.Where(n => n.ContextID == contextID).ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// Base of the nodes of a language's syntax tree.
    /// </summary>
    public abstract class AstNodeBase : IAstNode
    {
        private AstNodeList childNodes;

        protected AstNodeBase()
        {
        }

        protected AstNodeBase(TextRange textRange)
        {
            TextRange = textRange;
        }

        public byte ContextID { get; set; }

        public TextRange TextRange { get; set; }

        /// <summary>
        /// Gets all children, in every context slot.
        /// </summary>
        public AstNodeList ChildNodes
        {
            get
            {
                if (childNodes == null)
                    childNodes = new AstNodeList(this);
                return childNodes;
            }
        }

        public int ChildNodeCount
        {
            get { return childNodes == null ? 0 : childNodes.Count; }
        }

        /// <summary>
        /// Gets the first child in the context slot, or null.
        /// </summary>
        public IAstNode GetChildNode(byte contextID)
        {
            foreach (IAstNode child in ChildNodes)
                if (child.ContextID == contextID)
                    return child;
            return null;
        }

        public virtual int ImageIndex
        {
            get { return -1; }
        }

        public virtual string DisplayText
        {
            get { return GetType().Name; }
        }
    }
}
