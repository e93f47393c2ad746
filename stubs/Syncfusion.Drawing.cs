// Stand-in for Syncfusion.Drawing, which no registry here serves: hands on to System.Drawing.
namespace Syncfusion.Drawing
{
    public static class Color
    {
        public static System.Drawing.Color FromArgb(int alpha, int red, int green, int blue)
        {
            return System.Drawing.Color.FromArgb(alpha, red, green, blue);
        }
    }
}
