// Stand-in for GraphX, which is not served here: the vertex and edge base classes and the algorithm
// names, written from the program's calls.
using QuikGraph;

namespace GraphX
{
    public class VertexBase
    {
    }

    /// <summary>
    /// A directed edge that a QuikGraph graph can hold. The weight is taken as the callers pass it;
    /// the stand-in's layout does not weigh edges.
    /// </summary>
    public class EdgeBase<TVertex> : IEdge<TVertex>
    {
        public EdgeBase(TVertex source, TVertex target, double weight)
        {
            Source = source;
            Target = target;
        }

        public TVertex Source { get; private set; }
        public TVertex Target { get; private set; }
    }

    public enum LayoutAlgorithmTypeEnum
    {
        KK
    }

    public enum OverlapRemovalAlgorithmTypeEnum
    {
        FSA
    }

    /// <summary>
    /// Kept as the callers set it; the stand-in draws straight edges and routes none.
    /// </summary>
    public enum EdgeRoutingAlgorithmTypeEnum
    {
        Bundling
    }
}

namespace GraphX.GraphSharp.Algorithms.Layout.Simple.FDP
{
    /// <summary>
    /// GraphShape's Kamada-Kawai parameters, under the name the program casts to.
    /// </summary>
    public class KKLayoutParameters : GraphShape.Algorithms.Layout.KKLayoutParameters
    {
    }
}

namespace GraphX.GraphSharp.Algorithms.OverlapRemoval
{
    /// <summary>
    /// GraphShape's overlap removal parameters, under the name the program casts to.
    /// </summary>
    public class OverlapRemovalParameters : GraphShape.Algorithms.OverlapRemoval.OverlapRemovalParameters
    {
    }
}
