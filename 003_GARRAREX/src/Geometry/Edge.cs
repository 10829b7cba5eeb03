namespace GARRAREX.Geometry
{
    /// <summary>
    /// An edge between two vertices and the (up to) two faces that share it; equal faces mean the
    /// edge borders one face only.
    /// </summary>
    public struct Edge
    {
        public int iVertex1;
        public int iVertex2;
        public int iFace1;
        public int iFace2;
    }
}
