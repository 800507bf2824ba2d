namespace Rebex.Nodes
{
    using System.Collections.Generic;
    
    /// <summary>
    /// The generic overloads narrow results to TNode, which must be a reference type.
    /// </summary>
    internal interface INodeResolver
    {
        System.Collections.Generic.IEnumerable<shntl> GetNodes(System.Collections.Generic.IEnumerable<ocxxv> keys);
        System.Collections.Generic.IEnumerable<TNode> GetNodes<TNode>(System.Collections.Generic.IEnumerable<ocxxv> keys) where TNode : class, shntl;
        shntl GetNode(ocxxv key);
        TNode GetNode<TNode>(ocxxv key) where TNode : class, shntl;
        bool ContainsKey(ocxxv key);
        bool ContainsNode(shntl node);
        eeohq GetContext();
    }
}
