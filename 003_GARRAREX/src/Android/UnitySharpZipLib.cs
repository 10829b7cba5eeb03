// Stand-in for Unity's fork of SharpZipLib (com.unity.sharp-zip-lib): its Unity.SharpZipLib.Zip names over the
// served SharpZipLib package.
namespace Unity.SharpZipLib.Zip
{
    public class ZipFile : ICSharpCode.SharpZipLib.Zip.ZipFile
    {
        public ZipFile(System.IO.Stream lStream) : base(lStream) { }

        public ZipFile(string lName) : base(lName) { }
    }

}
