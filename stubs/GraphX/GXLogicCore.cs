// Stand-in for GraphX, which is not served here: the layout logic core, written from the program's
// calls. The layout and the overlap removal hand on to GraphShape.
using System.Collections.Generic;
using System.Linq;
using GraphShape;
using GraphShape.Algorithms.Layout;
using GraphShape.Algorithms.OverlapRemoval;
using QuikGraph;

namespace GraphX.Logic
{
    public class GXLogicCore<TVertex, TEdge, TGraph>
        where TVertex : class
        where TEdge : IEdge<TVertex>
        where TGraph : IBidirectionalGraph<TVertex, TEdge>
    {
        public GXLogicCore()
        {
            AlgorithmFactory = new AlgorithmFactory();
        }

        public TGraph Graph { get; set; }
        public AlgorithmFactory AlgorithmFactory { get; private set; }
        public LayoutAlgorithmTypeEnum DefaultLayoutAlgorithm { get; set; }
        public ILayoutParameters DefaultLayoutAlgorithmParams { get; set; }
        public OverlapRemovalAlgorithmTypeEnum DefaultOverlapRemovalAlgorithm { get; set; }
        public IOverlapRemovalParameters DefaultOverlapRemovalAlgorithmParams { get; set; }
        public EdgeRoutingAlgorithmTypeEnum DefaultEdgeRoutingAlgorithm { get; set; }
        /// <summary>
        /// Kept as the callers set it; the stand-in always computes synchronously.
        /// </summary>
        public bool AsyncAlgorithmCompute { get; set; }

        /// <summary>
        /// Places a rectangle of the given size for each vertex of Graph: Kamada-Kawai with the
        /// default parameters puts its centre, then FSA with the default parameters moves the
        /// rectangles apart.
        /// </summary>
        public IDictionary<TVertex, Rect> ComputeLayout(IDictionary<TVertex, Size> sizes)
        {
            if (Graph.VertexCount == 0)
            {
                return new Dictionary<TVertex, Rect>();
            }
            var layout = new KKLayoutAlgorithm<TVertex, TEdge, TGraph>(Graph, (KKLayoutParameters)DefaultLayoutAlgorithmParams);
            layout.Compute();
            var rectangles = sizes.ToDictionary(s => s.Key, s => new Rect(
                layout.VerticesPositions[s.Key].X - s.Value.Width / 2,
                layout.VerticesPositions[s.Key].Y - s.Value.Height / 2,
                s.Value.Width, s.Value.Height));
            var overlapRemoval = new FSAAlgorithm<TVertex>(rectangles, DefaultOverlapRemovalAlgorithmParams);
            overlapRemoval.Compute();
            return overlapRemoval.Rectangles;
        }
    }

    /// <summary>
    /// Makes the parameters of the one layout and the one overlap removal the stand-in knows.
    /// </summary>
    public class AlgorithmFactory
    {
        public ILayoutParameters CreateLayoutParameters(LayoutAlgorithmTypeEnum algorithm)
        {
            return new GraphSharp.Algorithms.Layout.Simple.FDP.KKLayoutParameters();
        }

        public IOverlapRemovalParameters CreateOverlapRemovalParameters(OverlapRemovalAlgorithmTypeEnum algorithm)
        {
            return new GraphSharp.Algorithms.OverlapRemoval.OverlapRemovalParameters();
        }
    }
}
