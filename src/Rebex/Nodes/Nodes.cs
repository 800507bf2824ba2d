/*
 * How a node is resolved and matched, with None and Exact as the zero defaults.
 */
namespace Rebex.Nodes
{
    using System.Collections.Generic;
    
    internal enum NodeResolveMode
    {
        
        None = 0,
        
        Local = 1,

        Remote = 2,
    }
    
    internal enum NodeMatchMode
    {
        
        Exact = 0,

        Prefix = 1,

        Any = 2,
    }
}
