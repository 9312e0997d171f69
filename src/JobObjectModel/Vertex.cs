using System.Collections.Generic;

namespace JobObjectModel
{
    /// <summary>
    ///     a vertex of a stage, with its processes and its place in the dependency graph
    /// </summary>
    public class Vertex
    {
        public string VertexName { get; set; }
        public Stage Stage { get; set; }
        public List<Process> Versions { get; } = new List<Process>();
        public List<Vertex> UpVertices { get; } = new List<Vertex>();
        public List<Vertex> DownVertices { get; } = new List<Vertex>();
    }
}
