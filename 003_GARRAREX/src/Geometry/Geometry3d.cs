/*
 * Builds the edge list of a triangle mesh, recording the one or two triangles that use each edge,
 * and filters it to edges used by a single triangle. It also supplies a matrix that swaps y and z.
 * GetEdges makes two passes over the index list and links recorded edges into per-vertex chains
 * kept inside one int array; GetManifoldEdges filters its result.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.Geometry
{
    /// <summary>
    /// The Geometry class
    /// </summary>
    public static class Geometry3d
    {
        /// <summary>
        /// Returns the MatrixSwapYZ.
        /// </summary>
        /// <returns>The MatrixSwapYZ.</returns>
        public static Matrix4x4 MatrixSwapYZ
        {
            get
            {
                // Matrix4x4 takes columns here, so a point (x, y, z) maps to (x, z, y). A new
                // matrix is built on every read.
                return new Matrix4x4(
                    new Vector4(1, 0, 0, 0),
                    new Vector4(0, 0, 1, 0),
                    new Vector4(0, 1, 0, 0),
                    new Vector4(0, 0, 0, 1)
                );
            }
        }

        public static Edge[] GetManifoldEdges(int vertexCount, IList<int> triangles)
        {
            Edge[] edges = GetEdges(vertexCount, triangles);

            List<Edge> manifoldEdges = new List<Edge>();
            foreach(Edge edge in edges)
            {
                // GetEdges leaves both face slots on the same triangle when no second triangle
                // claimed the edge, so only those edges are kept. For example, two triangles
                // sharing one edge keep their other four edges.
                if(edge.iFace1 == edge.iFace2)
                    manifoldEdges.Add(edge);
            }

            return manifoldEdges.ToArray();
        }

        public static Edge[] GetEdges(int vertexCount, IList<int> triangles)
        {
            int triangleIndexCount      = triangles.Count;
            // Slot v, for v below vertexCount, holds the first recorded edge whose lower vertex is
            // v, or -1. Slot vertexCount+e holds the edge after e in that chain. Each index
            // position adds at most one edge across both passes, so triangleIndexCount link slots
            // and temp edges suffice.
            int[] edgeIndexMap          = new int[vertexCount + triangleIndexCount];
            int triangleCount           = triangles.Count / 3;

            // Clear all halfEdgeIndices to 0xffffffff
            for (int i = 0; i < vertexCount; ++i)
                edgeIndexMap[i] = -1;

            Edge[] tempEdges    = new Edge[triangleIndexCount];
            int nbHalfEdges     = 0;

            // Enumerate the faces, add a (sorted) half-edge if it doesn't exist yet
            for (int iTriangle = 0; iTriangle < triangleCount; ++iTriangle)
            {
                // Starting from the third index makes the walk visit (v2,v0), (v0,v1), (v1,v2).
                // Only edges running from a lower to a higher index are recorded in this pass,
                // appended to the lower vertex's chain with both faces set to this triangle.
                int iVertex1 = triangles[iTriangle * 3 + 2];
                for (int iVertex = 0; iVertex < 3; ++iVertex)
                {
                    int iVertex2 = triangles[iTriangle * 3 + iVertex];
                    if (iVertex1 < iVertex2)
                    {
                        tempEdges[nbHalfEdges].iVertex1 = iVertex1;
                        tempEdges[nbHalfEdges].iVertex2 = iVertex2;
                        tempEdges[nbHalfEdges].iFace1   = iTriangle;
                        tempEdges[nbHalfEdges].iFace2   = iTriangle;

                        // Append
                        int iCurrentIndex = edgeIndexMap[iVertex1];

                        if (iCurrentIndex == -1)
                        {
                            edgeIndexMap[iVertex1] = nbHalfEdges;
                        }
                        else
                        {
                            while (true)
                            {
                                int index = edgeIndexMap[vertexCount + iCurrentIndex];
                                if (index == -1)
                                {
                                    break;
                                }

                                iCurrentIndex = index;
                            }

                            edgeIndexMap[vertexCount + iCurrentIndex] = nbHalfEdges;
                        }

                        // Mark as terminated  (no more edge after this one)
                        edgeIndexMap[vertexCount + nbHalfEdges] = -1;

                        ++nbHalfEdges;
                    }
                    iVertex1 = iVertex2;
                }
            }

            // Enumerate the faces, look for matching opposed (sorted) half-edges. If not found, add it
            for (int iTriangle = 0; iTriangle < triangleCount; ++iTriangle)
            {
                int iVertex1 = triangles[iTriangle * 3 + 2];
                for (int iVertex = 0; iVertex < 3; ++iVertex)
                {
                    int iVertex2 = triangles[iTriangle * 3 + iVertex];
                    // A high-to-low edge searches the lower vertex's chain for an unpaired record
                    // of the same two vertices and sets that record's second face, so pairing
                    // needs the two triangles to list the shared edge in opposite directions. For
                    // triangles 0,1,2 and 2,1,3, pass one records 0-1, 1-2 and 1-3; here 2→0 and
                    // 3→2 are added, and 2→1 pairs 1-2 with triangle 1, giving five edges.
                    if (iVertex1 > iVertex2)
                    {
                        bool found = false;
                        for (int edgeIndex = edgeIndexMap[iVertex2]; edgeIndex != -1; edgeIndex = edgeIndexMap[vertexCount + edgeIndex])
                        {
                            if ((tempEdges[edgeIndex].iVertex2 == iVertex1) && // We have a matching half-edge
                                    (tempEdges[edgeIndex].iFace1 == tempEdges[edgeIndex].iFace2)) // That hasn't been marked yet
                            {
                                tempEdges[edgeIndex].iFace2 = iTriangle;
                                found = true;
                                break;
                            }
                        }

                        if (!found) // No matching edge found, it's an open polygon (or it's not 2D ...)
                        {
                            // Add an edge that looks closed (instead of open) until another poly shares this edge.
                            tempEdges[nbHalfEdges].iVertex1 = iVertex1;
                            tempEdges[nbHalfEdges].iVertex2 = iVertex2;
                            tempEdges[nbHalfEdges].iFace1   = iTriangle;
                            tempEdges[nbHalfEdges].iFace2   = iTriangle;
                            nbHalfEdges++;
                        }
                    }
                    iVertex1 = iVertex2;
                }
            }

            // Trims the result to the edges actually recorded.
            Edge[] edges = new Edge[nbHalfEdges];
            for(int i = 0; i < nbHalfEdges; ++i)
            {
                edges[i] = tempEdges[i];
            }

            return edges;
        }
    }
}
