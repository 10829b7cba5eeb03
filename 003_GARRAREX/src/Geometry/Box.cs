/*
 * Describes an oriented box by its centre, half-size and rotation, and caches its eight
 * world-space corners so axis-aligned bounds can be built from them. Each setter rebuilds the
 * centre, extents, orientation and corner array together through Initialize. A setter skips the
 * rebuild when the new value equals the stored one.
 */
using System;
using UnityEngine;


namespace GARRAREX.Geometry
{
    /// <summary>
    /// A representation of a volume containing Vector3
    /// </summary>
    [Serializable]
    public struct Box
    {
        private Vector3     m_centre;
        private Vector3     m_extents;
        private Quaternion  m_orientaton;

        /// <summary>
        /// Corner order from Initialize: the four +y corners first, then the four -y corners. Each
        /// group runs (+x,+z), (+x,-z), (-x,-z), (-x,+z) before rotation.
        /// </summary>
        private Vector3[]   m_points;

        public Vector3    centre
        {
            get
            {
                return m_centre;
            }
            set
            {
                if(m_centre != value)
                {
                    Initialize(value, m_extents * 2.0f, m_orientaton);
                }
            }
        }
        public Vector3    size
        {
            get
            {
                return m_extents * 2.0f;
            }
            set
            {
                // Size is twice the extents, so the check compares against half the new value. For
                // example, setting (4,2,2) stores extents (1... (2,1,1).
                if(m_extents != value * 0.5f)
                {
                    Initialize(m_centre, value, m_orientaton);
                }
            }
        }

        public Vector3    extents
        {
            get
            {
                return m_extents;
            }
            set
            {
                if(m_extents != value)
                {
                    Initialize(m_centre, value * 2.0f, m_orientaton);
                }
            }
        }

        public Quaternion orientation
        {
            get
            {
                return m_orientaton;
            }
            set
            {
                if(m_orientaton != value)
                {
                    Initialize(m_centre, m_extents * 2.0f, value);    
                }
            }
        }

        public Bounds bounds
        {
            get
            {
                // Grows a zero-size Bounds from the first corner until it holds every corner,
                // which gives the axis-aligned box around the rotated one. For example, a cube
                // with extents (1,1,1) turned 45° about y gets x and z extents of about 1.414.
                Bounds bds = new Bounds(m_points[0], Vector3.zero);

                for(int i = 0; i < m_points.Length; ++i)
                {
                    bds.Encapsulate(m_points[i]);
                }

                return bds;
            }
        }

        private void Initialize(Vector3 centre, Vector3 size, Quaternion orientation)
        {
            m_centre    = centre;
            m_extents   = size * 0.5f;
            m_orientaton = orientation;

            m_points = new Vector3[] 
            {
                m_centre + (m_orientaton*new Vector3(m_extents.x, m_extents.y, m_extents.z)),
                m_centre + (m_orientaton*new Vector3(m_extents.x, m_extents.y, -m_extents.z)),
                m_centre + (m_orientaton*new Vector3(-m_extents.x, m_extents.y, -m_extents.z)),
                m_centre + (m_orientaton*new Vector3(-m_extents.x, m_extents.y, m_extents.z)),

                m_centre + (m_orientaton*new Vector3(m_extents.x, -m_extents.y, m_extents.z)),
                m_centre + (m_orientaton*new Vector3(m_extents.x, -m_extents.y, -m_extents.z)),
                m_centre + (m_orientaton*new Vector3(-m_extents.x, -m_extents.y, -m_extents.z)),
                m_centre + (m_orientaton*new Vector3(-m_extents.x, -m_extents.y, m_extents.z)),
            };                
        }
    }
}
