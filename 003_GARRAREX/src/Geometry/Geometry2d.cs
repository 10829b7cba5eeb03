/*
 * Provides 2D tests for points, segments and polygons, plus a gift-wrapping convex hull. A polygon
 * is a vertex array plus Edge records whose iVertex1 and iVertex2 index into it. WindingNumber,
 * which every polygon containment and overlap test uses, depends on each edge's direction. The
 * hull builders link each hull vertex to the next and the last one back to the first.
 */
using GARRAREX.Utils.Extensions;
using GARRAREX.Utils.Swizzles;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GARRAREX.Geometry
{
    public static class Geometry2d
    {
        /// <summary>
        /// Test whether a given point lies within a right-handed triangle
        /// </summary>
        public static bool TriangleContainsPoint(Vector2 p, Vector2 v0, Vector2 v1, Vector2 v2)
        {
            // d1 and d2 are two barycentric weights of p, scaled by d, which is twice the signed
            // triangle area. p is inside when both share d's sign and their sum stays within d.
            // For example, v0=(0,0), v1=(1,0), v2=(0,1) and p=(0.25,0.25) give d1=d2=0.25 and d=1,
            // so the result is true.
            float d1 = (v0.y * v2.x - v0.x * v2.y + (v2.y - v0.y) * p.x + (v0.x - v2.x) * p.y);
            float d2 = (v0.x * v1.y - v0.y * v1.x + (v0.y - v1.y) * p.x + (v1.x - v0.x) * p.y);

            bool sameSign = (d1 < 0) == (d2 < 0);

            if (!sameSign)
                return false;
        
            float d  = (-v1.y*v2.x+v0.y*(v2.x-v1.x)+v0.x*(v1.y-v2.y)+v1.x*v2.y);

            // When d is negative, zero weights count as inside; otherwise both weights must be
            // strictly positive, so a zero-area triangle gives false.
            if (d < 0)
                return (d1 <= 0) && (d2 <= 0) && ((d1 + d2) >= d);
            else
                return (d1 > 0) && (d2 > 0) && ((d1 + d2) <= d);
        }

        public static bool PolyContainsPoint(Vector2 p, Vector2[] verts, Edge[] edges)
        {
            return (WindingNumber(p, verts, edges) != 0);
        }

        public static bool LineIntersectsLine(Vector2 a1, Vector2 a2, Vector2 b1, Vector2 b2)
        {
            // Solves for where the two segments' lines cross. Each segment parameter is a
            // numerator over the shared denominator and must lie in [0,1], so touching endpoints
            // count as intersecting. The ranges are checked by sign instead of by dividing.
            Vector2 a = a2 - a1;
            Vector2 b = b1 - b2;
            Vector2 c = a1 - b1;
 
            // For example, (0,0)-(2,2) against (0,2)-(2,0) gives both numerators -4 and a
            // denominator of -8, so both parameters are 0.5 and the result is true.
            float alphaNumerator    = b.y*c.x - b.x*c.y;
            float betaNumerator     = a.x*c.y - a.y*c.x;
            float denominator       = a.y*b.x - a.x*b.y;
 
            // Parallel or collinear segments give a zero denominator and count as not
            // intersecting, even when they overlap.
            if (denominator == 0)
            {
                return false;
            }
            else if(denominator > 0)
            {
                if(alphaNumerator < 0 || alphaNumerator > denominator || betaNumerator < 0 || betaNumerator > denominator)
                {
                    return false;
                }
            }
            else if(alphaNumerator > 0 || alphaNumerator < denominator || betaNumerator > 0 || betaNumerator < denominator)
            {
                return false;
            }
            return true;
        }

        public static bool PolyContainsPoly(Vector2[] aVerts, Edge[] aEdges, Vector2[] bVerts, Edge[] bEdges)
        {
            // Every vertex of b must be inside a, and no edge of a may meet an edge of b. Since
            // touching counts as meeting, a shared boundary point means b is not contained.
            for(int i = 0; i < bVerts.Length; ++i)
            {
                if(WindingNumber(bVerts[i], aVerts, aEdges) == 0)
                    return false;
            }

            for(int i = 0; i < aEdges.Length; ++i)
            {
                Edge edgeA = aEdges[i];
                for(int j = 0; j < bEdges.Length; ++j)
                {
                    Edge edgeB  = bEdges[j];
                    Vector2 a1  = aVerts[edgeA.iVertex1];
                    Vector2 a2  = aVerts[edgeA.iVertex2];
                    Vector2 b1  = bVerts[edgeB.iVertex1];
                    Vector2 b2  = bVerts[edgeB.iVertex2];

                    if(LineIntersectsLine(a1, a2, b1, b2))
                        return false;
                }
            }
            return true;
        }

        public static bool PolyIntersectsPoly(Vector2[] aVerts, Edge[] aEdges, Vector2[] bVerts, Edge[] bEdges)
        {
            // Only vertex containment is tested, in both directions; edges are not compared with
            // each other.
            for(int i = 0; i < bVerts.Length; ++i)
            {
                if(WindingNumber(bVerts[i], aVerts, aEdges) != 0)
                    return true;
            }

            for(int i = 0; i < aVerts.Length; ++i)
            {
                if(WindingNumber(aVerts[i], bVerts, bEdges) != 0)
                    return true;
            }

            return false;
        }

        public static int CrossingNumber(Vector2 p, Vector2[] verts, Edge[] edges)
        {
            int cn = 0;

            for(int i = 0; i < edges.Length; ++i)
            {
                Vector2 edgeStart   = verts[edges[i].iVertex1];
                Vector2 edgeEnd     = verts[edges[i].iVertex2];
                
                // Half-open y test: an edge counts only when p.y lies in [lower, upper). A vertex
                // on the ray is therefore counted once, horizontal edges never count, and the
                // division below never sees zero. An odd number of crossings to the right of p
                // means inside.
                if (((edgeStart.y <= p.y) && (edgeEnd.y > p.y)) || ((edgeStart.y > p.y) && (edgeEnd.y <= p.y)))
                {
                    float lnf = (p.y - edgeStart.y) / (edgeEnd.y - edgeStart.y); // Line Normalized Fraction
                    if (p.x < edgeStart.x + lnf * (edgeEnd.x - edgeStart.x))
                        ++cn;
                }
            }


            return cn;
        }

        public static float IsLeftOfLine(Vector2 p, Vector2 l1, Vector2 l2)
        {
            // Cross product of l2-l1 and p-l1: positive when p is left of the directed line l1→l2,
            // negative when right, and zero on the line. For example, l1=(0,0), l2=(1,0), p=(0,1)
            // gives 1.
            return (l2.x - l1.x) * (p.y - l1.y) - (p.x - l1.x) * (l2.y - l1.y);
        }

        /// <summary>
        /// Much like CrossingNumber, but uses orientation instead of crossings.
        /// </summary>
        public static int WindingNumber(Vector2 p, IList<Vector2> verts, IList<Edge> edges)
        {
            int wn = 0;

            for(int i = 0; i < edges.Count; ++i)
            {
                Vector2 edgeStart   = verts[edges[i].iVertex1];
                Vector2 edgeEnd     = verts[edges[i].iVertex2];

                // An upward edge with p on its left adds one; a downward edge with p on its right
                // subtracts one. A loop around p gives +1 or -1 depending on its direction, and
                // callers in this class only compare the result with zero.
                if(edgeStart.y <= p.y)
                {
                    if(edgeEnd.y > p.y && IsLeftOfLine(p, edgeStart, edgeEnd) > 0)
                    {
                        ++wn;
                    }
                }
                else // start.y > p.y
                {
                    if(edgeEnd.y <= p.y && IsLeftOfLine(p, edgeStart, edgeEnd) < 0)
                    {
                        --wn;
                    }
                }
            }

            return wn;
        }

        public static Vector2[] JarvisMarch(IList<Vector2> verts)
        {
            // Hull must be convex2d, so use a set to eliminate duplicates.
            verts = new List<Vector2>(new HashSet<Vector2>(verts));

            // Needs at least one point. Deduplication through a HashSet does not keep input order.
            // The march starts at the point with the smallest x, taking the first one found among
            // ties.
            int iLeftMostVert   = 0;
            int iCurVert        = 0;
            int iNextVert       = 0;

            // Find left most vertex
            for(int i = 0; i < verts.Count; ++i)
            {
                if (verts[i].x < verts[iCurVert].x)
                {
                    iLeftMostVert = iCurVert = i;
                }
            }

            List<Vector2> vertices = new List<Vector2>();

            // Loop
            do
            {
                vertices.Add(verts[iCurVert]);
                iNextVert = 0;

                for (int i = 1; i < verts.Count; ++i)
                {
                    // The choice is replaced while it is still the current vertex, or when point i
                    // lies strictly left of current→choice. Each hull edge thus has no point
                    // strictly to its left, so with y up the vertices come out clockwise.
                    if(iNextVert == iCurVert || IsLeftOfLine(verts[i], verts[iCurVert], verts[iNextVert]) > 0)
                    {
                        iNextVert = i;
                    }
                }

                // Start search for next hull segment
                iCurVert = iNextVert;

            }while (iCurVert != iLeftMostVert);

            return vertices.ToArray();
        }

        public static Vector2[] ConvexHull(IList<Vector2> points)
        {
            return JarvisMarch(points);
        }

        public static Polygon ConvexHullPolygon(IList<Vector2> points)
        {
            Polygon p = new Polygon();
            p.vertices = ConvexHull(points);

            // This assumes the ConvexHull returns a CCW set of verts.
            p.edges = new Edge[p.vertices.Length];

            for(int i = 0; i < p.vertices.Length; ++i)
            {
                // Edge i joins vertex i to i+1, and Mathf.Repeat wraps the last one back to 0:
                // four vertices give edges 0-1, 1-2, 2-3 and 3-0.
                p.edges[i] = new Edge()
                {
                    iVertex1 = i,
                    iVertex2 = (int)Mathf.Repeat(i+1, p.vertices.Length),
                };
            }

            return p;
        }

        [Obsolete("Use ConvexHullPolygon instead")]
        public static Polygon GetBoundingPolygon(Transform parent, IList<BoxCollider> boxes, Func<Vector3, Vector2> convertBasis = null)
        {
            Polygon p = new Polygon()
            {
                vertices = new Vector2[boxes.Count * 8]
            };

            for(int i = 0; i < boxes.Count; ++i)
            {
                Vector3[] worldCorners = boxes[i].GetCorners();
                for(int j = 0; j < worldCorners.Length; ++j)
                {
                    // Each box owns a block of eight slots starting at i*8, so box 2 starts at
                    // slot 16. Corners are moved into the parent's space, then reduced to 2D by
                    // xy() unless convertBasis is given.
                    int index = i * 8 + j;
                    if(convertBasis == null)
                    {
                        p.vertices[index] = parent.InverseTransformPoint(worldCorners[j]).xy();
                    }
                    else
                    {
                        p.vertices[index] = convertBasis(parent.InverseTransformPoint(worldCorners[j]));
                    }
                }
            }

            p.vertices = ConvexHull(p.vertices);

            // This assumes the ConvexHull returns a CCW set of verts.
            p.edges = new Edge[p.vertices.Length];

            for(int i = 0; i < p.vertices.Length; ++i)
            {
                p.edges[i] = new Edge()
                {
                    iFace1 = 0,
                    iFace2 = 0,
                    iVertex1 = i,
                    iVertex2 = (int)Mathf.Repeat(i+1, p.vertices.Length),
                };
            }

            return p;
        }
    }
}
