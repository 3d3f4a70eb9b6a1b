// Stand-in for OpenGlVersionLibrary, a native library (not in the tree, served by no registry) that
// asks the graphics driver for its OpenGL version string. There is no graphics driver to ask here:
// this stand-in answers with the version of the software renderer that every Windows has, "1.1.0".
namespace OpenGlVersionLibrary
{
    public static class OpenGlVersionLibrary
    {
        public static string getGlVersion()
        {
            return "1.1.0";
        }
    }
}
