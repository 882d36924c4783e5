/*
 * Loads images embedded in the executing assembly under an Images folder and returns null when no
 * resource matches the name.
 */
using System.Drawing;
using System.IO;
using System.Reflection;

namespace ElbeVel
{
    public class ResourceHelper
    {
        private static Assembly m_Assembly;

        static private Stream GetResourceImageStream(string name)
        {
            // The assembly is looked up on first use and then cached in a static field.
            if (m_Assembly == null)
            {
                m_Assembly = Assembly.GetExecutingAssembly();
            }

            // For an assembly named App and name "a.png", this asks for App.Images.a.png.
            string res_name = string.Format("{0}.{1}.{2}", m_Assembly.GetName().Name, "Images", name);

            return m_Assembly.GetManifestResourceStream(res_name);
        }

        static public Image GetResourceImage(string name)
        {
            Stream stream = GetResourceImageStream(name);

            if (stream != null)
            {
                return Image.FromStream(stream);
            }

            return null;
        }
    }
}
