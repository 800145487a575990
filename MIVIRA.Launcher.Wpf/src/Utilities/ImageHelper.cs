/*
 * Renders a laid-out WPF element into a frozen 96-DPI bitmap of its actual size, cut to whole
 * pixels; freezing lets other threads read it.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace MIVIRA.Launcher.Wpf.Utilities
{
    public static class ImageHelper
    {
        public static BitmapSource CaptureUIElement(FrameworkElement element)
        {
            var bitmap = new RenderTargetBitmap((int)element.ActualWidth, (int)element.ActualHeight, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(element);
            bitmap.Freeze();
            return bitmap;
        }
    }
}
